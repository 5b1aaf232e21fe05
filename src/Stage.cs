using UnityEngine;
using Level;
using UILayer;
using UILayer.Extentsion;
using Util;
using TestCode;

public class Stage : MonoBehaviour
{
    /// <summary>
    /// Has no behaviour of its own.
    /// </summary>
    public Stage()
    {
    }
}

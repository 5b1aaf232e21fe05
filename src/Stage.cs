/*
 * Declares Stage as a Unity component with no fields or behavior of its own.
 */
using UnityEngine;
using Util;

public class Stage : MonoBehaviour
{
    public Stage()
    {
    }
}

/*
 * Component that stores a single NaviLine.LineType value on its GameObject.
 */
using UnityEngine;

public class NaviLineNode : MonoBehaviour
{
    public NaviLine.LineType LineType;
}

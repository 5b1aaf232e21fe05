/*
 * Map object with no behaviour of its own beyond the base MapObject.
 */
using UnityEngine;

public class MapObject_Ladder : MapObject
{
    public MapObject_Ladder()
    { }
}

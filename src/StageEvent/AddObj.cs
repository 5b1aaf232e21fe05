/*
 * Creates a map object from a table id through MapObjectManager and places it at a position read
 * from the event parameters.
 */
using Enums;
using UnityEngine;

namespace StageEvent
{
    public class AddObj : StageEvent
    {

        int tableId;
        Vector3 createPos = new Vector3();

        public AddObj()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // The coordinates are parsed as integers, so a fractional position cannot be given.
            tableId = int.Parse(paramStrins[1]);
            int x = int.Parse(paramStrins[2]);
            int y = int.Parse(paramStrins[3]);

            createPos = new Vector3(x, y, 0);

        }

        public override void Start()
        {
            MapObject mapobj = MapObjectManager.AddMapObject(tableId);
            mapobj.SetWorldPos(createPos);
        }
    }
}

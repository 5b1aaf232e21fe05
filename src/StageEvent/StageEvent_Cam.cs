/*
 * Camera stage events. They move the camera to a fixed point, to the first character with a table
 * id, or to a numbered dummy map object, and they shake or zoom it. Positions come in as integers,
 * and shake and zoom values are in tenths. Each move passes the same constant 3 along with its
 * target.
 */
using UnityEngine;
using System.Collections.Generic;
using Enums;

namespace StageEvent
{
    public class CamMove : StageEvent
    {
        Vector3 destPos = new Vector3();

        public CamMove()
        {
        }

        public override void Init(string[] paramStrins)
        {
            int x = int.Parse(paramStrins[1]);
            int y = int.Parse(paramStrins[2]);
            // The x and y world coordinates come from indices 1 and 2, and z is 0.
            destPos = new Vector3(x, y, 0);
        }

        public override void Start()
        {
            CameraManager.Instance.SetDesirePos3(destPos, 3);
            CameraManager.Instance.RegistCameraEvent(null);
        }
    }

    public class CamMoveChar : StageEvent
    {
        int charId;

        public CamMoveChar()
        {
        }

        public override void Init(string[] paramStrins)
        {
            charId = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            // Null entries are skipped and the first character whose table id matches ends the
            // search. When nothing matches, no camera call is made.
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                if (characters == null)
                    continue;

                if (characters.metadata.Id == charId)
                {
                    CameraManager.Instance.SetDesirePos2(characters.GetWorldPos(), 3);
                    return;
                }
            }
        }
    }

    public class CamMoveDummy : StageEvent
    {
        int dummyId;

        public CamMoveDummy()
        {
        }

        public override void Init(string[] paramStrins)
        {
            dummyId = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            List<MapObject> tmpMapObjList = MapObjectManager.Instance.mapObjList;
            foreach (MapObject mapObj in tmpMapObjList)
            {
                // This is an exact type check, so subclasses of MapObject_Dummy are skipped as
                // well.
                if (mapObj.GetType() != typeof(MapObject_Dummy))
                    continue;
                if (mapObj.GetMapObjNumber() != dummyId)
                    continue;

                // Only the first dummy with the number is used. When none matches, no camera call
                // is made.
                CameraManager.Instance.SetDesirePos2(mapObj.GetWorldPos(), 3);
                return;
            }
        }
    }

    public class CamShake : StageEvent
    {
        float shakeTime = 1f;
        float shakePower = 1f;

        public CamShake()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // Both values are in tenths, so 15 gives 1.5 for the shake time and the shake power.
            shakeTime = int.Parse(paramStrins[1]) * 0.1f;
            shakePower = int.Parse(paramStrins[2]) * 0.1f;
        }

        public override void Start()
        {
            CameraManager.Instance.CameraShake(shakeTime, shakePower);
        }
    }

    public class CamZoom : StageEvent
    {
        float zoom;

        public CamZoom()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // Zoom is in tenths, so 50 passes 5.0 to SetOrthoDestSize.
            zoom = int.Parse(paramStrins[1]) * 0.1f;
        }

        public override void Start()
        {
            CameraManager.Instance.SetOrthoDestSize(zoom);
        }
    }
}

/*
 * Character control events. CharMove sends the first character with a table id toward each dummy
 * map object with a given number. CharStay turns off free-mode AI for one character. CharStayAll
 * sets every character's AI to Stay and turns free mode off.
 */
using UnityEngine;
using System.Collections.Generic;
using Enums;

namespace StageEvent
{
    public class CharMove : StageEvent
    {
        int tableId;
        int dummyId;

        public CharMove()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
            // Index 1 is the character table id, and index 2 is the dummy map object number to
            // move to.
            dummyId = int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            Character cur = null;

            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character == null)
                    continue;

                if (character.metadata.Id == tableId)
                {
                    cur = character;
                    break;
                }
            }

            // When no character matches, the dummy search does not run.
            if (cur == null)
                return;

            List<MapObject> tmpMapObjList = MapObjectManager.Instance.mapObjList;
            foreach (MapObject mapObj in tmpMapObjList)
            {
                // This is an exact type check, so subclasses of MapObject_Dummy are not
                // considered.
                if (mapObj.GetType() != typeof(MapObject_Dummy))
                    continue;
                if (mapObj.GetMapObjNumber() != dummyId)
                    continue;

                // There is no break, so when several dummies share the number, the same character
                // gets FreemodeAiOff and SetOnlyDesirePos once per dummy, in list order.
                cur.FreemodeAiOff();
                cur.SetOnlyDesirePos(mapObj.GetWorldPos());

            }
        }
    }

    public class CharStay : StageEvent
    {
        int tableId;

        public CharStay()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
        }

        public override void Start()
        {
            Character cur = null;

            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                // 만약 내 앞에 캐릭이 잠깐 있다가 죽은 경우면!
                if (character == null)
                {
                    continue;
                }
                if (character.metadata.Id == tableId)
                {
                    cur = character;
                    break;
                }
            }

            // When no character matches, AI is left as it is.
            if (cur == null)
                return;

            cur.FreemodeAiOff();
        }
    }

    public class CharStayAll : StageEvent
    {
        public CharStayAll()
        {
        }

        public override void Start()
        {
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                // AI is set to Stay before free mode is turned off, with no team filter, so every
                // character in the list is affected.
                character.SetCurAi(CardMeta.AI.Stay);
                character.FreemodeAiOff();
            }
        }
    }
}

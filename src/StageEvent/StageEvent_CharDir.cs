/*
 * Turns characters to face left or right. CharDirection turns the first character with a table id,
 * and CharDirectionAll turns every character on a team.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class CharDirection : StageEvent
    {
        int tableId;
        int dir;

        public CharDirection()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
            dir = int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            Character cur = null;
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character.metadata.Id == tableId)
                {
                    cur = character;
                    break;
                }
            }

            // When no character matches, nothing is turned.
            if (cur == null)
                return;

            Vector3 Face = Vector3.zero;

            // A dir of 0 gives x = -1. Any other value, negatives included, gives x = 1. y and z
            // stay 0.
            if (dir == 0)
            {
                Face.x = -1;
            }
            else
            {
                Face.x = 1;
            }

            cur.UpdateFace(Face);
        }
    }

    public class CharDirectionAll : StageEvent
    {
        Pirate.Team curTeam;
        int dir;

        public CharDirectionAll()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // Index 1 must be a Pirate.Team member name or a numeric string, or Enum.Parse throws.
            curTeam = (Pirate.Team)System.Enum.Parse(typeof(Pirate.Team), paramStrins[1]);
            dir = int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            Vector3 Face = Vector3.zero;

            if (dir == 0)
            {
                Face.x = -1;
            }
            else
            {
                Face.x = 1;
            }

            // Face is computed once, before the loop, and the same vector is given to every
            // character on the team.
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character.GetCurTeam() != curTeam)
                    continue;

                character.UpdateFace(Face);
            }
        }
    }
}

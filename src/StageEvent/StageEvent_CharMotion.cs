/*
 * Plays a named animation on characters through ForcedAnimation. CharMotion plays it on the first
 * character with a table id, and CharMotionAll on every character on a team. Both turn free-mode
 * AI off first, except for a CharMotion set up through its int overload.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class CharMotion : StageEvent
    {
        int tableId;
        string motionName;
        bool RelationTalk;

        public CharMotion()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
            motionName = paramStrins[2];
        }

        public void Init(int table, string motion)
        {
            tableId = table;
            motionName = motion;
            // Only this overload sets RelationTalk, which makes Start skip FreemodeAiOff.
            RelationTalk = true;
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

            // When no character matches, no animation is played.
            if (cur == null)
                return;

            // With the string-array Init, RelationTalk stays false, so AI is turned off before the
            // motion plays.
            if (!RelationTalk)
                cur.FreemodeAiOff();  //연출 중에는 어쨌든 인게임 연출 그 이후로는 frea mode와 맞지 않아서

            cur.ForcedAnimation(motionName, false, 1f);
        }
    }

    public class CharMotionAll : StageEvent
    {
        Pirate.Team curTeam;
        string motionName;

        public CharMotionAll()
        {
        }

        public override void Init(string[] paramStrins)
        {
            curTeam = (Pirate.Team)System.Enum.Parse(typeof(Pirate.Team), paramStrins[1]);
            motionName = paramStrins[2];
        }

        public override void Start()
        {
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                // There is no break, so every character on the team plays the motion.
                if (character.GetCurTeam() != curTeam)
                    continue;
                
                character.FreemodeAiOff();  //연출 중에는 어쨌든 인게임 연출 그 이후로는 frea mode와 맞지 않아서
                character.ForcedAnimation(motionName, false, 1f);
            }
        }
    }
}

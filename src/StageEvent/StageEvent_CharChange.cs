/*
 * Replaces characters with new ones from another table id. Each new character gets the old one's
 * team and world position, and the old character is then destroyed. CharChange replaces the first
 * match, CharChangeAll every character on a team, and CharChangeGRP every character with a table
 * id. Every new character is added with strength 1, 0 and false.
 */
using UnityEngine;
using Enums;
using System.Collections.Generic;

namespace StageEvent
{
    public class CharChange : StageEvent
    {
        int tableId;
        int changeTableId;

        public CharChange()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
            // Index 1 is the table id to find, and index 2 is the table id to spawn in its place.
            changeTableId = int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            Character cur = null;
            // This loop runs over the live list, but it exits before AddCharacter or Destroy run,
            // so the list does not change while it is being enumerated.
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character.metadata.Id == tableId)
                {
                    cur = character;
                    break;
                }
            }

            // When nothing matches, nothing is spawned or destroyed.
            if (cur == null)
                return;

            int strengh = 1;

            Character character2 = CharacterManager.Instance.AddCharacter(changeTableId, strengh, 0, false);
            character2.SetCurTeam(cur.GetCurTeam());
            character2.SetWorldPos( cur.GetWorldPos());

            // The old character is destroyed only after its team and position have been copied.
            cur.Destroy();
        }
    }

    public class CharChangeAll : StageEvent
    {
        Pirate.Team curTeam;
        int changeTableId;

        public CharChangeAll()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // Index 1 must be a Pirate.Team member name or a numeric string, or Enum.Parse throws.
            curTeam = (Pirate.Team)System.Enum.Parse(typeof(Pirate.Team), paramStrins[1]);
            changeTableId = int.Parse(paramStrins[2]);
        }

        /// <summary>
        /// Replaces every character on the team. A copy of CharacterList is enumerated, since
        /// AddCharacter and Destroy change that list.
        /// </summary>
        public override void Start()
        {
            foreach (Character character in new List<Character>(CharacterManager.Instance.CharacterList))
            {
                // Characters added during this loop are not in the copy, so a new character is
                // never replaced again even when its team matches.
                if (character.GetCurTeam() != curTeam)
                    continue;

                int strengh = 1;

                Character newCharacter = CharacterManager.Instance.AddCharacter(changeTableId, strengh, 0, false);
                newCharacter.SetCurTeam(character.GetCurTeam());
                newCharacter.SetWorldPos(character.GetWorldPos());

                character.Destroy();
            }
        }
    }

    public class CharChangeGRP : StageEvent
    {
        int tableId;
        int changeTableId;

        public CharChangeGRP()
        {
        }

        public override void Init(string[] paramStrins)
        {
            tableId = int.Parse(paramStrins[1]);
            changeTableId = int.Parse(paramStrins[2]);
        }

        /// <summary>
        /// Replaces every character with the table id, enumerating a copy of the list as
        /// CharChangeAll does.
        /// </summary>
        public override void Start()
        {
            foreach (Character character in new List<Character>(CharacterManager.Instance.CharacterList))
            {
                // Because the copy is taken first, a changeTableId equal to tableId replaces each
                // original once and does not keep replacing the new ones.
                if (character.metadata.Id == tableId)
                {
                    int strengh = 1;

                    Character character2 = CharacterManager.Instance.AddCharacter(changeTableId, strengh, 0, false);
                    character2.SetCurTeam(character.GetCurTeam());
                    character2.SetWorldPos(character.GetWorldPos());

                    character.Destroy();
                    
                }
            }
        }
    }
}

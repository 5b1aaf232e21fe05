/*
 * Spawns a character from a table id at a fixed map position and puts it on a team, all read from
 * the event parameters.
 */
using Enums;
using System;
using UnityEngine;

namespace StageEvent
{
    public class AddChar : StageEvent
    {
        int tableId;
        Pirate.Team curTeam;
        Vector3 createPos = new Vector3();

        public AddChar()
        {
        }

        public override void Init(string[] paramStrins)
        {
            // Index 0 is not read. Index 1 is the table id and 2 and 3 are integer x and y. Index
            // 4 must name a Pirate.Team member, or Enum.Parse throws.
            tableId = int.Parse(paramStrins[1]);
            int x = int.Parse(paramStrins[2]);
            int y = int.Parse(paramStrins[3]);
            createPos = new Vector3(x, y, 0);
            curTeam = (Pirate.Team)Enum.Parse(typeof(Pirate.Team), paramStrins[4]);
        }

        public override void Start()
        {
            int strengh = 1;
            Character character = CharacterManager.Instance.AddCharacter(tableId, strengh, 0, false);
            character.SetCurTeam(curTeam);
            character.SetWorldPos(createPos);


        }
    }
}

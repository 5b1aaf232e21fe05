/*
 * Sets characters' HP to a percentage of their MaxHp. CharHP sets the first character with a table
 * id, CharBuffAll every character on a team, and CharHPGRP every character with the table id.
 */
using Enums;
using System;

namespace StageEvent
{
    public class CharHP : StageEvent
    {
        int characterID;
        float hpRate;

        public CharHP()
        {
        }

        public override void Init(string[] paramStrins)
        {
            characterID = int.Parse(paramStrins[1]);
            // Index 2 is a percentage, so 50 gives an hpRate of 0.5 and a character with a MaxHp
            // of 200 gets SetHP(100). Values above 100 pass more than MaxHp to SetHP.
            hpRate = 0.01f * int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                
                if (characters.metadata.Id == characterID)
                {
                    characters.SetHP(characters.MaxHp * hpRate);
                    // Only the first matching character is changed.
                    break;
                }
            }
        }
    }

    public class CharBuffAll : StageEvent
    {
        Pirate.Team team;
        float hpRate;

        public CharBuffAll()
        {
        }

        public override void Init(string[] paramStrins)
        {
            team = (Pirate.Team)Enum.Parse(typeof(Pirate.Team), paramStrins[1]);
            hpRate = 0.01f * int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                // Despite the class name, this applies an HP rate by team, not a status effect.
                if (characters.GetCurTeam() == team)
                {
                    characters.SetHP(characters.MaxHp * hpRate);
                }
            }
        }
    }

    public class CharHPGRP : StageEvent
    {
        int characterID;
        float hpRate;

        public CharHPGRP()
        {
        }

        public override void Init(string[] paramStrins)
        {
            characterID = int.Parse(paramStrins[1]);
            hpRate = 0.01f * int.Parse(paramStrins[2]);
        }

        public override void Start()
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                
                // There is no break, so every character with the table id is set.
                if (characters.metadata.Id == characterID)
                {
                    characters.SetHP(characters.MaxHp * hpRate);
                }
            }
        }
    }
}

/*
 * Status-effect events that read a target, a StatusEffect table id and a True/False flag, then add
 * or remove that effect. CharBuff acts on the first character with a matching table id. CharHPAll
 * acts on every character on a team, and CharBuffGRP on every character with the table id. The
 * effect metadata is looked up in Start, not in Init.
 */
using Enums;
using System;
using Metadata;

namespace StageEvent
{
    public class CharBuff : StageEvent
    {
        private int characterID;
        private int buffID;
        private bool buffAdd;
        public CharBuff() { }

        public override void Init(string[] paramStrins)
        {
            characterID = int.Parse(paramStrins[1]);
            buffID = int.Parse(paramStrins[2]);
            // Index 3 chooses between adding (True) and removing (False). bool.Parse throws on any
            // other text.
            buffAdd = bool.Parse(paramStrins[3]);
        }

        public override void Start()
        {
            // This single lookup serves every character the loop below touches.
            Metadata.StatusEffect metaInfo = TableDataManager.GetMetadata<Metadata.StatusEffect>(buffID);

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                
                if (characters.metadata.Id == characterID)
                {
                    if (buffAdd)
                        characters.AddStatusEffect(metaInfo);
                    else
                        characters.RemoveStatusEffect(metaInfo);
                    // Only the first match is changed. CharBuffGRP differs from this class only by
                    // having no break.
                    break;
                }
            }
        }
    }

    public class CharHPAll : StageEvent
    {
        private Pirate.Team team;
        private int buffID;
        private bool buffAdd;
        public CharHPAll() { }

        public override void Init(string[] paramStrins)
        {
            // Enum.Parse accepts a member name, matched case-sensitively, or a numeric string. It
            // throws on anything else.
            team = (Pirate.Team)Enum.Parse(typeof(Pirate.Team), paramStrins[1]);
            buffID = int.Parse(paramStrins[2]);
            buffAdd = bool.Parse(paramStrins[3]);
        }

        /// <summary>
        /// Despite the name, this applies a status effect, to every character on the team.
        /// </summary>
        public override void Start()
        {
            Metadata.StatusEffect metaInfo = TableDataManager.GetMetadata<Metadata.StatusEffect>(buffID);

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                
                // Team membership is read through GetCurTeam, so a character moved to another team
                // with SetCurTeam counts under its current team.
                if (characters.GetCurTeam() == team)
                {
                    if (buffAdd)
                        characters.AddStatusEffect(metaInfo);
                    else
                        characters.RemoveStatusEffect(metaInfo);
                }
            }
        }
    }

    public class CharBuffGRP : StageEvent
    {
        private int characterID;
        private int buffID;
        private bool buffAdd;
        public CharBuffGRP() { }

        public override void Init(string[] paramStrins)
        {
            characterID = int.Parse(paramStrins[1]);
            buffID = int.Parse(paramStrins[2]);
            buffAdd = bool.Parse(paramStrins[3]);
        }

        public override void Start()
        {
            Metadata.StatusEffect metaInfo = TableDataManager.GetMetadata<Metadata.StatusEffect>(buffID);

            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; i++)
            {
                Character characters = CharacterManager.Instance.CharacterList[i];
                
                // There is no break, so every character sharing the table id gains or loses the
                // effect.
                if (characters.metadata.Id == characterID)
                {
                    if (buffAdd)
                        characters.AddStatusEffect(metaInfo);
                    else
                        characters.RemoveStatusEffect(metaInfo);
                }
            }
        }
    }
}

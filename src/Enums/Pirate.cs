using TTT25Enums = Schema.Enums;

namespace Enums
{
    public class Pirate
    {
        public enum Team
        {
            Ally = 0,
            Enemy = 1,
            All = 2,
			Neutral = 3,
        }

        public enum DamageType
        {
            Hit,
            RangeHit,
            MapObject,
            Skill,
            StatusEffect
        }

        public enum DamageEffType
        {
            Hit,
            Normal,
            Low,
            High,
            Skill,
            StatusEffect,
            Inc,
            MapObject,
        }

        public static bool IsEnemy(Pirate.Team team, Pirate.Team targetTeam)
        {
            if (team == Pirate.Team.Ally)
            {
                if (targetTeam == Pirate.Team.Ally)
                {
                    return false;
                }
                else if (targetTeam == Pirate.Team.Enemy)
                {
                    return true;
                }
                else
                {
					#if (_TTT25_GAME_CLIENT_UNITY_EDITOR_)
                    System.Diagnostics.Debug.Assert(false);
					#endif
                }
            }
            else if (team == Pirate.Team.Enemy)
            {
                if (targetTeam == Pirate.Team.Ally)
                {
                    return true;
                }
                else if (targetTeam == Pirate.Team.Enemy)
                {
                    return false;
                }
                else
                {
					#if (_TTT25_GAME_CLIENT_UNITY_EDITOR_)
                    System.Diagnostics.Debug.Assert(false);
					#endif
                }
            }
            else
            {
				#if (_TTT25_GAME_CLIENT_UNITY_EDITOR_)
                System.Diagnostics.Debug.Assert(false);
				#endif
            }

            return true;
        }

        //NPC 토크 타입.
        public enum NPCTalkType
        {
            Loop,
            ALL,
            Touch,
            FacilityName,
        }

        public enum RelationCharType
        {
            Port,
            Dockyard,
            BattleStart,
            Hit,
        }

        public enum ClassResistanceApplyType
        {
            Non,
            Compatible,
            Ignore
        }
    }
}

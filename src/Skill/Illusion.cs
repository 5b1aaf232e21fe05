/*
 * Spawns weakened, semi-transparent copies of the owner. Init preloads status effect 50200 when
 * its metadata exists. OnActived refreshes the owner's card and adds Values[0] characters from it.
 * Each copy gets a MultiplyedStatusBuff that offsets its attack and max HP, and is placed at the
 * owner with an upward push. Each copy's team and AI are then set, and its own Illusion skill is
 * removed.
 */
using UnityEngine;

namespace Skill
{
    /// <summary>
    /// Illusion
    /// </summary>
    public class Illusion : BaseSkill
    {
        int StatusID;

        /* constructors */
        public Illusion()
        {
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            StatusID = 50200;
            Metadata.StatusEffect _statusEffect = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (_statusEffect != null)
            {
                ResourceManagerNew.Instance.Load(_statusEffect, true);
            }
        }
        
        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();

            Data.Card MyCard = Owner.Data;
            MyCard.Refresh();

            for ( int i = 0; i < this.Metadata.Values[0]; ++i )
            {
                Character temp = CharacterManager.Instance.AddCharacter( MyCard );
                if (temp != null)
                { 
                    // The offsets equal the part of the owner's stat above the given percent.
                    // Attack 100 with Values[1] = 30 gives buff.Attack = -(100 - 30) = -70, and
                    // Values[2] does the same for HP.
                    StatusEffect.MultiplyedStatusBuff buff = temp.AddStatusEffect(typeof(StatusEffect.MultiplyedStatusBuff)) as StatusEffect.MultiplyedStatusBuff;
                    if( buff != null )
                    { 
                        buff.Attack = -(Owner.Data.Attack - (Owner.Data.Attack * this.Metadata.Values[1] * 0.01f));
                        buff.MaxHp = -(Owner.Data.Hp - (Owner.Data.Hp * this.Metadata.Values[2] * 0.01f));
                    }
                }

                if (temp == null)
                    continue;

                Vector2 Pos = Owner.GetWorldPos();
                temp.SetWorldPos(Pos);
                temp.SetCurTeam(Owner.GetCurTeam());

                // The copy is pushed upward by 5 with a random sideways component between -1 and
                // 1, so copies spread out.
                Vector2 temppush = new Vector2( Util.Random.IRange(-1f, 1f), 5f);
                temp.SetPushVector(temppush);

                // Ally copies search for targets. Enemy copies search in Colosseum or Arena and
                // wander in any other mode.
                if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                {
                    temp.SetCurAi(Enums.CardMeta.AI.Search);
                }
                else { 
                    if( Scene.InGameScene.Instance != null
                        && ( Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum || Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena ) )
                    { 
                        temp.SetCurAi(Enums.CardMeta.AI.Search);
                    }
                    else
                    {
                        temp.SetCurAi(Enums.CardMeta.AI.Wander);
                    }
                }

                // Values[3] is an opacity percent; for example, 50 gives alpha 0.5.
                temp.spineCharcter.SetAlpha(this.Metadata.Values[3] * 0.01f );

                // Copies lose the Illusion skill, so they cannot spawn copies of their own.
                temp.RemoveSkill(typeof(Illusion));
            }
        }
    }
}

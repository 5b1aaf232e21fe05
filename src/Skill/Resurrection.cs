/*
 * Brings back the activation target as a new character built from its card data, near the owner
 * and on the owner's team. It gets Search AI on Ally and Wander otherwise, with HP set to
 * Values[0] percent of its max.
 */
using UnityEngine;

namespace Skill
{
    /// <summary>
    /// Resurrection
    /// </summary>
    public class Resurrection : BaseSkill
    {
        public Resurrection()
        {
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();
            Character child = CharacterManager.Instance.AddCharacter(ActiveInfoData.Target.Data);
            Vector2 pos = Owner.GetWorldPos();
            pos.y += 0.5f;

            // The new character appears 0.5 above the owner with a random sideways offset between
            // -2.5 and 2.5.
            pos.x += Util.Random.IRange(-2.5f, 2.5f);
            child.SetWorldPos( pos );
            child.SetCurTeam(Owner.GetCurTeam());


            if (child.GetCurTeam() == Enums.Pirate.Team.Ally)
            {
                child.SetCurAi(Enums.CardMeta.AI.Search);
            }
            else
            {
                child.SetCurAi(Enums.CardMeta.AI.Wander);
            }

            // Example: MaxHp 800 with Values[0] = 25 gives 200 HP.
            child.SetHP(child.MaxHp * Metadata.Values[0] * 0.01f);
        }
    }
}

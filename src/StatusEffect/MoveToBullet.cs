using System.Collections.Generic;
using UnityEngine;

namespace StatusEffect
{
    /// Values[0]
    ///			캐릭이 도달하였을 때 붙이는 스테이터스 이펙트 ID
    /// 
    /// 유도탄 쏘고 폭발하면 자신을 유도탄 위치로 배치 시키고,
    /// 도달 당하는 적들에게 스테이터스 이펙트를 붙인다.
    [StatusEffectTypeLimit(0, false)]
	public class MoveToBullet : global::StatusEffect.StatusEffect
	{
		public MoveToBullet() : base() { }


        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;           // 명령형에 사용된 AI 가 이동할떄 재우거나 가 이상해서 준 잠정조치.
            MoveDisable = true;         // 히어로가 나를 잠식하고 사라지는 문제. 곧바로 UpdateStatusEffect 되버렸다..
            EngageDisable = true;       // 순간이동이니까 해제시키지말자.
            // The owner is hidden and its gauge off while it travels inside the bullet; Destroy
            // restores both.
            Owner.DisableGuage();
            owner.spineCharcter.SetAlpha(0f);
            //서브스킬이펙트 ( 유도탄 ) 생성해
            Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.Effect2,
                gameObject, gameObject, null);

            Bullet SubBullet = effect.gameObject.GetComponent<Bullet>();
            Vector3 spownPosition = Owner.GetWorldPos();
            spownPosition.z = -5.0f;
            spownPosition.y += 0.8f;

            // Without a caster target the bullet flies with no target set.
            if (caster != null && caster.Target != null)
            {
                SubBullet.Target = caster.Target;               // 유도탄에 타겟을 그대로 복사해라, 타겟이 하나라도 있는 함수 라서 한놈만 정확히 쳐박힐거다.
            }

            SubBullet.Caster = Owner;
            SubBullet.transform.position = spownPosition;

            if (castSkill != null)
            {
                SubBullet.Dmg = castSkill.GetDamageValue(owner);
            }
            
            SubBullet.Init();
            SubBullet.team = Owner.GetCurTeam();
            // The status ends only when the bullet collision callback runs.
            SubBullet.callbackFunc = CollisionCallback;     // 비워
        }

		/// <summary>
		/// Moves the owner one unit above the first character hit, then applies values[0] status to
		/// every character hit.
		/// </summary>
		public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
		{
            if (Owner == null) return;

            if (list.Count > 0)
            {
                Vector2 newPosition = list[0].GetWorldPos();
                newPosition.y++;

                Owner.SetWorldPos(newPosition);

                GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect);
                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(prefab, Owner.gameObject, Owner.gameObject, castSkill);

                if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                {
                    Owner.SetCurAi(Enums.CardMeta.AI.Search);
                }
            }


            // 끌려 온 놈들.
            if (Metadata.Values[0] != 0)
            {
                Metadata.StatusEffect Addmeta = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[0]);

                if (Addmeta != null)
                {
                    for (int i = 0; i < list.Count; ++i)
                    {
                        Character c = list[i];
                        c.AddStatusEffect(Addmeta, Owner, null);
                    }
                }
                // Destroy하면 순간이동이고 뭐고 다 풀려서, destroy 자체는 맨 밑에서 실행한다.
            }


            // Destroy is last because it restores visibility and gauge; calling it earlier would
            // undo the teleport setup.
            Destroy();
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
        }

        public override void Destroy()
        {
            // Owner may already be gone when the bullet lands.
            if (Owner != null)
            {
                Owner.spineCharcter.SetAlpha(1.0f);
                Owner.EnableGuage();
            }
            base.Destroy();
        }

        public override void OnDecOwnerHP(Character.HPEvent hpEvent)
        {
            // The owner cannot lose HP while in transit.
            hpEvent.Cancle();
        }
    }
}

/*
 * Rapid strike flurry with the owner's AI turned off. Each update advances a timer by 0.04.
 * Whenever the timer passes shootTime, the owner plays a shoot animation toward a point 4 units
 * away at a preset angle. It then damages and pushes every eligible enemy within limmitRadius and
 * can apply a further status effect to each one. values[0] gives the strike count, values[2] and
 * values[3] give the interval and radius in tenths, and values[9] gives the extra effect ID.
 * Damage and push come from the cast skill when one exists. The effect destroys itself after the
 * last strike.
 */
using System.Collections.Generic;
using UnityEngine;


namespace StatusEffect
{
    /// <summary>
    /// 마마마
    /// </summary>
    [StatusEffectTypeLimit(0, false)]
    public	class Mamama : global::StatusEffect.StatusEffect
	{
		public Mamama() : base() { }

        int StatusID;
        private int maxCount = 5;
        private float shootTime = 0.5f;
        private float limmitRadius = 1.0f;
        private float curTime = 0.0f;
        private float push = 0;
        private int damage = 0;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;

            if (castSkill != null)
            {
                damage = castSkill.GetDamageValue(owner);
                push = castSkill.GetPush();
            }

            maxCount = values[0];
            // Both values are in tenths: values[2] = 5 gives a 0.5 interval, and values[3] = 15
            // gives a 1.5-unit radius.
            shootTime = values[2] * 0.1f;
            limmitRadius = values[3] * 0.1f;
            StatusID = values[9];

            // The extra effect's resources are loaded here, before any strike applies it.
            Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
            {
                ResourceManagerNew.Instance.Load(meta);
            }
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            curTime += 0.04f;

            Owner.ShowWeaponTool();


            // 마마마 여러번 때리기
            if (curTime > shootTime)
            {
                curTime = 0;
                // The count drops before it indexes the angle list. With maxCount 5 the strikes
                // use entries 4, 3, 2, 1 and 0, and the last one reaches zero and destroys the
                // effect.
                maxCount--;

                Vector2 _middlePoint = Owner.GetWorldPos();
                int i = maxCount;

                //원하는 각도 지정
                List<float> a = new List<float> { 70.0f, -30.0f, 145.0f, -170.0f, 35.0f, -40.0f, 70.0f, -30.0f, 155.0f, -110.0f, 25.0f, -40.0f, 70.0f, -30.0f, 145.0f, -170.0f, 35.0f, -40.0f, 70.0f, -30.0f, 155.0f, -110.0f, 25.0f, -40.0f };
                float _angle = a[i];
                // Sin drives x and Cos drives y, so angles are measured from straight up toward
                // +x. An angle of 90 would aim 4 units to the right.
                _middlePoint.x += Mathf.Sin(_angle * Mathf.PI / 180) * 4;
                _middlePoint.y += Mathf.Cos(_angle * Mathf.PI / 180) * 4;

                // 기본 공격 모션
                Owner.ShootAni(_middlePoint);
                Owner.spineCharcter.SetSpeed(3.0f);
                // 폭발
                List<Character> characters = CharacterManager.Instance.CharacterList;

                // Targets skip nulls, inactive objects, the owner's team and anything with
                // EngageDisable above zero. The distance test is strict, so an enemy exactly at
                // limmitRadius is missed.
                for (int j = 0; j < characters.Count; j++)
                {
                    Character c = characters[j];
                    if (c == null)
                        continue;
                    if (c.gameObject.activeSelf == false)
                        continue;
                    if (c.GetCurTeam() == Owner.GetCurTeam())
                        continue;
                    if (c.EngageDisable > 0)
                        continue;

                    Vector2 dis = c.GetWorldPos() - Owner.GetWorldPos();
                    if (dis.magnitude < limmitRadius)
                    {
                        Vector2 dir = c.GetWorldPos() - Owner.GetWorldPos();

                        Character.HPEvent hpEvent = c.DecHP(Caster, damage, this);
                        hpEvent.IsPushCalcByCharacter = true;   //우선 pushCanceld 해제 해봐
                        hpEvent.IsPushCanceld = false;          //상황 파악 후 밀어 TRUE로 바꾸고 밀어버려
                        hpEvent.OriPushVector = dir;            //고개숙여 한 방향으로 밈
                        // The push points from the owner to the target, and its strength is the
                        // owner's Push scaled by the skill's push value.
                        hpEvent.OriPushPower = Owner.Push * push;
                        hpEvent.Effect = Scene.InGameScene.EffectAssetBundles.FX_Hit01;   //타격음이랑 이펙트
                        hpEvent.Process();

                        if (StatusID != 0)
                        {
                            // An enemy gets the extra effect again on every strike that reaches
                            // it.
                            c.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
                        }
                    }
                }

                if (maxCount <= 0)
                    Destroy();
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}

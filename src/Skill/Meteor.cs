/*
 * Drops meteor bullets from high above onto characters on the enemy ship and onto positions that
 * SmartSpaceShipPos supplies. Up to Values[2] characters and up to Values[0] positions are drawn
 * at random, and a pick is removed once its bullet is made. Each bullet starts above the owner and
 * heads for a point one unit below its target, dealing Values[1] percent of the owner's attack.
 * When Values[4] = 1, the environment fade time is also set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
    /// <summary>
    /// Meteor
    /// </summary>
    public class Meteor : BaseSkill
    {
        public Meteor()
        {
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();

            if (this.Metadata.Values[4] == 1)
            {
                EnvironmentManager.Instance.SetFadeTime(2f);
            }

            // Candidates must be non-null, off the owner's team, and have EngageDisable not above
            // zero.
            List<Character> targetList = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
            List<Character> getList = new List<Character>();
            for (int i = 0; i < targetList.Count; ++i )
            {
                if (targetList[i] == null)
                    continue;

                if (targetList[i].GetCurTeam() == Owner.GetCurTeam())
                    continue;

                if( targetList[i].EngageDisable > 0 )
                    continue;

                getList.Add(targetList[i]);
            }

            // The loop stops early once every candidate has been used. A pick whose effect or
            // bullet fails to load is not removed, so it can be drawn again.
            for (int i = 0; i < this.Metadata.Values[2]; ++i)
            {
                if ( getList.Count <= 0 )
                    break;

                int idx = Util.Random.IRange(0, getList.Count - 1);
                if (getList[idx] == null)
                    continue;

                GameObject go = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.MainTargetEffect );

                if (go != null)
                {
                    Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(go, this.gameObject, this.gameObject);
                    Bullet temp = effect.GetComponent<Bullet>();

                    if (temp == null)
                        continue;
                    
                    // The start point is shifted left by a random 0 to 20 and raised to 20 + 8i,
                    // so with i = 2 the meteor starts at y = 36. Its z of -4 places it in front.
                    int xpos = -Util.Random.IRange(0, 20);
                    Vector3 MainPos = Owner.GetWorldPos();
                    MainPos.x += xpos;
                    MainPos.y = 20.0f + (i * 8.0f );
                    MainPos.z = -4;

                    temp.transform.position = MainPos;

                    // The same vector is reused as the goal: one unit below the chosen target.
                    MainPos = getList[idx].GetWorldPos();
                    MainPos.y -= 1;
                    
                    temp.Caster = Owner;
                    temp.TargetPos = MainPos;
                    
                    temp.CollisionEffect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.EffectPack);
                    
                    temp.Speed = 0.65f;
                    // Example: Attack 300 with Values[1] = 40 gives 120 damage per meteor.
                    temp.Dmg = Owner.Attack * this.Metadata.Values[1] * 0.01f;
                    temp.team = Owner.GetCurTeam();
                    // Init runs only after position, target, effect, speed, damage and team are
                    // all set.
                    temp.Init();
                    getList.Remove(getList[idx]);
                }
            }
            
            
            // This second pass mirrors the first but aims at positions instead of characters, with
            // Values[0] as its cap.
            List<Vector2> aSPos = Scene.InGameScene.Instance.enemyShip.SmartSpaceShipPos();
            for (int i = 0; i < this.Metadata.Values[0]; ++i)
            {
                if (aSPos.Count <= 0)
                    break;

                GameObject go = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.MainTargetEffect);
                
                if (go != null)
                {
                    int idx = Util.Random.IRange(0, aSPos.Count - 1);

                    Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(go, this.gameObject, this.gameObject);
                    Bullet temp = effect.GetComponent<Bullet>();

                    if (temp == null)
                        continue;

                    int xpos = -Util.Random.IRange(0, 20);
                    Vector3 MainPos = Owner.GetWorldPos();
                    MainPos.x += xpos;
                    MainPos.y = 20.0f + (i * 8.0f );
                    MainPos.z = -4;

                    temp.transform.position = MainPos;

                    MainPos = aSPos[idx];
                    MainPos.y -= 1;
                    
                    temp.Caster = Owner;
                    temp.TargetPos = MainPos;

                    temp.CollisionEffect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", this.Metadata.EffectPack);

                    temp.Speed = 0.65f;
                    temp.Dmg = Owner.Attack * this.Metadata.Values[1] * 0.01f;
                    temp.team = Owner.GetCurTeam();
                    temp.Init();
                    // Removing a Vector2 by value takes out the first equal entry, which stops
                    // that point being chosen again in this activation.
                    aSPos.Remove(aSPos[idx]);
                }
            }
        }
    }
}

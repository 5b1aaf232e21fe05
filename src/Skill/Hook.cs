/*
 * Fires a burst of hook bullets from the owner over several updates and applies the skill's target
 * buff to the first character a bullet hits. OnActived arms the shared state. On each UpdateSkill
 * call, ActiveTime advances by a fixed 0.04, and each time it passes Values[2] * 0.1 a bullet is
 * spawned whose collision callback is CollisionCallback. The owner is held in place through
 * MoveDisable while firing. Firing stops once shootCnt exceeds Values[0].
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
    public class Hook : BaseSkill
    {
        /// <summary>
        /// isActive gates the firing in UpdateSkill, ActiveTime collects the 0.04 steps between
        /// shots, and shootCnt counts the bullets fired since activation.
        /// </summary>
        private bool isActive = false;
        private float ActiveTime = 0.0f;
        private int shootCnt = 0;

        /* constructors */
        public Hook()
        {
        }

        /// <summary>
        /// 스킬 가동시 호출되는 이벤트 
        /// </summary>
        public override void OnActived()
        {
            base.OnActived();
            // The nested ifs have no braces, so the return belongs to the inner one. Outside
            // Landing activations, an Ally owner whose AI is not Search leaves the burst unarmed.
            if( this.Metadata.Active != Enums.Skill.ActiveType.Landing )
                if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally && Owner.GetCurAi() != Enums.CardMeta.AI.Search)
                return;

            isActive = true;
            ActiveTime = 0.0f;
            shootCnt = 0;
        }

        public void CollisionCallback( Bullet MyBullet, ref List<Character> list)
        {
            if(list.Count == 0)
                return;

            // Only the first character in the hit list receives TargetBuff.
            list[0].AddStatusEffect(this.Metadata.TargetBuff, Owner, this, false);
        }

        public override void UpdateSkill()
        {
            base.UpdateSkill();
            
            if (isActive)
            { 
                // An animation name of "0" means no animation is forced.
                if (this.Metadata.SpineAni.CompareTo("0") != 0 )
                    Owner.ForcedAnimation(this.Metadata.SpineAni);

                Owner.MoveDisable = 1;

                ActiveTime += 0.04f;
                // Example: Values[2] = 5 gives an interval of 0.5. After 12 updates the timer is
                // 0.48, and after 13 it is 0.52, so a bullet fires every 13th update.
                if ( ActiveTime > this.Metadata.Values[2] * 0.1f )
                {
                    ActiveTime = 0.0f;

                    var ntemp = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.MainTargetEffect, gameObject, gameObject, null);
                    Bullet MyBullet = ntemp.gameObject.GetComponent<Bullet>();


                    Vector3 CurPos = Owner.GetWorldPos();
                    CurPos.z = -5f;     // 무조건 나 보다 앞에 있으라.

                    Vector3 add = new Vector3();
                    float fLookAtZ = 0.0f;
                    // The offset of the Effect_B skeleton point is added only when the owner
                    // reports one.
                    if (Owner.GetToolSkeletonPos("Effect_B", ref add, ref fLookAtZ))
                    {
                        CurPos += add;
                    }
                    MyBullet.Init();
                    MyBullet.Caster = Owner;
                    MyBullet.transform.position = CurPos;
                    MyBullet.callbackFunc = CollisionCallback;


                    DestroyNoExistTarget dnet = ntemp.gameObject.AddComponent<DestroyNoExistTarget>();
                    dnet.SetTarget(Owner.gameObject);
                    
                    // Damage is Values[1] percent of the owner's attack; Attack 200 with Values[1]
                    // = 50 gives 100. A positive Values[1] keeps the bullet on the owner's team
                    // and aims it at the owner's target. Otherwise the bullet is set to the
                    // opposite team.
                    MyBullet.Dmg = Owner.Attack * this.Metadata.Values[1] * 0.01f;
                    if(this.Metadata.Values[1] > 0)
                    {
                        MyBullet.team = Owner.GetCurTeam();
                        MyBullet.Target = Owner.Target;
                    }
                    else if(Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                    {
                        MyBullet.team = Enums.Pirate.Team.Enemy;
                    }
                    else
                    {
                        MyBullet.team = Enums.Pirate.Team.Ally;
                    }

                    if (Owner.Target != null)
                    {
                        // With a target and Values[4] = 0, the bullet flies toward the target at
                        // twice the unit direction and starts 1.2 units along it. Any other
                        // Values[4] leaves Direction as set by Init.
                        if (this.Metadata.Values[4] == 0)
                        {
                            Vector3 TargetPos = Owner.Target.GetWorldPos() - Owner.GetWorldPos();
                            TargetPos.Normalize();
                            MyBullet.Direction = TargetPos * 2f;

                            float fDistance = 1.2f;
                            MyBullet.transform.position = CurPos + (TargetPos * fDistance);
                        }
                    }
                    else
                    {
                        // Without a target, the unit x axis is rotated by a random whole-degree
                        // angle, which sends the bullet in a random direction.
                        Vector3 TargetPos = new Vector3(1.0f, 0.0f, 0.0f);

                        Quaternion rotZ = Quaternion.Euler(0, 0, Util.Random.IRange(0, 360));

                        MyBullet.Direction = (rotZ * TargetPos) * 2f;
                    }

                    shootCnt += 1;
                    // The count is checked after firing. Values[0] = 3 therefore fires four
                    // bullets: the fourth raises shootCnt to 4, which ends the burst and frees
                    // movement.
                    if ( shootCnt > this.Metadata.Values[0] )
                    {
                        Owner.MoveDisable = 0;
                        isActive = false;
                        return;
                    }
                }
            }
        }
    }
}

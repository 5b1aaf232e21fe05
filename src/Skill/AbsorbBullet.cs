/*
 * Launches Values[0] bullets in one of two modes, chosen by Values[4]. In summon mode (Values[4]
 * equal to 1), the bullets rise above the caster on the caster's team and carry a BulletSummon set
 * up from Values[2] and Values[3]. Otherwise they start at the active target, join the opposing
 * team and take the caster as their Target. In both modes damage is Values[1] percent of the
 * caster's Attack.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Data;
using static Enums.Pirate;
using static Enums.Ingame;
using Util;

namespace Skill
{
    public class AbsorbBullet : BaseSkill
    {
        public AbsorbBullet()
            : base()
        {
        }

        /// <summary>
        /// Empty collision hook, assigned to bullets in the non-summon branch.
        /// </summary>
        public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
        {
        }

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            // Summon mode preloads the card to be summoned.
            if(metadata.Values[4] == 1)
            {
                int id = Metadata.Values[3];
                Metadata.Card Card = TableDataManager.GetMetadata<Metadata.Card>(id);
                ResourceManagerNew.Instance.Load(Card);

            }
        }

        public override void OnActived()
        {
            base.OnActived();

            // Values[0] is the bullet count; zero spawns none.
            for ( int i = 0; i<Metadata.Values[0]; ++i)
            {
                Effect.BaseEffect effect;
                effect=Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.MainTargetEffect, gameObject, gameObject, null, null);

                Bullet MyBullet;
                MyBullet = effect.gameObject.GetComponent<Bullet>();
                MyBullet.Init();

                if(Metadata.Values[4] == 1)
                {
                    BulletSummon summoner = MyBullet.GetComponent<BulletSummon>();
                    
                    // The summon is card Values[3] at the owner's level, with Values[2] as
                    // needCount.
                    summoner.summonId = Metadata.Values[3];
                    summoner.summonLv = Owner.Level;
                    summoner.needCount = Metadata.Values[2];
                    
                    MyBullet.Caster = Owner;
                    // Example: Attack 200 and Values[1] 150 give 200 * 150 * 0.01 = 300 damage.
                    MyBullet.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
                    MyBullet.team = Owner.GetCurTeam();

                    Vector3 pos = Owner.GetWorldPos();
                    // The bullet sits at z -5, one unit above the owner, and TargetPos is that
                    // same point.
                    pos.z = -5;
                    pos.y += 1;
                    MyBullet.transform.position = pos;
                    MyBullet.TargetPos = pos;
                    
                }
                else
                {
                    ////최초 발동위치 고정.
                    
                    if(ActiveInfoData.Target != null)
                    {
                        Vector3 pos = ActiveInfoData.Target.GetWorldPos();
                        pos.z = -5;
                        MyBullet.transform.position = pos;
                    }

                    ////데이지데이터
                    MyBullet.Caster = Owner;
                    MyBullet.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
                    
                    // The team is inverted: an Ally owner gives an Enemy bullet, and any other
                    // owner gives an Ally bullet.
                    if(Owner.GetCurTeam() == Team.Ally)
                        MyBullet.team = Team.Enemy;
                    else
                        MyBullet.team = Team.Ally;
                    
                    MyBullet.Target = Owner;
                    
                    MyBullet.callbackFunc = CollisionCallback;
                    
                    if(ActiveInfoData.Target != null)
                    {
                        // Unit direction from owner to target, turned about the z axis by a random
                        // IRange(-20,20) angle in degrees and doubled in length. Without a target,
                        // Direction and position stay as they were after creation.
                        Vector3 startPos = ActiveInfoData.Target.GetWorldPos() - Owner.GetWorldPos();
                        startPos.Normalize();
                        
                        Quaternion q = Quaternion.Euler(0, 0, Util.Random.IRange(-20,20));
                        startPos = q * startPos;
                        
                        MyBullet.Direction = startPos * 2;
                    }
                }
            }
            
            
        }
    }
}

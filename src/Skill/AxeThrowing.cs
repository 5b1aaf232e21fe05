/*
 * Throws Values[0] axes forward from the owner. Each axe deals Values[1] percent of Attack and
 * applies status effect Values[4] to the characters it hits. Throwing is blocked in caution state,
 * and each cast also pushes the owner upward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Util;
using Scene;
using static Enums.Ingame;
using static Enums.Pirate;

namespace Skill
{
    public class AxeThrowing : BaseSkill
    {
        public AxeThrowing()
            : base()
        {
        }

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);

            //effect
            if (Metadata.Values[4] != 0)
            {
                Metadata.StatusEffect effect = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[4]);
                if ( effect != null )
                    ResourceManagerNew.Instance.Load(effect);
            }
        }

        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            if ( Owner.GetCautionState() )
                return;

            base.CheckActive(type);
        }

        public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
        {
            // Runs on each axe hit, with list holding the characters struck.
            if ( Metadata.Values[4] == 0 )
                return ;

            Metadata.StatusEffect status = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[4]);
            if (status == null)
                return;

            for (int i=0;i<list.Count;i++)
            {
                Character acter = list[i];
                acter.AddStatusEffect( status, Owner, this );
            }
            
        }

        public override void OnActived()
        {
            base.OnActived();

            if ( Owner == null )
                return;
            if ( Metadata == null )
                return;
            if ( Metadata.Active != Enums.Skill.ActiveType.Landing)
            {
                // Except for Landing skills, an allied owner throws only while its AI is Search.
                if ( ( Owner.GetCurTeam() == Team.Ally ) && ( Owner.GetCurAi() != Enums.CardMeta.AI.Search ) )
                    return;
            }
            
            for (int i=0;i<Metadata.Values[0];++i)
            {
                Effect.BaseEffect effect;
                effect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.MainTargetEffect, gameObject, gameObject, null, null);

                // A missing effect or BulletAxe skips that axe without stopping the rest.
                if (effect == null)
                    continue;

                BulletAxe MyBullet;
                MyBullet = effect.gameObject.GetComponent<BulletAxe>();

                if ( MyBullet == null )
                    continue;

                MyBullet.callbackFunc = CollisionCallback;

                MyBullet.Init();
                
                Vector3 pos = Owner.GetWorldPos();
                MyBullet.transform.position = pos;

                MyBullet.Caster = Owner;
                MyBullet.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
                MyBullet.team = Owner.GetCurTeam();
                
                int randomRotate = Util.Random.IRange(-20,30);
                int randomDirection = Util.Random.IRange(-20,60);

                // Example: curFaceDir -1, Values[2] 50 and a roll of 10 give x = -6; Values[3] 80
                // and a roll of 20 give y = 10.
                MyBullet.Direction.x = Owner.curFaceDir * ( Metadata.Values[2]+ randomRotate ) * 0.1f;
                MyBullet.Direction.y = ( Metadata.Values[3] + randomDirection ) * 0.1f;
            }

            // The upward push is added even when no axe was spawned.
            Vector2 vector = Owner.GetPushVector();
            vector.y += 5.1f;
            Owner.SetPushVector( vector );
        }
    }
}

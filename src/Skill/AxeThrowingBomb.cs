/*
 * Throws one axe that splits on hit, and every axe deals Values[1] percent of the owner's Attack.
 * When the main axe hits, CollisionCallback spawns Values[0] smaller axes from Metadata.EffectPack
 * at the point of impact. Each small axe applies status effect Values[4] through
 * CollisionCallback_Sperate. The same status is then applied to the characters the main axe
 * struck.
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
    public class AxeThrowingBomb : BaseSkill
    {
        public AxeThrowingBomb()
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

        public void CollisionCallback_Sperate(Bullet MyBullet, ref List<Character> list)
        {
            // Hit handler for the split axes.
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


        public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
        {
            // Unity's == null is also true for a destroyed object, so a skill destroyed before
            // impact spawns nothing.
            if (gameObject == null)
                return;

            // Loaded from the effect bundle on each hit of the main axe.
            UnityEngine.GameObject axeEffect = ResourceManagerNew.Instance.Load<UnityEngine.GameObject>("effect.unity3d", Metadata.EffectPack);
            
            if (axeEffect == null)
                return;

            for (int i = 0; i < Metadata.Values[0]; ++i)
            {
                Effect.BaseEffect effect;
                effect = Effect.BaseEffect.CreateEffectFromPrefab(axeEffect, gameObject, gameObject, null, null);

                BulletAxe axe;
                axe = effect.gameObject.GetComponent<BulletAxe>();

                axe.Init();

                axe.callbackFunc = CollisionCallback_Sperate;

                // Split axes start where the main axe is at the moment of impact.
                Vector3 pos = MyBullet.GetWorldPos();
                axe.transform.position = pos;

                axe.Caster = Owner;
                axe.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
                axe.team = Owner.GetCurTeam();

                int randomX = Util.Random.IRange(90,120);
                // The spread fans out evenly around zero: Values[0] 3 gives x values of 3, 1 and
                // -1. y is a random upward value of about 9 to 12.
                axe.Direction.x = (Metadata.Values[0] * 0.5f - i )* 2;
                axe.Direction.y = randomX * 0.1f;
                
            }

            //Status effect
            if (Metadata.Values[4] != 0)
            {
                
                // A missing status row ends the callback here, after the split axes have already
                // been launched.
                Metadata.StatusEffect status = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[4]);
                if ( status == null )
                    return ;
    
                for (int i=0;i<list.Count;i++)
                {
                    Character acter = list[i];
                    acter.AddStatusEffect( status, Owner, this );
                }
            }
        }

        public override void OnActived()
        {
            base.OnActived();
            
            // Except for Landing skills, an allied owner throws only while its AI is Search.
            if ( Metadata.Active != Enums.Skill.ActiveType.Landing)
            {
                if ( ( Owner.GetCurTeam() == Team.Ally ) && ( Owner.GetCurAi() != Enums.CardMeta.AI.Search ) )
                    return;
            }

            Effect.BaseEffect effect;
            effect = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.MainTargetEffect, gameObject, gameObject, null, null);
            
            BulletAxe axe;
            // Only one main axe is thrown; here Values[0] is the split count, not a throw count.
            axe = effect.gameObject.GetComponent<BulletAxe>();
            axe.callbackFunc = CollisionCallback;
            axe.Init();

            Vector3 pos = Owner.GetWorldPos();
            axe.transform.position = pos;

            axe.Caster = Owner;
            axe.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
            axe.team = Owner.GetCurTeam();

            int randomRotate = Util.Random.IRange(-20, 30);
            int randomDirection = Util.Random.IRange(-20, 60);

            // Uses the same launch formula as AxeThrowing, with x following the facing direction.
            axe.Direction.x = Owner.curFaceDir * ( Metadata.Values[2]+ randomRotate ) * 0.1f;
            axe.Direction.y = ( Metadata.Values[3] + randomDirection ) * 0.1f;

            // Every cast adds 5.1 to the owner's vertical push.
            Vector2 vector = Owner.GetPushVector();
            vector.y += 5.1f;
            Owner.SetPushVector( vector );
        }
    }
}

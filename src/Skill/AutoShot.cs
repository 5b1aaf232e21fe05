/*
 * Fires an allied owner from the player's ship cannon at a random point on the enemy base ship.
 * SmartShot samples the enemy ship's NaviLine along vertical lines, picks one hit point at random
 * and turns the cannon-to-point vector into fire power for OnFire.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Util;
using Scene;
using static Enums.Pirate;
using static Enums.Ingame;


namespace Skill
{
    public class AutoShot : BaseSkill
    {
        public AutoShot()
            : base()
        {
        }

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);
        }

        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            // With no firing characters the cooldown is reset to full, so the skill keeps waiting.
            if ( GlobalSave.Instance.GetFireCharacterCnt() < 1)
            {
                CooltimeTimer = Metadata.CoolTime;
                return;
            }
            
            if ( Owner.GetIsFiring() )
                return;
            
            // The skill fires only in caution state and not while the owner is already firing.
            if ( Owner.GetCautionState() == false )
                return;
            
            base.CheckActive(type);
        }

        public override void OnActived()
        {
            base.OnActived();

            if ( Owner.GetCurTeam() != Team.Ally )
                return;

            if ( InGameScene.Instance == null )
                return;

            Owner.transform.position = InGameScene.Instance.myShip.CannonPosition.transform.position;

            SmartShot();

        }

        public void SmartShot()
        {
            if ( InGameScene.Instance.enemyShip == null )
                return;

            List<Vector2> target = new List<Vector2>();
            
            ShipObject ship = InGameScene.Instance.enemyShip.GetBaseShip();

            float eveny = 1.5f;
            

            // Sampling covers the middle 80% of the ship length. For length 10, x runs from -4 to
            // below 4 in 1.5 steps: -4, -2.5, -1, 0.5, 2 and 3.5.
            float xLength = ship.GetLength() * 0.4f;
            float start = -xLength;

            while ( start < xLength )
            {
                // A vertical segment 200 units tall through the ship's position; when
                // GetInteraction reports a hit, the point is written into ret.
                Vector3 v1 = new Vector3(start, -100, 0) + ship.transform.position;
                Vector3 v2 = new Vector3(start, 100, 0) + ship.transform.position;
                
                Vector2 ret = new Vector2();

                if ( ship.NaviLine.GetInteraction( v1, v2, ref ret ) == true )
                {
                    Vector2 ret2 = new Vector2();
                    ret2.x = ret.x;
                    ret2.y = ret.y;

                    target.Add( ret2 );
                }

                start += eveny;

            }

            if ( target.Count <= 0 )
                return;

            // The index is drawn by IRange over the collected points, of which there is at least
            // one here.
            int index = Util.Random.IRange(0, target.Count);

            Owner.transform.position = InGameScene.Instance.myShip.CannonPosition.transform.position;
                
            Util.Math.FireInfo fireInfo = Util.Math.GetFireInfoFromTowPos(Owner.transform.position, target[index]);

            Owner.OnFire(fireInfo.PowerVector);
        }
    }
}

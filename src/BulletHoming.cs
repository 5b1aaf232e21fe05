/*
 * A homing missile built on Bullet. During waitTime it only turns to face Target. After that it
 * adds a pull toward Target to Direction each step. It drops a target that is disabled, dead or
 * inactive. With no target it is drawn back toward Caster and picks the nearest valid enemy.
 * Direction is then damped by rotFriction and moved by the base UpdateMove. Since CollisionCheck
 * does nothing here, hits only come from Collision near Target.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletHoming : Bullet {

    /// <summary>
    /// Counts down 0.02 × SpeedMultiplier per step. The missile does not move until it reaches
    /// zero.
    /// </summary>
    public float waitTime;
    /// <summary>
    /// When true, Caster is never chosen as a new target.
    /// </summary>
    public bool passOwner;

    /// <summary>
    /// Added to CloseSpeed each step, so the pull keeps growing until the 100000 cap.
    /// </summary>
    public float AccSpeed = 0.3f;
    public float CloseSpeed = 1f;
    /// <summary>
    /// Multiplies Direction every step. With 0.9, Direction (10, 0) plus a pull of (0, 1) becomes
    /// (9, 0.9).
    /// </summary>
    public float rotFriction = 1f;

    public override void CollisionCheck()
    {
        //default nothing
    }

    void FixedUpdate()
    {
        waitTime -= 0.02f*Scene.InGameScene.SpeedMultiplier;
        if (waitTime > 0)
        {
            if (Target != null)
            {
                Vector2 target = Target.GetWorldPos();
                target.y += 0.5f;
                Vector2 gap = target - this.GetWorldPos();
                this.RotObject(gap);
            }
            
            return;
        }
       
        if (Target != null)
        {
            if(Target.EngageDisable > 0)
            {
                Target = null;
                // The missile does not move on the step it drops a target; it searches again on
                // the next step.
                return;
            }
            if (Target.IsLive == false)
            {
                Target = null;
                return;
            }

            if (!Target.gameObject.activeSelf)
            {
                Target = null;
                return;
            }
                

            Vector2 target = Target.GetWorldPos();
            target.y += 0.5f;
            Vector2 gap = target - this.GetWorldPos();
            // Collision is called before steering, and the missile still moves that step.
            if (gap.sqrMagnitude < Radius)
            {
                this.Collision();
            }
            gap.Normalize();
            this.Direction += gap * CloseSpeed * Scene.InGameScene.SpeedMultiplier;
            
        }
        else
        {
            Vector2 target = Caster.GetWorldPos();
            target.y += 0.5f;
            Vector2 gap = target - this.GetWorldPos();
            gap.Normalize();
            this.Direction += gap * CloseSpeed * Scene.InGameScene.SpeedMultiplier;
            
            float min = float.MaxValue;
            if (Scene.InGameScene.Instance == null)
            {
                return;
            }
            if (Scene.InGameScene.Instance.enemyShip == null)
            {
                return;
            }
            if (Scene.InGameScene.Instance.enemyShip.naviStage == null)
            {
                return;
            }
            List<Character> list = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
            if (list == null)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                Character chara = list[i];
                if (chara == null)
                {
                    continue;
                }
                if (chara.GetCurTeam() == this.team)
                {
                    continue;
                }
                if (chara.EngageDisable > 0)
                {
                    continue;
                }
                if (chara.IsLive == false)
                {
                    continue;
                }
                if (!chara.gameObject.activeSelf)
                {
                    continue;
                }
                if (chara == this.Caster && passOwner)
                {
                    continue;
                }
                Vector2 charPos = chara.GetWorldPos();
                charPos.y += 0.5f;
                Vector2 dis = charPos - this.GetWorldPos();

                // Nearest by squared distance among enemies that are alive, active and not
                // disabled.
                if (min > dis.sqrMagnitude)
                {
                    min = dis.sqrMagnitude;
                    Target = chara;
                }
            }
        }

        this.Direction *= rotFriction;
        this.CloseSpeed += this.AccSpeed * Scene.InGameScene.SpeedMultiplier;
        if (this.CloseSpeed > 100000f)
        {
            this.CloseSpeed = 100000f;
        }

        this.UpdateMove();
    }
}

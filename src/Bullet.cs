/*
 * A projectile that moves each physics step and damages characters on the enemy ship's navigation
 * stage once they come within range. It travels in one of three ways: straight along Direction,
 * homing on Target, or heading for TargetPos. Start registers the bullet with BulletManager and
 * OnDestroy removes it. Init copies LifeTime and ImuneTime into the running counters lifeT and
 * imuneT. FixedUpdate drives UpdateMove, which triggers CollisionCheck or Collision and counts
 * both timers down. Both collision paths apply damage and push, pass the hit characters to
 * callbackFunc and then call ReadyToDie.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour {

    /// <summary>
    /// Point that UpdateMove heads for, used only when Direction is zero and Target is null.
    /// </summary>
    public Vector2 TargetPos = Vector2.zero;
    /// <summary>
    /// When non-zero, UpdateMove moves the bullet straight along this vector and ignores Target and
    /// TargetPos. The vector is normalized first, so its length does not affect speed.
    /// </summary>
    public Vector2 Direction = Vector2.zero;

    public Character Caster;
    public Character Target;
    /// <summary>
    /// Compared against a squared distance, so the hit distance is its square root: the default 4
    /// means 2 units.
    /// </summary>
    public float Radius = 4f;
    /// <summary>
    /// Distance moved per physics step, scaled by SpeedMultiplier.
    /// </summary>
    public float Speed = 1f;
    /// <summary>
    /// In Collision a negative value becomes an event with IsDecrease false and OriValue set to the
    /// positive amount.
    /// </summary>
    public float Dmg = 1f;
    /// <summary>
    /// When true, 5 is added to the vertical part of each hit character's push vector.
    /// </summary>
    public bool isPush = true;

    /// <summary>
    /// When true, each step tests the path just travelled against navigation lines and explodes on
    /// a crossing.
    /// </summary>
    public bool IsCollideNaviLine = false;

    public GameObject CollisionEffect;
    /// <summary>
    /// Characters on this team are not hit, apart from Target in Collision.
    /// </summary>
    public Enums.Pirate.Team team;

    /// <summary>
    /// Each step subtracts 0.02 × SpeedMultiplier, so 20 lasts 1000 steps at multiplier 1.
    /// </summary>
    public float LifeTime = 20f;
    
    /// <summary>
    /// The base collision paths and ReadyToDie set this to null after calling it.
    /// </summary>
    public Bullet.CallBack callbackFunc = null;

    /// <summary>
    /// When true, the bullet is snapped vertically onto the navigation line under or over it after
    /// each move.
    /// </summary>
    public bool WalkNaviline = false;

    /// <summary>
    /// While imuneT is above zero, Collision and CollisionCheck return at once.
    /// </summary>
    public float ImuneTime = 0f;
    public bool IsTerminateParent = false;

    /// <summary>
    /// Turned to face the direction of travel. When null, no rotation is done.
    /// </summary>
    public GameObject RotationObj;

    public float lifeT;
    /// <summary>
    /// Receives the bullet and the characters it hit. ReadyToDie passes an empty list.
    /// </summary>
    public delegate void CallBack(Bullet b, ref List<Character> c);



    public float imuneT;

    /// <summary>
    /// Local-space position. The collision and movement code uses the world-space pair below.
    /// </summary>
    public Vector2 GetPos()
    {
        return (Vector2)this.transform.localPosition;
    }
    public Vector2 GetWorldPos()
    {
        return (Vector2)this.transform.position;
    }
    public void SetPos(Vector2 pos)
    {
        this.transform.localPosition = pos;
    }
    public void SetWorldPos(Vector2 pos)
    {
        this.transform.position = pos;
    }
    // Use this for initialization
    void Start ()
    {
        // Both the registration and the initial facing are skipped when no manager exists.
        // Rotating here makes a straight bullet face its path before its first move.
        if (BulletManager.Instance != null)
        {
            BulletManager.Instance.RegisterBullet(this);
            if (this.Direction != Vector2.zero)
            {
                Vector2 v = Direction;
                v.Normalize();
                this.RotObject(v);
            }
        }
    }

    /// <summary>
    /// The running counters lifeT and imuneT count down from these values in UpdateMove.
    /// </summary>
    public virtual void Init()
    {
        this.lifeT = LifeTime;
        this.imuneT = ImuneTime;
    }

    void OnDestroy()
    {
        this.Destroy();
    }

    /// <summary>
    /// Only unregisters from BulletManager. It does not destroy anything.
    /// </summary>
    void Destroy()
    {
        if (BulletManager.Instance != null)
        {
            BulletManager.Instance.RemoveBullet(this);
        }
    }  
    /// <summary>
    /// Area hit used on arrival at a target, on crossing a navigation line and by subclasses. It
    /// runs whether or not anything is hit, and ends in ReadyToDie.
    /// </summary>
    public virtual void Collision()
    {
        if (this.imuneT > 0)
        {
            return;
        }
        if (CollisionEffect != null)
        {
            var eff = Effect.BaseEffect.CreateEffectFromPrefab(CollisionEffect, this.gameObject, this.gameObject);
            
            Vector3 newPos = this.GetWorldPos();
            // The effect is placed 10 units lower on z than the bullet.
            newPos.z -= 10;
            eff.transform.position =  newPos;
        }
        List<Character> charlist = new List<Character>();
       
        List<Character> list = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
        for (int i = 0; i < list.Count; i++)
        {
            Character chara = list[i];
            if (chara == null)
            {
                continue;
            }
            
            // A teammate is skipped unless it is the bullet's own Target.
            if (chara != Target && chara.GetCurTeam() == this.team)
            {
                continue;

            }

            if (chara.EngageDisable > 0)
            {
                continue;
            }

            Vector2 charPos = chara.GetWorldPos();
            // Distance is measured to a point 0.5 above the character's position.
            charPos.y += 0.5f;
            Vector2 dis = charPos - this.GetWorldPos();
        
            // With Radius 4, an offset of (1.5, 0) gives 2.25 and hits; an offset of (2.5, 0)
            // gives 6.25 and misses.
            if (this.Radius > dis.sqrMagnitude)
            {
                Vector2 pushVec = chara.GetPushVector();
                if (isPush)
                {
                    pushVec.y += 5f;
                }
                
                // The event's fields are set before Process so the bullet's push and heal settings
                // are the ones applied.
                Character.HPEvent ev = chara.DecHP(null, Dmg);
                ev.FinPushVector = pushVec;
                ev.IsPushCalcByCharacter = false;
                ev.IsPushCanceld = false;
                if (Dmg < 0)
                {
                    ev.OriValue = -Dmg;
                    ev.IsDecrease = false;
                }
                ev.Process();
                // A damaged character with no target of its own turns on the caster.
                if (Dmg > 0 && chara.Target == null)
                {
                    chara.SetTarget(this.Caster);
                }
                charlist.Add(chara);
                
            }
        }
        if (this.callbackFunc != null)
        {
            this.callbackFunc(this, ref charlist);
            // Cleared here so the callback in ReadyToDie does not fire a second time.
            this.callbackFunc = null;
        }
        ReadyToDie();
    }
    /// <summary>
    /// The base version ignores real; BulletLightning uses it. Target and Caster are released, and
    /// any attached effect is finished.
    /// </summary>
    public virtual void ReadyToDie(bool real = false)
    {
        this.Target = null;
        this.Caster = null;

        Effect.BaseEffect effect = this.gameObject.GetComponent<Effect.BaseEffect>();
        
        if (effect != null)
        {
            effect.Finish();
        }
        // Lets the callback owner learn the bullet ended even when nothing was hit, for example on
        // timeout.
        if (this.callbackFunc != null)
        {
            List<Character> charlist = new List<Character>();
            this.callbackFunc(this, ref charlist);
            this.callbackFunc = null;
        }
    }

    /// <summary>
    /// Contact test run while the bullet flies straight. Unlike Collision, it skips every teammate
    /// and does not handle healing or retaliation. If no one is hit, nothing else happens and the
    /// bullet keeps flying.
    /// </summary>
    public virtual void CollisionCheck()
    {
        if (this.imuneT > 0)
        {
            return;
        }
        bool isColiseun = false;
        List<Character> charlist = new List<Character>();
        
        List<Character> list = Scene.InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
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
            Vector2 charPos = chara.GetWorldPos();
            charPos.y += 0.5f;
            Vector2 dis = charPos - this.GetWorldPos();
        
            if (this.Radius > dis.sqrMagnitude)
            {
                Vector2 pushVec = chara.GetPushVector();
                if (isPush)
                {
                    pushVec.y += 5f;
                }

                Character.HPEvent ev = chara.DecHP(null, Dmg);
                ev.FinPushVector = pushVec;
                ev.IsPushCalcByCharacter = false;
                ev.IsPushCanceld = false;
                ev.Process();
                isColiseun = true;
                charlist.Add(chara);
                
            }
            
        }
        // The effect, the callback and ReadyToDie happen only when at least one character was hit.
        if (isColiseun)
        {
            if (CollisionEffect != null)
            {
                var eff = Effect.BaseEffect.CreateEffectFromPrefab(CollisionEffect, this.gameObject, this.gameObject);

                Vector3 newPos = this.GetWorldPos();
                newPos.z -= 10;
                eff.transform.position = newPos;
            }
            if (this.callbackFunc != null)
            {
                this.callbackFunc(this, ref charlist);
                this.callbackFunc = null;
            }
            ReadyToDie();
        }
    }



    /// <summary>
    /// Turns RotationObj about z to the angle of gap: (0, 1) gives 90 degrees and (-1, 0) gives
    /// 180.
    /// </summary>
    protected void RotObject(Vector2 gap)
    {
        if (this.RotationObj == null)
        {
            return;
        }
        float angle =  Mathf.Atan2(gap.y, gap.x);
        float dig = angle * 180 / Mathf.PI;

        RotationObj.transform.localRotation =
            Quaternion.Euler(new Vector3(0.0f, 0.0f, dig));
    }

    /// <summary>
    /// The straight mode moves first and then tests contact. The target modes test the remaining
    /// distance first and still move in the same step.
    /// </summary>
    public void UpdateMove()
    {
        Vector3 orignPos = GetWorldPos();
        if (Direction != Vector2.zero)
        {
            Vector2 v = Direction;
            v.Normalize();
            Vector3 newPos = v * Speed * Scene.InGameScene.SpeedMultiplier;
            this.transform.Translate(newPos);
            this.RotObject(v);
            this.CollisionCheck();
        }
        else if (Target != null)
        {
            Vector2 target = Target.GetWorldPos();
            target.y += 0.5f;
            Vector2 gap = target - this.GetWorldPos();
            // Same squared-distance rule as Collision: with Radius 4 it fires within 2 units.
            if (gap.sqrMagnitude < Radius)
            {
                this.Collision();
            }
            this.RotObject(gap);
            gap.Normalize();
            Vector2 newPos = gap * Speed * Scene.InGameScene.SpeedMultiplier;
            this.transform.Translate(newPos);
        }
        else
        {
            Vector2 target = TargetPos;
            target.y += 0.5f;
            Vector2 gap = TargetPos - this.GetWorldPos();
            if (gap.sqrMagnitude < Radius)
            {
                this.Collision();
            }
            this.RotObject(gap);
            gap.Normalize();
            Vector2 newPos = gap * Speed * Scene.InGameScene.SpeedMultiplier;
            this.transform.Translate(newPos);
        }

        if (WalkNaviline)
        {
            this.WalkNaviLine();
        }
        if (this.IsCollideNaviLine)
        {
            // Testing the segment from the old position to the new one stops a fast bullet from
            // stepping past a line between two steps.
            this.CollisionNaviLine(orignPos, this.GetWorldPos());
        }
        // 0.02 is one step at Unity's default fixed timestep. Once lifeT drops below zero,
        // ReadyToDie(true) is called.
        this.imuneT -= 0.02f * Scene.InGameScene.SpeedMultiplier;
        this.lifeT -= 0.02f * Scene.InGameScene.SpeedMultiplier;
        if (this.lifeT < 0f)
        {
            this.ReadyToDie(true);
        }
    }
	void FixedUpdate ()
    {
        this.UpdateMove();
	}

    /// <summary>
    /// Casts a vertical segment 1 unit tall through the bullet. If it crosses a sector, only y is
    /// moved to the crossing and x is kept. Otherwise the bullet has left the line and ends.
    /// </summary>
    void WalkNaviLine()
    {
        NaviSector sector;
        Vector2 crossPos = new Vector2();
        Vector2 up = this.GetWorldPos();
        up.y += 0.5f;
        Vector2 down = this.GetWorldPos();
        down.y -= 0.5f;
        sector = NaviManager.Instance.GetCurMySectorWorldPos(up, down, ref crossPos);
        

        if (sector != null)
        {
            Vector2 pos = crossPos;
            Vector2 npos = this.GetWorldPos();

            npos.y = pos.y;
            this.SetWorldPos(npos);
            return;
        }
        else
        {
            this.ReadyToDie(true);
        }
    }

    /// <summary>
    /// An explosion happens when the step's path crosses a sector. Without a crossing, a bullet
    /// below y = -20 ends instead.
    /// </summary>
    protected void CollisionNaviLine(Vector2 prev, Vector2 cur)
    {

        Vector2 crossPos = new Vector2();
        NaviSector sector = NaviManager.Instance.GetCurMySectorWorldPos(prev, cur, ref crossPos, true);
        if (sector != null)
        {

            this.Collision();

            return;
        }
        else
        {
            if (cur.y < -20.0f)
            {
                this.ReadyToDie(true);
            }
        }
    }
    
}

/*
 * A thrown projectile that falls under gravity. Each physics step subtracts 1 from Direction.y
 * before moving, so its path arcs. Direction is used without normalizing, so its length is the
 * speed. It moves in its own FixedUpdate instead of UpdateMove, and it tests ground sectors only
 * while falling.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletAxe : Bullet {

    [SerializeField]
    private bool IsOnlyGroundCollision;
    public NaviSector CollisionSector;
    /// <summary>
    /// Sectors tested against each step's path while falling; the first crossing explodes the axe.
    /// </summary>
    public List<NaviSector> listCollisionNeighbor = new List<NaviSector>();
    void FixedUpdate()
    {
        Vector3 orignPos = GetWorldPos();
       
        // Starting at (3, 5), y goes 4, 3, 2, 1, 0, then negative, so the axe starts falling on
        // the sixth step.
        Direction.y--;
        if (Direction != Vector2.zero)
        {
            Vector2 v = Direction;
            Vector3 newPos = v * Speed * Scene.InGameScene.SpeedMultiplier;
            this.transform.Translate(newPos);
            this.RotObject(v);
            
            //Collision Check
            if (!IsOnlyGroundCollision)
            {
                this.CollisionCheck();
            }
            if (listCollisionNeighbor.Count > 0)
            {
                if (Direction.y < 0)
                {
                    for (int i = 0; i < listCollisionNeighbor.Count; i++)
                    {
                        Vector2 cur = this.GetWorldPos();
                        Vector2 crossPos = new Vector2();
                        if (listCollisionNeighbor[i].CollisionCheck(orignPos, cur, ref crossPos))
                        {
                            this.Collision();
                            return;
                        }
                    }

                }

            }

        }
        
        if (this.IsCollideNaviLine)
        {
            if (Direction.y < 0)
            {
                this.CollisionNaviLine(orignPos, this.GetWorldPos());
            }
            
        }
        this.imuneT -= 0.02f * Scene.InGameScene.SpeedMultiplier;
        this.lifeT -= 0.02f * Scene.InGameScene.SpeedMultiplier;
        // On expiry the axe explodes through Collision rather than only calling ReadyToDie.
        if (this.lifeT < 0f)
        {
            this.Collision();
        }
    }
}

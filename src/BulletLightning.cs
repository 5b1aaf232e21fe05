/*
 * A bolt whose Collision does no area damage and only fires callbackFunc. With ReDmg set, a
 * non-final ReadyToDie extends imuneT by ReDmgTime instead of ending the bolt.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletLightning : Bullet {

    [SerializeField]
    private bool ReDmg = false;

    [SerializeField]
    private float ReDmgTime;

    public override void Collision()
    {
        this.ReadyToDie();
        if (this.callbackFunc != null)
        {
            List<Character> tmp = new List<Character>();
            this.callbackFunc(this, ref tmp);
        }
    }

    public override void ReadyToDie(bool real = false)
    {
        // Only ReadyToDie(true) from timeout or leaving the line ends a re-damaging bolt.
        if (ReDmg && !real)
        {
            this.imuneT += ReDmgTime;
        }
        else
        {
            base.ReadyToDie();
        }

    }


}

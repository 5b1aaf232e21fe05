/*
 * Drives a Spine skeleton from FixedUpdate instead of once per frame; the empty Update override
 * stops the base class from advancing it each frame.
 */
using UnityEngine;
using Spine.Unity;

public class CustumSpineSkeletonAnimation : SkeletonAnimation
{
    public CustumSpineSkeletonAnimation()
    {

    }

    public float accDelta
    {
        get; set;
    }

    public override void Initialize(bool overwrite)
    {
        accDelta = 0;
        base.Initialize(overwrite);
    }

    public override void Update()
    {
    }

    public void FixedUpdate()
    {
        accDelta += 0.04f;

        // Adds 0.04 per call and spends 0.066 per step. For example, 0.04 waits, while 0.08 steps
        // and leaves 0.014.
        if (accDelta < 0.066f)
            return;

        Update(0.066f);
        accDelta -= 0.066f;
        if (accDelta < 0)
            accDelta = 0;
    }
}

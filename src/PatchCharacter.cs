/*
 * Drives a Spine character that first bounces down onto a floor at local y 6.3 and then wanders
 * sideways in 2.5-unit steps, pausing at random. Each FixedUpdate runs wander, jump, move and
 * animation in that order over shared flags: isJump blocks wandering and moving, IsArrive and
 * moveOn hand a target from UpdateWander to UpdateMove, and UpdateAnimation picks a looping clip
 * from the same flags.
 */
using UnityEngine;
using Spine.Unity;
using Message.Module.Authentication;
using System;

public class PatchCharacter : MonoBehaviour
{
    [SerializeField]
    SkeletonAnimation characterSkelleton;

    [SerializeField]
    Vector2 pushVector = Vector2.zero;
    [SerializeField]
    bool isJump = true;
    /// <summary>
    /// Set only by SetFlip: -1 while the skeleton is flipped, 1 otherwise.
    /// </summary>
    public int curFaceDir = 1;

    protected bool moveOn = false;
    protected Vector2 nextDirection = new Vector2();

    /// <summary>
    /// Counted down by 0.2 per FixedUpdate while arrived, so 16 holds the character for 80 ticks
    /// and 6 for 30.
    /// </summary>
    float waitTime = 0.0f;
    float wanderTime = 0.0f;

    bool IsArrive = true;
    bool wanderLeft = true;

	void Start()
	{
	}

    private void FixedUpdate()
    {
        UpdateWander();
        UpdateJump();
        UpdateMove();
        UpdateAnimation();
    }

    void UpdateMove()
    {
        if (isJump == true)
            return;
        if (moveOn == false)
            return;

        Vector2 v = (Vector2)(transform.localPosition);
        Vector2 dist = (Vector2)(nextDirection - v);
        // Arrival uses a separate tolerance per axis, 0.15 in x and 0.25 in y.
        if (Math.Abs(dist.x) < 0.15f && Math.Abs(dist.y) < 0.25f)
        {
            IsArrive = true;
            moveOn = false;
            return;
        }
        IsArrive = false;
        float speed = 0.3f;

        Vector3 pos = v;
        dist.Normalize();
        // The normalized direction gives a fixed step of 0.3 units per FixedUpdate, whatever the
        // distance.
        transform.Translate(dist * speed);


        UpdateFace(dist);

    }

    public virtual void UpdateWander()
    {
        if (isJump == true)
            return;

        if (IsArrive == true)
        {
            if (waitTime > 0.0f)
            {
                waitTime -= 0.2f;
                return;
            }
            else
            {
                // A wait set here does not stop this tick, because the code below still picks a
                // new target, so the pause starts after the next arrival.
                if (Util.Random.IRange(0, 100) < 20)
                    waitTime = 16f;
            }
        }

        wanderTime += 0.2f;
        if (IsArrive == true)
        {
            int rand = Util.Random.IRange(0, 100);

            if (rand > 80)
                wanderLeft = !wanderLeft;

            Vector2 pos = (Vector2)transform.localPosition;
            Vector2 cellPos = new Vector2();
            if (wanderLeft == true)
            {
                pos.x += 2.5f;
            }
            else
            {
                pos.x -= 2.5f;
            }

            bool rightPlace = false;
            // Targets must lie strictly between x -8 and 6; from x 4 with wanderLeft true the
            // target 6.5 is rejected, so the direction reverses and a wait of 6 starts.
            if (pos.x < 6 && pos.x > -8)
            {
                rightPlace = true;
            }

            if (rightPlace == true)
            {
                nextDirection = pos;
                IsArrive = false;
                moveOn = true;
            }
            else
            {
                wanderLeft = !wanderLeft;
                waitTime = 6; //대기시간
            }
        }
    }
    public void UpdateFace(Vector3 gap)
    {
        Matrix4x4 m4 = CameraManager.GetMainCamera().transform.worldToLocalMatrix;
        Vector3 axis = new Vector3(m4.m00, m4.m01, m4.m02);
        axis.Normalize();
        // The dot with row 0 of the camera's world-to-local matrix is the gap's component along
        // the camera's local x; below zero the skeleton flips.
        float dotValue = Vector3.Dot(axis, gap);
        if (dotValue < 0.0f)
        {
            SetFlip(true);
        }
        else
        {
            SetFlip(false);
        }
    }

    public void SetFlip(bool isFlip)
    {
        if (isFlip == true)
        {
            curFaceDir = -1;
        }
        else
        {
            curFaceDir = 1;
        }
        characterSkelleton.skeleton.flipX = isFlip;
    }

    void UpdateAnimation()
    {
        characterSkelleton.timeScale = 0.8f;
        if (isJump == true)
        {
            characterSkelleton.loop = true;
            characterSkelleton.AnimationName = "Flying2";
        }
        else
        {
            if (IsArrive == true)
            {
                characterSkelleton.loop = true;
                characterSkelleton.AnimationName = "Stay";
            }
            else
            {
                characterSkelleton.loop = true;
                characterSkelleton.AnimationName = "Walking";
            }
        }
    }

    void UpdateJump()
    {
        isJump = false;
        // Bouncing ends only when the vertical push is zero and the character is within 0.5 of the
        // floor; otherwise each tick subtracts 1 from the push as gravity.
        if (pushVector.y == 0 && Mathf.Abs(6.3f -transform.localPosition.y) < 0.5f)
        {
            return;
        }
        isJump = true;
        pushVector.y-=1f;
        transform.Translate(pushVector * 0.04f);

        if (transform.localPosition.y < 6.3f)
        {
            Vector3 pos = transform.localPosition;
            pos.y = 6.3f;
            transform.localPosition = pos;
            // Landing reflects and halves the push: arriving with y -5 leaves 2.5, while -1 leaves
            // 0.5, which is below 0.7, so the push is zeroed.
            pushVector.y = -pushVector.y;
            pushVector *= 0.5f;
            if(Mathf.Abs( pushVector.y) < 0.7f)
                pushVector = Vector3.zero;
        }
    }
}

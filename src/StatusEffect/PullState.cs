/*
 * Pulls the owner toward anchor objects supplied by effect time events. Add and Remove maintain
 * the event list. The first Add disables being hit, hitting, AI and jumping, and emptying the list
 * restores them. While active, each update sums a unit direction toward each event's anchor
 * (ObjectValus[1]), weighted by FloatValus[0] and limited to the axes named in StringValus[1]. The
 * owner then moves by that sum times frame time without passing the weighted average anchor
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// 끌려오는 상태
    /// </summary>

    //vector로 끌려옴
    public class PullState : global::StatusEffect.StatusEffect
    {
		public PullState() : base() { }

        bool isActive = false;
        private List<Effect.BaseEffect.TimeEvent> effectedEventList = new List<Effect.BaseEffect.TimeEvent>();

        public void Add(Effect.BaseEffect.TimeEvent timeEvent)
        {
            effectedEventList.Add(timeEvent);

            // The count check always holds right after Add. isActive makes the flags get set only
            // once, however many events arrive.
            if (effectedEventList.Count > 0 && !isActive)
            {
                DiableBeHit = true;
                DiableDoHit = true;
                AIDisable = true;
                JumpDisable = true;

                isActive = true;
            }
        }

        public void Remove(Effect.BaseEffect.TimeEvent timeEvent)
        {
            effectedEventList.Remove(timeEvent);

            // Only the Remove that empties the list clears the flags, and only if they were set.
            if (effectedEventList.Count == 0 && isActive)
            {
                DiableBeHit = false;
                DiableDoHit = false;
                AIDisable = false;
                JumpDisable = false;

                isActive = false;
            }
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            if (!isActive)
                return;

            Vector3 totalDir = Vector3.zero;
            Vector3 totalPos = Vector3.zero;
            float totalWeight = 0f;

            bool xUsed = false, yUsed = false;

            for (int i = 0; i < effectedEventList.Count; i++)
            {
                Vector3 dir = Vector3.zero;


                var evt = effectedEventList[i];
                if (evt == null)
                    continue;

                dir = ((GameObject)evt.ObjectValus[1]).transform.position;

                // Axis letters in StringValus[1] match in either case. An axis that is not named
                // is zeroed in both the anchor position and the direction, so "x" pulls only
                // horizontally.
                if (!evt.StringValus[1].Contains("x") && !evt.StringValus[1].Contains("X"))
                {
                    dir.x = 0;
                }

                if (!evt.StringValus[1].Contains("y") && !evt.StringValus[1].Contains("Y"))
                {
                    dir.y = 0;
                }

                totalPos += dir * evt.FloatValus[0];
                totalWeight += evt.FloatValus[0];

                // The direction from owner to anchor is normalized, so a weight of 2 pulls at 2
                // units per second however far away the anchor is.
                dir = ((GameObject)evt.ObjectValus[1]).transform.position - (Vector3)Owner.GetWorldPos();

                if (!evt.StringValus[1].Contains("x") && !evt.StringValus[1].Contains("X"))
                {
                    dir.x = 0;
                }
                else
                    xUsed = true;

                if (!evt.StringValus[1].Contains("y") && !evt.StringValus[1].Contains("Y"))
                {
                    dir.y = 0;
                }
                else
                    yUsed = true;

                totalDir += dir.normalized * evt.FloatValus[0];
            }

            // Divides by the sum of weights to get the weighted average anchor position.
            totalPos /= totalWeight;
            Vector3 nextMovePosition = Owner.transform.position + totalDir * Time.deltaTime;

            if (xUsed)
            {
                    // If this frame's step would cross the averaged anchor on an axis, that axis
                    // stops exactly on it. With the owner at x 0, the anchor at 0.1 and the step
                    // reaching 0.2, x becomes 0.1.
                    if ((totalPos.x < Owner.transform.position.x
                        && totalPos.x > nextMovePosition.x) ||
                        (totalPos.x > Owner.transform.position.x
                        && totalPos.x < nextMovePosition.x) )
                    {
                        nextMovePosition.x = totalPos.x;
                    }
            }

            if (yUsed)
            {
                    if ((totalPos.y < Owner.transform.position.y
                        && totalPos.y > nextMovePosition.y) ||
                        (totalPos.y > Owner.transform.position.y
                        && totalPos.y < nextMovePosition.y) )
                    {
                        nextMovePosition.y = totalPos.y;
                    }
            }

            Owner.transform.position = nextMovePosition;
        }
    }
}

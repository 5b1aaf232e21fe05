/*
 * Moves an object from this region into another region at the same relative place, where each
 * region is a rectangle marked by a top-left and a bottom-right transform. Start records the
 * markers' world positions. MoveTo converts the object's x and y into rates within this region and
 * back into values within the target region, then reparents the object under the target region and
 * gives it that region's layer.
 */
using System;
using UnityEngine;

namespace Util {
    public class SyncSpace : MonoBehaviour {
        [SerializeField]
        Transform lefttop;
        [SerializeField]
        Transform rightbottom;

        [SerializeField]
        public Vector3 lefttopPos;
        [SerializeField]
        public Vector3 rightbottomPos;

        public Vector3 size;

        void Start() {
            lefttop.parent = null;
            rightbottom.parent = null;
            lefttopPos = lefttop.position;
            rightbottomPos = rightbottom.position;
            lefttop.parent = transform;
            rightbottom.parent = transform;
        }

        public void MoveTo(Transform objectTransform, SyncSpace targetSpace) {
            Vector3 lt = targetSpace.lefttopPos;
            Vector3 rb = targetSpace.rightbottomPos;

            objectTransform.parent = null;
            Vector3 pos = objectTransform.position;
            // The y rate runs from the bottom marker to the top marker and the x rate from left to
            // right. For example, an object halfway between this region's markers lands halfway
            // between the target's markers.
            float rate = Math.ValueToRate(rightbottomPos.y, lefttopPos.y, pos.y);
            pos.y = Math.RateToValue(rb.y, lt.y, rate);
            rate = Math.ValueToRate(lefttopPos.x, rightbottomPos.x, pos.x);
            pos.x = Math.RateToValue(lt.x, rb.x, rate);

            // z is left as it was.
            objectTransform.position = pos;

            objectTransform.transform.parent = targetSpace.transform;
            objectTransform.gameObject.layer = targetSpace.gameObject.layer;
        }
    }
}

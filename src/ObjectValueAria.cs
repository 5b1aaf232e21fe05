/*
 * Tests whether points lie in an area centred on this object: a circle of radius HalfOfSize.x, or
 * a rectangle with half-extents HalfOfSize. It can also run a callback for every active character
 * inside that area.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectValueAria : MonoBehaviour
{
    public enum AriaType
    {
        Rdius,
        Rectangle,
    }
    public AriaType Type;
    public delegate void ChracterDelegate(Character target);
    public Vector2 HalfOfSize;

    public bool IsTargetInArea(Vector3 targetPos, float targetRadius = 0)
    {
        Vector3 myPos = transform.position;
        // The target is moved onto this object's z, so only x and y count in the test.
        targetPos.z = myPos.z;
        switch (Type)
        {
            case AriaType.Rdius:
                float targetDist = (targetPos - myPos).sqrMagnitude;
                // The circle is grown by the target's radius; HalfOfSize.x 2 with targetRadius 1
                // accepts squared distances up to 9.
                return targetDist <= (HalfOfSize.x + targetRadius) * (HalfOfSize.x + targetRadius);
            case AriaType.Rectangle:
                // Each rectangle side is pushed out by targetRadius, so the test passes when the
                // target's box overlaps the area.
                if (targetPos.x + targetRadius < myPos.x - HalfOfSize.x) return false;
                if (targetPos.y + targetRadius < myPos.y - HalfOfSize.y) return false;
                if (targetPos.x - targetRadius > myPos.x + HalfOfSize.x) return false;
                if (targetPos.y - targetRadius > myPos.y + HalfOfSize.y) return false;
                return true;
        }
        return false;
    }

    public void AriaCharactersProcess(List<Character> serchTargets, ChracterDelegate addtiveChracterFielter = null)
    {
        // Without a callback nothing is scanned.
        if (addtiveChracterFielter == null) return;
        // A null list falls back to every character known to CharacterManager.
        List<Character> targets = serchTargets ?? CharacterManager.Instance.CharacterList;
        for (int i = 0; i < targets.Count; ++i)
        {
            Character target = targets[i];
            if (target == null) continue;
            if (!target.gameObject.activeSelf) continue;
            // Tests a point 0.8 above each character's position with a radius of 1.
            if (!IsTargetInArea(target.transform.position + new Vector3(0, 0.8f, 0), 1)) continue;
            addtiveChracterFielter(target);
        }
    }
}

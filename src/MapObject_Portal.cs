/*
 * Teleports characters that cross this portal's line segment to another portal with the same
 * map-object number. Each FixedUpdate tests every character's next step (current position plus
 * push vector times 0.04) against the segment. On a hit, the crossing fraction along the segment
 * is passed to Portal. Portal picks a random partner, turns the character's push vector by the
 * angle between the two portals, and places the character at the same fraction on the partner's
 * segment through OutInteractionPos. OnEnterCharacter is empty, so sector entry alone does
 * nothing.
 */
using static Enums.Pirate;
using System.Collections.Generic;
using Effect;
using UnityEngine;

public class MapObject_Portal : MapObject
{
    /// <summary>
    /// 초 회전 값
    /// </summary>
    [SerializeField]
    float Rotation;

    private BaseEffect effect;

    [SerializeField]
    public float portalSize = 2.5f;

    public override void Init()
    {
        base.Init();

        disposeType = Enums.MapObj.DisposeType.Sky;

        if (spineCharcter != null)
        {
            spineCharcter.AnimationComplete(this.CompleteDelegate);
        }

        effect = BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);
        effect.transform.parent = this.gameObject.transform;
        // The spine skeleton is hidden with zero alpha, while the Effect1 prefab created above
        // stays as the visible part.
        spineCharcter.SetAlpha(0f);
    }


    public override void Destroy()
    {
        base.Destroy();
        if (effect != null)
        {
            effect.Finish();
        }

    }

    void CompleteDelegate(Spine.TrackEntry te)
    {
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
    }

    protected override void OnEnterCharacter(Character c)
    {
    }

    /// <summary>
    /// Candidates are the other map objects with the same map-object number that carry a
    /// MapObject_Portal component. With no candidate the method returns before moving the
    /// character, but the camera shake has already run.
    /// </summary>
    void Portal(Character c,float t)
    {
        CameraManager.Instance.CameraShake(1.0f, 0.5f);

        List<MapObject_Portal> car = new List<MapObject_Portal>();

        for (int i=0;i< MapObjectManager.Instance.mapObjList.Count; i++)
        {
            MapObject obj = MapObjectManager.Instance.mapObjList[i];
            if (obj == null)
                continue;
            if (obj == this)
                continue;
            if (obj.GetMapObjNumber() != GetMapObjNumber())
                continue;
            MapObject_Portal portal = obj.GetComponent<MapObject_Portal>();
            if (portal == null)
                continue;

            car.Add(portal);
        }
        if (car.Count <= 0)
            return;

        int number = Util.Random.IRange(0, car.Count);
        float curAngle = this.transform.localRotation.eulerAngles.z;
        // The rotation applied is the partner's angle plus 180 minus this portal's angle. With
        // this portal at 0° and the partner at 90°, the push is turned 270°, so (1,0) becomes
        // (0,-1).
        float inAngle = car[number].transform.localRotation.eulerAngles.z + 180.0f;

        Vector2 vPush = c.GetPushVector();
        vPush = Quaternion.Euler(0, 0, inAngle - curAngle) * vPush;

        c.SetPushVector(vPush);

        Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect3Prefab, c.GetWorldPos());

        Vector2 vNext = car[number].OutInteractionPos(t);
        // Placing the character one step (push × 0.04) past the partner's segment uses the same
        // step length that FixedUpdate tests with.
        c.SetWorldPos(vNext+vPush*0.04f);


        Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, c.GetWorldPos());

    }

    /// <summary>
    /// Returns the point at fraction t on the way from center+v to center−v, where v points along
    /// the portal's z angle with length portalSize. Example: angle 0, portalSize 2.5, center (0,0)
    /// and t 0.25 give (1.25, 0).
    /// </summary>
    public Vector2 OutInteractionPos(float t)
    {
        float angle = (transform.localRotation.eulerAngles.z / 180) *Mathf.PI;

        Vector2 v = new Vector2(Mathf.Cos(angle)* portalSize, Mathf.Sin(angle)* portalSize);
        Vector2 a1 = GetWorldPos() + v;
        Vector2 a2 = GetWorldPos() - v;

        return new Vector2(a1.x + t * (a2.x - a1.x), a1.y + t * (a2.y - a1.y));
    }

    private void FixedUpdate()
    {
        bool IsStop = false;
        if (Scene.InGameScene.Instance != null)
            IsStop = Scene.InGameScene.Instance.StopCombat;

        if (IsStop)
            return;

        if (isMaptool)
        {
            return;
        }


        float angle = (transform.localRotation.eulerAngles.z / 180) * Mathf.PI;

        Vector2 v = new Vector2(Mathf.Cos(angle) * portalSize, Mathf.Sin(angle) * portalSize);
        Vector2 v2 = new Vector2(Mathf.Sin(angle) * portalSize, Mathf.Cos(angle) * portalSize);
        for (int i=0;i<CharacterManager.Instance.CharacterList.Count;i++)
        {
            Character c = CharacterManager.Instance.CharacterList[i];
            if (c == null)
                continue;
            if (activeTeam != Team.All && activeTeam != c.GetCurTeam())
                continue;

            Vector2 p1 = c.GetWorldPos();
            Vector2 p2 = c.GetWorldPos()+c.GetPushVector()*0.04f;

            Vector2 q1 = GetWorldPos()+v;
            Vector2 q2 = GetWorldPos()-v;

            Vector2 r = new Vector2();


            // dir is the reversed step (p1 − p2) with its components swapped. At angle 0, v2 is
            // (0, 2.5), so r1 reduces to −0.1 × push.x and only characters with push.x ≤ 0 reach
            // the intersection test.
            Vector2 dir = p1 - p2;
            float temp = dir.x;
            dir.x = dir.y;
            dir.y = temp;

            Vector2 qd = q1 - q2;

            float r1 = Vector2.Dot(dir, v2);

            if (r1 < 0.0f)
                continue;

            if (Util.Math.GetIntersectPoint(q1 , q2 , p1, p2, ref r))
            {


                float t = 0.0f;

                // t is the crossing point's fraction from q1 to q2. It is taken from x, or from y
                // when the segment is vertical. q1 and q2 are built the same way as a1 and a2 in
                // OutInteractionPos, so the same t lands on the matching spot of the partner.
                if (q2.x - q1.x!=0)
                {
                    t = (r.x - q1.x) / (q2.x - q1.x);
                }
                else
                {
                    t = (r.y - q1.y) / (q2.y - q1.y);
                }

                Portal(c, t);
           }

        }
    }
}

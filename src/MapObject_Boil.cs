/*
 * Runs a portal trap that swallows a character crossing a segment above it. When its active
 * animation completes, it spawns a new character from the card matching the swallowed character's
 * class. While the main animation is Stay, FixedUpdate tests each eligible character's short
 * motion segment against the portal segment. On a crossing, Boil saves the level, card id, team
 * and position, calls Dead on the character and plays the active animation. CompleteDelegate,
 * registered in Init, reads that saved state, spawns the new character with an upward launch and
 * returns to Stay.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Metadata;
using Effect;
using Util;
using Spine;
using NSEnums = Enums;

public class MapObject_Boil : MapObject
{
    Effect.BaseEffect effect;

    int saveLv;
    int saveId;
    NSEnums.Pirate.Team saveTeam;
    Vector3 savePos;

    /// <summary>
    /// Half length of the portal segment; the full segment is 2 × portalSize, which is 3.4 at the
    /// default.
    /// </summary>
    [UnityEngine.SerializeField] public float portalSize = 1.7f;
        
    public MapObject_Boil()
    {
    }
        
    public override void Init()
    {
        base.Init();

        radius = 1.1f;

        effect = BaseEffect.CreateEffectFromPrefab(
                        this.Metadata.Effect1Prefab, this.gameObject, this.gameObject);

        var pos = GetWorldPos();

        // Parented to the object so it follows it; Destroy calls Finish on it.
        effect.transform.parent = this.transform;

        // Preloads the card resources for every id Boil can pick, ahead of CompleteDelegate
        // spawning one of them.
        var resourceStack = new List<int>();
        resourceStack.Add(5040004);
        resourceStack.Add(5040005);
        resourceStack.Add(5040006);
        resourceStack.Add(5040007);
        resourceStack.Add(5040008);
        resourceStack.Add(5040009);

        foreach (var it in resourceStack)
        {
            var card = TableDataManager.GetMetadata<Metadata.Card>(it);
            ResourceManagerNew.Instance.Load(card, true);
        }

        if(spineCharcter != null)
        {           
            spineCharcter.AnimationComplete(CompleteDelegate);
        }        
    }

    public override void Destroy()
    {
        base.Destroy();

        if (effect != null)
        {
            effect.Finish();
        }
    }

    void FixedUpdate()
    {
        bool stopCombat = false;
		if(Scene.InGameScene.Instance != null)
		{
			stopCombat = Scene.InGameScene.Instance.StopCombat;
		}
		
		if(stopCombat == true)
			return;
		
		if (isMaptool == true)
            return;

        // While another animation, such as the active one, is playing, no character is tested.
        if (spineCharcter.MainSkeleton.AnimationName != null && spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_1_Trap_Stay) != 0)
        {
            return;
        }
                
        // rotate is the z rotation in radians, and A gives the segment direction. With rotation 0
        // and portalSize 1.7, the segment runs from x+1.7 to x-1.7 at a height of 2 above the
        // object.
        var rotate = transform.localRotation.eulerAngles.z / 180.0f * Mathf.PI;
        var A = new Vector2(Mathf.Cos(rotate) * portalSize, Mathf.Sin(rotate) * portalSize);
                
        var A2 = new Vector2(Mathf.Sin(rotate) * portalSize, Mathf.Cos(rotate) * portalSize);

        for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
        {
            var c = CharacterManager.Instance.CharacterList[i];

            if (c == null) continue;
            if (c.gameObject.activeSelf == false) continue;
            if (c.EngageDisable > 0) continue;
            if (activeTeam != NSEnums.Pirate.Team.All && activeTeam != c.GetCurTeam()) continue;
            if (c.IsLive == false) continue;

            // Characters whose push has a positive y are skipped, so only those with y at 0 or
            // below can enter.
            if (c.GetPushVector().y > 0.0f)
                continue;

            // The tested motion runs from the character's position to that position plus its push
            // scaled by 0.04.
            Vector2 e = c.GetWorldPos();
            Vector2 f = c.GetWorldPos() + (c.GetPushVector() * 0.04f);

            Vector2 vPos = GetWorldPos();
            vPos.y += 2.0f;
                        
            var vSecStart = vPos + A;
            var vSecEnd = vPos - A;
                        
            Vector2 vIntersectPoint = new Vector2();

            Vector2 eToF = e - f;
            var fTemp = eToF.x;
            eToF.x = eToF.y;
            eToF.y = fTemp;

            Vector2 iToJ = vSecStart - vSecEnd;

            if (true == Util.Math.GetIntersectPoint(vSecStart, vSecEnd, e, f, ref vIntersectPoint))
            {                
                // p is the fraction along the segment from vSecStart (0) to vSecEnd (1), measured
                // on x unless the segment is vertical. In the example above, a hit at x+0.85 gives
                // (0.85-1.7)/(-3.4) = 0.25.
                var p = (vSecEnd.x - vSecStart.x) != 0.0f ? (vIntersectPoint.x - vSecStart.x) / (vSecEnd.x - vSecStart.x)
                                                            : (vIntersectPoint.y - vSecStart.y) / (vSecEnd.y - vSecStart.y);

                Boil(c, p, vIntersectPoint);
            }
        }
    }

    public void Boil(Character c, float t, Vector2 interaction)
    {
        int saveID = 0;
                
        // Maps the six weapon classes to the six preloaded card ids; any other class leaves saveID
        // at 0.
        switch (c.metadata.Class)
        {
            case Enums.CardMeta.ClassType.Sword:
                saveID = 5040004;
                break;
            case Enums.CardMeta.ClassType.Lance:
                saveID = 5040005;
                break;
            case Enums.CardMeta.ClassType.Hammer:
                saveID = 5040006;
                break;
            case Enums.CardMeta.ClassType.Pistol:
                saveID = 5040007;
                break;
            case Enums.CardMeta.ClassType.Rifle:
                saveID = 5040008;
                break;
            case Enums.CardMeta.ClassType.HeavyGun:
                saveID = 5040009;
                break;
        }

        // These fields hold one pending spawn, which CompleteDelegate reads.
        saveLv = c.Level;
        saveId = saveID;
        saveTeam = c.GetCurTeam();
        savePos = c.GetWorldPos();
        
        c.Dead();
        c.SetLiveTime(0.2f);

        Vector2 vPos = GetWorldPos();
        vPos.y += 2.0f;

        var eff = BaseEffect.CreateEffectFromPrefab(
						this.Metadata.Effect3Prefab, vPos);

        spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_2_Trap_Active, false);
    }

    void CompleteDelegate(Spine.TrackEntry te)
    {
        // Only completion of the active animation leads to a spawn; completion of Stay is ignored.
        if (spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) != 0)
        {
            return;
        }
                
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay);

        var ch = CharacterManager.Instance.AddCharacter(saveId, saveLv, 0, false);
        ch.SetCurTeam(saveTeam);

        if (ch.GetCurTeam() == NSEnums.Pirate.Team.Ally)
        {
            ch.SetCurAi(Enums.CardMeta.AI.Search);
        }

        ch.SetWorldPos(savePos);

        var vPush = Vector2.zero;
        vPush.y = 12.0f;

        // Launches the new character 12 upward and 3 to one side: rand above 50 gives -3 on x,
        // otherwise +3.
        int rand = Util.Random.IRange(0, 100);

        if (rand > 50)
        {
            vPush.x = -3.0f;
        }
        else
        {
            vPush.x = 3.0f;
        }

        ch.SetPushVector(vPush);

        var vPos = GetWorldPos();
        vPos.y += 2.0f;

        var eff = BaseEffect.CreateEffectFromPrefab(
						this.Metadata.Effect3Prefab, vPos);
    }
}

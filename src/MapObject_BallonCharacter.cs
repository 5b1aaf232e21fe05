/*
 * Runs a floating trap that holds a captive character beneath it and bobs in place until a
 * character of activeTeam comes within its radius. SetMapObjNumber spawns the captive from a card
 * id and locks it in prision state. Each fixed step, PrisionerUpdate pins the captive under the
 * object and moves the object on a cosine around its first saved position. On contact,
 * OnEnterCharacter plays the trigger effect, camera shake and active animation, and Destroy then
 * releases the captive.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Metadata;
using Effect;
using NSEnums = Enums;

public class MapObject_BallonCharacter : MapObject
{
    /// <summary>
    /// Captive spawned by SetMapObjNumber. It stays null in the map tool or when the number is 0,
    /// and then PrisionerUpdate and the release in Destroy do nothing.
    /// </summary>
    Character PrisionCharacter = null;
               
    /// <summary>
    /// Anchor for the bob, taken on the first PrisionerUpdate call while it is still zero.
    /// </summary>
    Vector3 savePos = Vector3.zero;
    float aniTime;
    /// <summary>
    /// Vertical offset of the captive from the object: -1 places it one unit below.
    /// </summary>
    float StoneY = -1.0f;
    Vector3 vPrevPos = Vector3.zero;

    public MapObject_BallonCharacter()
    {
    }
        
    public override void Init()
    {
        base.Init();
        
        disposeType = Enums.MapObj.DisposeType.Sky;       
		radius = 2.5f;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay);
        spineCharcter.MainSkeleton.transform.localPosition = new Vector3(spineCharcter.MainSkeleton.transform.localPosition.x, spineCharcter.MainSkeleton.transform.localPosition.y, 2.0f);

        // Values[0] of 0, 1 or 2 selects All, Ally or Enemy as the team that triggers the trap,
        // and any other value leaves activeTeam unchanged. Values[1] maps the same way onto
        // damegeTeam.
        if (Metadata.Values[0] == 0)
        {
            activeTeam = NSEnums.Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = NSEnums.Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = NSEnums.Pirate.Team.Enemy;
        }

        if (Metadata.Values[1] == 0)
        {
            damegeTeam = NSEnums.Pirate.Team.All;
        }
        else if (Metadata.Values[1] == 1)
        {
            damegeTeam = NSEnums.Pirate.Team.Ally;
        }
        else if (Metadata.Values[1] == 2)
        {
            damegeTeam = NSEnums.Pirate.Team.Enemy;
        }

        CalcLv(1);       
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);
    }

    public override void SetMapObjNumber(int m)
    {
        base.SetMapObjNumber(m);

        if (isMaptool == false && GetMapObjNumber() != 0)
        {
            var id = GetMapObjNumber();
            var card = TableDataManager.GetMetadata<Metadata.Card>(id);
            ResourceManagerNew.Instance.Load(card, true);

            // The captive takes damegeTeam, which Init fills from Values[1], so it follows that
            // setting only once Init has run.
            var ch = CharacterManager.Instance.AddCharacter(id, GetLv(), 0, false);
            ch.OnPrisionState();
            ch.SetCurTeam(damegeTeam);

            PrisionCharacter = ch;
        } 
    }

    void PrisionerUpdate()
    {
        if (isMaptool == true)
            return;

        if (PrisionCharacter == null)
            return;

        if (savePos == Vector3.zero)
        {
            savePos = GetWorldPos();
        }  

        var vPos = this.transform.position;
        vPos.y += StoneY;
        PrisionCharacter.SetWorldPos(vPos);

        // aniTime grows 0.04 per fixed step and enters the cosine scaled by 0.2. The object
        // therefore swings 0.5 above and below savePos over about 785 steps (2π / 0.008).
        aniTime += 0.04f;
        vPos = savePos;
        vPos.y += Mathf.Cos(aniTime * 0.2f) * 0.5f;
        this.transform.position = vPos;
    }

    protected override void OnEnterCharacter(Character c)
    {
        var eff = BaseEffect.CreateEffectFromPrefab(
						this.Metadata.Effect2Prefab, this.gameObject, this.gameObject );

        Vector3 pos = GetWorldPos();
        pos.y += 0.3f;
        pos.z -= 5.0f;

        eff.transform.position = pos;

        CameraManager.Instance.CameraShake(1.0f, 0.5f);
        
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, false);
    }

    public override void Destroy()
    {
        base.Destroy();

        if(PrisionCharacter != null)
        {
            // Returns the captive to play with the Stay animation and clears the reference, so a
            // repeated Destroy leaves it alone.
            PrisionCharacter.ForcedAnimation("Stay", false, 1.0f);
            PrisionCharacter.ReleasePrisionState();
            PrisionCharacter = null;
        }        
    }

    protected override void UpdateSector()
    {
        // Re-probes only after the object has moved, passing a downward vel of -100 to
        // GetSmartSector. With no sector beneath, the ground height becomes -8.
        if (transform.position == vPrevPos) return;
        vPrevPos = transform.position;

        var vel = Vector2.zero;
        vel.y -= 100.0f;

        NaviSector nextSector = GetSmartSector(vel, ref curGroundPos);

        if (curSector != nextSector)
        {
            if (curSector != null)
                curSector.Remove(this);

            curSector = nextSector;

            if (curSector != null)
            {
                curSector.Add(this);
                curSector.parentStage.AddObjectInNaviStage(this);
                transform.parent = curSector.parentStage.transform;
            }

            if (curSector == null)
            {
                curGroundPos.y = -8.0f;
            }
        }
    }

    new void FixedUpdate()
    {
		bool stopCombat = false;
		if(Scene.InGameScene.Instance != null)
		{
			stopCombat = Scene.InGameScene.Instance.StopCombat;
		}
		
		if(stopCombat == true)
			return;

		if (isMaptool == true)
        {
            if (guage != null)
            {
                guage.gameObject.SetActive(true);
            }

            return;
        }

        PrisionerUpdate();

        for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
        {
            var c = CharacterManager.Instance.CharacterList[i];

            if (c == null) continue;
            if (c.gameObject.activeSelf == false) continue;
            if (c.EngageDisable > 0) continue;

            // The trigger test compares the plain distance between world positions with radius
            // 2.5. For example, a character 2 units away fires OnEnterCharacter and Destroy.
            if (activeTeam != NSEnums.Pirate.Team.All && activeTeam != c.GetCurTeam()) continue;

            var vPos = GetWorldPos();
            vPos.y += 0.5f;

            var vec = GetWorldPos() - c.GetWorldPos();
            if (vec.magnitude < radius)
            {
                OnEnterCharacter(c);
                Destroy();                
            }
        }
    }    
}

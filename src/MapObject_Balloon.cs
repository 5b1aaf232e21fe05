/*
 * Runs a sky trap with two states. In Sky it waits until a character of activeTeam comes within
 * radius 2.5, and OnEnterCharacter then plays the trigger effect and switches to Fall. In Fall,
 * each fixed step moves it down and refreshes its sector through UpdateSector. Once it is within
 * 1.2 of curGroundPos, Boom damages and launches each live character of damegeTeam inside
 * BoomLength, and Destroy follows. Init reads the team filters, and CalcLv reads the damage and
 * blast reach from Metadata.
 */
using System.Collections.Generic;
using UnityEngine;
using Client;
using Metadata;
using Effect;
using NSEnums = Enums;

public class MapObject_Balloon : MapObject
{
    public enum State { Sky, Fall }

    /// <summary>
    /// Starts as Sky and becomes Fall when a character touches it; the shown code never sets it
    /// back to Sky after Init.
    /// </summary>
    [SerializeField] private State curState;
    [SerializeField] private float BoomDamege = 50.0f;
    [SerializeField] private float BoomLength = 2.5f;
    private Vector3 vPrevPos = Vector3.zero;

    public MapObject_Balloon()
    {
    }

    public override void Init()
    {
        base.Init();

        disposeType = Enums.MapObj.DisposeType.Sky;        
        radius = 2.5f;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay);
        curState = State.Sky;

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

        // Level scaling is the base value plus the per-level increase times (lv-1). With
        // Values[2]=50, ValuesUp[2]=5 and lv 3, BoomDamege is 60. Values[3] is in hundredths, so
        // 250 gives a BoomLength of 2.5.
        BoomDamege = Metadata.Values[2] + Metadata.ValuesUp[2] * (lv-1);
        BoomLength = ((Metadata.Values[3] + Metadata.ValuesUp[3] * (lv-1)) * 0.01f);
    }

    protected override void OnEnterCharacter(Character c)
    {
        var eff = BaseEffect.CreateEffectFromPrefab(
						this.Metadata.Effect2Prefab, this.gameObject, this.gameObject);

        Vector3 pos = GetWorldPos();
        pos.y += 0.3f;
        pos.z -= 5.0f;

        eff.transform.position = pos;

        CameraManager.Instance.CameraShake(1.0f, 0.5f);
        
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, false);

        curState = State.Fall;
    }

    void Boom()
    {
        for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
        {
            var c = CharacterManager.Instance.CharacterList[i];

            if (c == null) continue;
            if (c.gameObject.activeSelf == false) continue;
            // A damegeTeam of All hits every side; otherwise only characters on that team are hit.
            if (damegeTeam != NSEnums.Pirate.Team.All && damegeTeam != c.GetCurTeam()) continue;
            if (c.EngageDisable > 0) continue;

            // The blast centre sits 0.3 below the object, and a character is hit when strictly
            // closer than BoomLength to it.
            var vPos = GetWorldPos();
            vPos.y -= 0.3f;

            var vec = c.GetWorldPos() - vPos;
            if (BoomLength > vec.magnitude)
            {
                // Adds 10 upward to the character's current push and passes it to the HP event as
                // the final push, with IsPushCalcByCharacter off.
                var vPush = c.GetPushVector();
                vPush.y += 10.0f;

                Character.HPEvent eve = c.DecHP(this, BoomDamege);
                eve.FinPushVector = vPush;
                eve.IsPushCalcByCharacter = false;
                eve.IsPushCanceld = false;
                eve.Process();
            }
        }

        var effObj = BaseEffect.CreateEffectFromPrefab(this.Metadata.Effect1Prefab, this.gameObject, this.gameObject);
        // Without the blast effect the method stops here and skips the camera shake, though the
        // damage has already been dealt.
        if (effObj == null)
        {            
            return;    
        }

        Vector3 vPos2 = GetWorldPos();
        vPos2.y -= 0.3f;
        // Shifted 5 on z, like the trigger effect in OnEnterCharacter.
        vPos2.z -= 5.0f;

        effObj.transform.position = vPos2;

        CameraManager.Instance.CameraShake(1.0f, 0.5f);
    }

    protected override void UpdateSector()
    {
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

        if (curState == State.Fall)
        {
            // Each step moves the object 0.4 down in local space (0.2 times 2) and compares the
            // result with the ground found under it.
            UpdateSector();
            var vDirect = new Vector3(0.0f, -0.2f, 0);
            transform.Translate(vDirect * 2.0f);

            // fHeight is the ground height minus the object height, so it passes -1.2 once the
            // object is less than 1.2 above the ground. For example, ground at 0 and the object at
            // 1.0 give -1.0, and the balloon explodes.
            float fHeight = curGroundPos.y - GetWorldPos().y;
            if (fHeight > -1.2f)
            {
                // Over no sector the ground is -8, and reaching it destroys the balloon without a
                // Boom.
                if (curSector == null)
                {
                    Destroy();
                    return;
                }

                Boom();
                Destroy();
            }
        }
        else if (curState == State.Sky)
        {
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                var c = CharacterManager.Instance.CharacterList[i];

                if (c == null) continue;
                if (c.gameObject.activeSelf == false) continue;
                if (activeTeam != NSEnums.Pirate.Team.All && activeTeam != c.GetCurTeam()) continue;
                if (c.EngageDisable > 0) continue;

                var vPos = GetWorldPos();
                vPos.y += 0.5f;

                var VecA = GetWorldPos();
                var VecB = VecA - c.GetWorldPos();
                if (VecB.magnitude < radius)
                {
                    OnEnterCharacter(c);
                }
            }
        }
    }
}

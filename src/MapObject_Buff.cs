/*
 * Runs a trap that periodically puts a status effect on nearby characters of the chosen team and,
 * when given durability, wears down as characters touch it. FixedUpdate updates the sector and
 * adds 0.2 to time per tick, calling AttachBuff each time time passes Period. For a breakable trap
 * it also hands every character in the neighbouring sectors to MapObjectEnterCheck. AttachBuff
 * plays the active animation, and its completion callback returns the trap to the looping stay
 * animation.
 */
using Metadata;
using UnityEngine;
using Enums;

public class MapObject_Buff : MapObject
{
    [SerializeField]
    private float Period = 2.0f;    // 주기
    /// <summary>
    /// Time since the last buff, grown by 0.2 per fixed tick and reset to 0 when it passes Period.
    /// </summary>
    private float time;   // 지속 시간

    private int StatusID;

    // 이펙트 모매니지먼트
    private Effect.BaseEffect effect = null;

    public override void Init()
    {
        base.Init();

        Period = 2.0f;    // 주기
        time = 0;   // 지속 시간
        effect = null;

        if (spineCharcter != null)
            spineCharcter.AnimationComplete(CompleteDelegate);

        if (Metadata.Values[0] == 0)
        {
            activeTeam = Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = Pirate.Team.Enemy;
        }

        if (Metadata.Effect2Prefab != null)
        {
            effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, gameObject, gameObject);

            var pos = GetWorldPos();
            effect.transform.parent = transform;
        }

        CalcLv(1);

        // Loaded after CalcLv because StatusID is only set there.
        var status = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
        if (status != null)
        {
            ResourceManagerNew.Instance.Load(status);
        }
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        StatusID = (int)(Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1));
        // Period and radius are in tenths: Values[2] = 20 gives a 2.0 period, about ten ticks of
        // 0.2 between buffs.
        Period = (Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1)) * 0.1f;
        radius = (Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1)) * 0.1f;

        // 내구도 오브젝트로 전환....
        if (Metadata.Values[4] >= 1.0f)
        {
            // Values[4] of 1 or more makes the trap breakable with that many hits plus ValuesUp[4]
            // per level; below 1 LiveCnt is left as it was.
            breakableObj = true;
            MaxLiveCnt = LiveCnt = (int)(Metadata.Values[4] + Metadata.ValuesUp[4] * (lv - 1));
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

    /// <summary>
    /// After the non-looping active animation from AttachBuff completes, returns the trap to the
    /// looping stay animation; completions of any other animation are ignored.
    /// </summary>
    private void CompleteDelegate(Spine.TrackEntry te)
    {
        if (spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) != 0)
            return;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
    }

    private void FixedUpdate()
    {
        bool stopCombat = false;
        if (Scene.InGameScene.Instance != null)
        {
            stopCombat = Scene.InGameScene.Instance.StopCombat;
        }

        if (stopCombat)
        {
            return;
        }

        if (isMaptool)
        {
            if (guage != null)
            {
                guage.gameObject.SetActive(true);
            }

            return;
        }

        UpdateSector();

        // 주기성
        time += 0.2f;
        if (time > Period)
        {
            time = 0;
            AttachBuff();
        }

        // 트랩에 적 진입
        if (breakableObj)
        {
            for (int a = 0; a < neighborSector.Count; a++)
            {
                NaviSector naviSec = neighborSector[a] as NaviSector;

                for (int aa = 0; aa < naviSec.listCharcter.Count; aa++)
                {
                    Character target = naviSec.listCharcter[aa] as Character;

                    MapObjectEnterCheck(target);
                }
            }
        }
    }

    /// <summary>
    /// Each touch shows a hit effect halfway between trap and character and costs one durability,
    /// setting isOnce at zero. Without a hit effect the touch costs nothing, since the method
    /// returns before LiveCnt is reduced.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, gameObject, gameObject);

        if (effect == null)
        {
            return;
        }

        Vector2 targetPos = GetWorldPos();
        Vector2 diff = targetPos - c.GetWorldPos();

        Vector3 pos = targetPos - diff * 0.5f;
        pos.y += 0.5f;
        pos.z -= 5f;
        effect.transform.position = pos;


        LiveCnt--;
        UpdateGuage();

        if (LiveCnt <= 0)
        {
            isOnce = true;
            return;
        }
    }

    /// <summary>
    /// Without an Effect1 effect no status is applied this period. Characters come from
    /// neighbouring sectors only, are filtered by radius and activeTeam, and each gets a fresh
    /// AddStatusEffect call per period.
    /// </summary>
    void AttachBuff()
    {
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, false);

        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject,
            gameObject);

        if (effect == null)
        {
            return;
        }

        // 주변 캐릭터 순회
        for (int a = 0; a < neighborSector.Count; a++)
        {
            NaviSector naviSec = neighborSector[a];
            for (int cn = 0; cn < naviSec.listCharcter.Count; cn++)
            {
                Character character = naviSec.listCharcter[cn] as Character;

                if ((character.GetWorldPos() - GetWorldPos()).magnitude > radius)
                {
                    continue;
                }

                if (activeTeam != Pirate.Team.All && activeTeam != character.GetCurTeam())
                {
                    continue;
                }

                if (StatusID != 0)
                {
                    character.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID));
                }
            }
        }
    }
}

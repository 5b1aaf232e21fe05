/*
 * Runs a falling-stone trap as a four-state machine. The stone hangs at defaultY and waits out
 * Period. In DownCheck it looks for a matching character near the ground point below it, then
 * drops by downSpeed each update until it meets that ground, deals area damage scaled by fall
 * depth, rests for downWaitTime and rises back by upSpeed. StoneY is the vertical offset that
 * every state and DeadUpdate reads and writes; it places the StoneSpine skeleton and stretches the
 * "Rope" bone. Timers advance by a fixed 0.1 per update rather than by elapsed time.
 */
using UnityEngine;
using Util;

public class MapObject_Stone : MapObject
{
    /// <summary>
    /// Resting height of the stone relative to the object; StoneY never rises above it, and the
    /// rope scale is zero here.
    /// </summary>
    float defaultY = -1.2f;

    enum StoneState
    {
        DownCheck,
        DownState,
        DownWaitState,
        UpState,
        
    };

    /// <summary>
    /// Starts in the rising state so that the first update clamps StoneY at defaultY and begins the
    /// Period countdown.
    /// </summary>
    StoneState curState = StoneState.UpState;
    [SerializeField]
    float downWaitTime = 3;
    [SerializeField]
    float downSpeed = 0.35f;
    [SerializeField]
    float upSpeed = 0.03f;

    [SerializeField]
    float ScaleRate = 0.31f;

    [SerializeField]
    private float Dmg;
    [SerializeField]
    private float BoomLength;
    [SerializeField]
    private float Period;

    /// <summary>
    /// Counts toward Period while the stone hangs and toward downWaitTime while it rests; it is
    /// reset to 0 at each of those transitions.
    /// </summary>
    private float time = 0;
    [SerializeField]
    private float StoneY;
    /// <summary>
    /// Counts updates spent at the top; each time it passes 0.8 the stone is nudged sideways for
    /// one update.
    /// </summary>
    private float UpMaxTime = 0;

    SpineObject StoneSpine = new SpineObject();

    public override void Init()
    {
        base.Init();

        time = 0;

        disposeType = Enums.MapObj.DisposeType.Top;

        breakableObj = true;

        // Metadata.Values[0] picks the team that triggers the trap and Values[1] the team that
        // takes damage: 0 is All, 1 Ally, 2 Enemy; any other value leaves the field as the base
        // class set it.
        if (Metadata.Values[0] == 0)
        {
            activeTeam = Enums.Pirate.Team.All;
        }
        else if (Metadata.Values[0] == 1)
        {
            activeTeam = Enums.Pirate.Team.Ally;
        }
        else if (Metadata.Values[0] == 2)
        {
            activeTeam = Enums.Pirate.Team.Enemy;
        }

        if (Metadata.Values[1] == 0)
        {
            damegeTeam = Enums.Pirate.Team.All;
        }
        else if (Metadata.Values[1] == 1)
        {
            damegeTeam = Enums.Pirate.Team.Ally;
        }
        else if (Metadata.Values[1] == 2)
        {
            damegeTeam = Enums.Pirate.Team.Enemy;
        }

        // The stone skeleton is loaded once and cached on Metadata, so later stones with the same
        // Metadata reuse it.
        if (Metadata.SkeletonData2 == null)
            Metadata.SkeletonData2 = ResourceManagerNew.Instance.Load("spine.unity3d", Metadata.Spine2) as Spine.Unity.SkeletonDataAsset;

        var skeleton = StoneSpine.SetMainSkelleton(Metadata.SkeletonData2, this.transform, 1.0f);

        if (spineCharcter != null)
        {
            StoneSpine.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
        }

        StoneY = defaultY;


        Vector3 pos = spineCharcter.MainSkeleton.transform.localPosition;
        pos.y = StoneY;
        StoneSpine.MainSkeleton.transform.localPosition = pos;

        this.radius = 1;

        CalcLv(1);

        // A random start offset within the first half of Period keeps several stones placed
        // together from dropping in step.
        time = Util.Random.IRange(0, this.Period * 0.5f);
    }

    /// <summary>
    /// Each stat is base value plus per-level growth times (lv - 1); for example Values[4] = 300
    /// and ValuesUp[4] = 50 at level 3 give BoomLength (300 + 100) * 0.01 = 4. Period and
    /// downWaitTime use the same units as the 0.1 steps added to time in UpdateSector.
    /// </summary>
    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        Dmg = Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1);
        BoomLength = (Metadata.Values[4] + Metadata.ValuesUp[4] * (lv - 1)) * 0.01f;
        Period = Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1);
        downWaitTime = Metadata.Values[5] + Metadata.ValuesUp[5] * (lv - 1);
    }


    void FixedUpdate()
    {
        Refresh();
    }

    protected override void UpdateSector()
    {
        base.UpdateSector();


        // The stone takes the main skeleton's x every update, which also undoes the sideways nudge
        // made in UpState.
        Vector3 pos = spineCharcter.MainSkeleton.transform.localPosition;
        pos.y = StoneY;
        pos.z = -0.2f;
        StoneSpine.MainSkeleton.transform.localPosition = pos;

        if (curState == StoneState.DownCheck)
        {
            Vector2 crushPoint;

            crushPoint = new Vector2();
            Vector2 cenPos = Vector2.zero;
            // Probes from 100 units below the object, using StoneY, to find the sector the stone
            // would land on and the point where it would hit.
            cenPos.y -= 100;
            var sector = GetSmartSector(cenPos, ref crushPoint, StoneY);

            if (sector != null)
            {
                // The drop starts only if some character of the damaged team stands within 2 units
                // of that landing point.
                float length = 2.0f;

                for (int index = 0; index < sector.listCharcter.Count; index++)
                {
                    var target = (Character)sector.listCharcter[index];
                    if (target == null)
                        continue;

                    if (damegeTeam != Enums.Pirate.Team.All && damegeTeam != target.GetCurTeam())
                        continue;

                    Vector2 targetPos = target.GetWorldPos();

                    Vector2 distacneVec = targetPos - crushPoint;

                    if (distacneVec.magnitude < length)
                    {
                        curState = StoneState.DownState;
                    }
                }
            }
        }
        else if (curState == StoneState.DownState)
        {
            var tmpPos = new Vector2();
            Vector2 cenPos = Vector2.zero;
            cenPos.y -= 100;
            var sector = GetSmartSector(cenPos, ref tmpPos, StoneY);
            bool isColli = false;

            // With no sector below, the state is set back to UpState, but this update still moves
            // the stone down and may still register a hit.
            if (sector == null)
            {
                curState = StoneState.UpState;
            }

            
            StoneY -= downSpeed;

            if (curSector == null)
            {
                if (tmpPos.y > StoneY + this.transform.position.y)
                {
                    isColli = true;
                }
            }
            else
            {
                // Once the stone has passed the ground point, StoneY is clamped so the stone rests
                // exactly on it instead of sinking through.
                if(tmpPos.y > StoneY + this.transform.position.y)
                {
                    StoneY = tmpPos.y - this.transform.position.y;
                    isColli = true;
                }
            }

            if (isColli)
            {
                curState = StoneState.DownWaitState;

                var effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, this.gameObject, this.gameObject);

                Vector3 offset = StoneSpine.MainSkeleton.transform.position;
                offset.y += 0.3f;
                offset.z -= 5.0f;

                if (effect != null)
                    effect.transform.position = offset;

                // Deeper falls hit harder: StoneY = -5.2 gives 1 + 0.52 = 1.52 times Dmg, while
                // the resting height -1.2 gives 1.12.
                float distanceInv = 1 + (-StoneY) * 0.1f;

                for (int index = 0; index < CharacterManager.Instance.CharacterList.Count; index++)
                {
                    var character = CharacterManager.Instance.CharacterList[index];
                    if (character == null)
                        continue;
                    
                    if (character.gameObject.activeSelf == false)
                        continue;

                    if (damegeTeam != Enums.Pirate.Team.All && damegeTeam != character.GetCurTeam())
                        continue;

                    if (character.EngageDisable > 0)
                        continue;

                    // The blast centre sits 0.6 above the stone skeleton in total (0.3 for the
                    // effect plus 0.3 here). Every active character of the damaged team inside
                    // BoomLength of it is hit, not only those in the landing sector.
                    Vector2 radiusOffset = offset;
                    radiusOffset.y += 0.3f;

                    Vector3 check = character.GetWorldPos() - radiusOffset;

                    if (BoomLength > check.magnitude)
                    {
                        // The character's own push gets 10 added upward, and the event is told to
                        // use this vector as it stands rather than recompute it.
                        Vector2 vector = character.GetPushVector();
                        vector.y += 10;

                        Character.HPEvent ev = character.DecHP(this, (Dmg * distanceInv));
                        ev.FinPushVector = vector;
                        ev.IsPushCalcByCharacter = false;
                        ev.IsPushCanceld = false;

                        ev.Process();


                    }

                }
            }
        }
        else if (curState == StoneState.DownWaitState)
        {
            // With downWaitTime = 3 the stone rests for about 30 updates, since time must exceed 3
            // in steps of 0.1.
            time += 0.1f;
            if (time > downWaitTime)
            {
                time = 0;
                curState = StoneState.UpState;
            }
        }
        else if (curState == StoneState.UpState)
        {
            StoneY += upSpeed;

            time += 0.1f;
            // Only once the rising stone reaches defaultY is it clamped, the idle animation set
            // and the Period check made; below that height "0_Trap_Right" loops.
            if (StoneY > defaultY)
            {
                StoneY = defaultY;
                spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_1_Trap_Stay, false);

                UpMaxTime += 0.1f;
                if (UpMaxTime > 0.8f)
                {
                    UpMaxTime = 0;

                    pos = spineCharcter.MainSkeleton.transform.localPosition;
                    pos.x = UnityEngine.Random.Range(-0.1f, 0.1f);
                    pos.y = StoneY;
                    pos.z = -0.2f;
                    StoneSpine.MainSkeleton.transform.localPosition = pos;
                }
                // time keeps counting during the climb after DownWaitState reset it, so the climb
                // itself uses up part of Period.
                if (time > Period)
                {
                    time = 0;
                    curState = StoneState.DownCheck;
                    spineCharcter.SetMainSkeletonAnimation("0_Trap_Left", false);
                }
            }
            else
            {
                spineCharcter.SetMainSkeletonAnimation("0_Trap_Right", true);
            }
        }

        // Rope length follows the drop: at StoneY = -4.2 the y scale is -(-4.2 + 1.2) * 0.31 =
        // 0.93, and at rest it is 0.
        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, -(StoneY - defaultY) * ScaleRate));
    }

    /// <summary>
    /// A character touching the trap destroys it: Effect2Prefab plays and Dead() hands control to
    /// DeadUpdate.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        var effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, this.gameObject, this.gameObject);
        Dead();

    }


    /// <summary>
    /// After death the stone keeps sinking at a tenth of downSpeed per call with the rope
    /// following, while StoneSpine alpha is set to liveTime / 8.
    /// </summary>
    public override void DeadUpdate()
    {
        Vector3 pos = spineCharcter.MainSkeleton.transform.localPosition;
        pos.y = StoneY;
        pos.z = -0.2f;
        StoneSpine.MainSkeleton.transform.localPosition = pos;

        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, -(StoneY - defaultY) * ScaleRate));

        StoneY -= downSpeed * 0.1f;

        StoneSpine.SetAlpha(this.liveTime / 8);
    }
}

/*
 * Runs a bomb that moves by its own push vector, lands and bounces on navigation sectors, and
 * explodes to damage characters and set off nearby bombs. Each FixedUpdate first runs a time
 * bomb's countdown. Then, unless combat is stopped or the map tool is active, UpdateSector
 * re-homes the bomb in the sector below it and UpdateJump applies motion and gravity. After that
 * either a dead bomb's fade-out or UpdateInteraction runs. Init reads the metadata to pick a
 * trigger mode and teams, then calls CalcLv for the level-scaled radius, damage, animation speed
 * and status effect. The blast itself runs in BOOOOM, reached from the animation-complete callback
 * or from a collide bomb landing.
 */
using Enums;
using UnityEngine;

public class MapObject_Bomb : MapObject
{
    [SerializeField]
    private float BoomLength = 2.5f;

    [SerializeField]
    private float BoomDamege = 50.0f;

    [SerializeField] 
    private float AnimationSpeed = 1.0f;

    /// <summary>
    /// Current motion of the bomb; UpdateJump moves it by pushVector * 0.04 per fixed tick and
    /// takes 1 off y each tick as gravity.
    /// </summary>
    private Vector2 pushVector;
    /// <summary>
    /// Ground tolerance: the bomb counts as resting while it is less than 0.1 above curGroundPos.y.
    /// </summary>
    private const float fConst_GroundL = -0.1f;
    private const float Gravity = 25f;

    /// <summary>
    /// Trigger modes chosen by Metadata.Values[0] in Init (3 and 4); both modes skip
    /// UpdateInteraction, so characters walking into such a bomb do not kick it.
    /// </summary>
    private bool isTimeBomb = false;
    private bool isCollideBomb = false;
    /// <summary>
    /// Remaining countdown of a time bomb, reduced by 0.04 per fixed tick; OnEnterCharacter refuses
    /// to trigger while it is above zero.
    /// </summary>
    private float timer = 0f;

    private Vector3 vPrevPos = Vector3.zero; //같지가 않으면 업데이트

    private bool boombActive = false;

    /// <summary>
    /// Status effect id applied to each character caught by the blast, 0 meaning none; StatusDmg is
    /// copied into the damage field of Burn, Electric and Poison effects.
    /// </summary>
    private int StatusId;
    private float StatusDmg = 0f;

    public void SetPushVector(Vector2 push)
    {
        pushVector = push;
    }

    /// <summary>
    /// Clears motion, trigger mode and countdown after the base teardown; vPrevPos returns to zero,
    /// so the next UpdateSector at any non-origin position runs the lookup again.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        pushVector = Vector2.zero;
        isTimeBomb = false;
        isCollideBomb = false;
        timer = 0f;
        vPrevPos = Vector3.zero;
    }

    protected override void UpdateSector()
    {
        //포지션 변화가 없다면 업데이트 할 필요 없음.
        if (transform.position == vPrevPos)
        {
            return;
        }

        vPrevPos = transform.position;

        // The offset points 100 units straight down, so GetSmartSector is asked for the sector
        // beneath the bomb and may write its ground point into curGroundPos.
        Vector2 localVector = Vector2.zero;

        localVector.y -= 100;

        // Parent before any re-homing, compared at the end to detect a move onto a different
        // stage.
        Transform prevParentTransform = transform.parent;

        NaviSector cur = GetSmartSector(localVector, ref curGroundPos);

        // On a sector change the bomb leaves the old sector's list, joins the new one, registers
        // with the new sector's stage and is reparented under that stage's transform.
        if (curSector != cur)
        {
            if (curSector != null)
                curSector.Remove(this);

            curSector = cur;

            if (curSector != null)
            {
                curSector.Add(this);

                curSector.parentStage.AddObjectInNaviStage(this);
                transform.parent = curSector.parentStage.transform;
            }

            // With no sector below, the ground height drops to -8, so a falling bomb only counts
            // as landed once it is below about y = -7.9.
            if (curSector == null)
                curGroundPos.y = -8f;
        }

        // A bomb with no sector below dies, and so does one whose parent changed during re-homing,
        // meaning it crossed onto another stage; when there was no parent before, the first
        // placement is accepted.
        if (cur == null)
        {
            Dead();
        }
        else
        {
            if (prevParentTransform == null)
                return;

            if (prevParentTransform != transform.parent)
            {
                // 다른 객체
                Dead();
            }
        }
    }

    /// <summary>
    /// Advances the bomb one fixed tick. It moves by a fraction of pushVector and snaps onto a side
    /// sector if the step reaches one. It then applies gravity, and on landing either explodes a
    /// collide bomb or bounces with damping. It does nothing for a bomb resting on the ground with
    /// no vertical push.
    /// </summary>
    private void UpdateJump()
    {
        // Values above -0.1 mean the bomb is less than 0.1 above ground or below it; a value under
        // -0.1 means it is in the air and must fall.
        float curHeight = curGroundPos.y - GetWorldPos().y;

        //무언가에 의해 Jump값이 설정 되거나 현재 지형보다 높아지면 점프시작
        if (pushVector.y == 0 && curHeight > fConst_GroundL)
        {
            return;
        }

        Vector2 PushVector_x = pushVector * 0.04f;

        Vector2 resultPos = Vector2.zero;

        // Looks up the sector one step ahead; when that sector is a side sector, resultPos becomes
        // the new ground point.
        NaviSector nextSector = GetSmartSector(PushVector_x, ref resultPos);

        bool hasAnotherSector = false;

        //나와 높낮이가 같은 SECTOR가 있나!
        if (nextSector != null && nextSector.GetMoveType() == Enums.Navi.MoveType.SIDE)
        {
            hasAnotherSector = true;
        }

        //이웃으로 가지 않았다면 현재 위치는 벽이다. 
        if (curSector != null && curSector.IsCabin() && !NaviSector.IsNeighborSector(curSector, nextSector))
        {
            pushVector.x = 0;
        }

        // Free movement translates by the step; otherwise the bomb is placed exactly on the next
        // sector's ground point, which also replaces curGroundPos.
        if (!hasAnotherSector)
        {
            transform.Translate(pushVector * 0.04f);
        }
        else
        {
            curGroundPos = resultPos;

            transform.position = curGroundPos;
        }

        // Gravity takes one unit per tick off the vertical push, so an upward push of 7.5 turns
        // downward after eight ticks.
        pushVector.y -= 1f;

        curHeight = curGroundPos.y - GetWorldPos().y;

        if (curHeight > fConst_GroundL && pushVector.y < 0) // 현재 위치와 땅의 간극이 fConst_GrounL 미만이고 push값이 아래로 진행으로 하고 있다면! 
        {
            if (!IsLive)
            {
                // 사망 후 낙하 : 처리하지 않음
            }
            else
            {
                if (curSector == null)
                {
                    Dead();
                    pushVector = Vector3.zero;
                    return;
                }

                // A collide bomb explodes on its first landing instead of bouncing.
                if (isCollideBomb)
                {
                    BOOOOM();
                    return;
                }

                // Snaps to the ground at the current x, then reflects and damps the push: landing
                // with (2, -4) becomes (2, 4) and then (1.2, 2.4). Once the reflected y is under
                // 0.25 in size, for example a landing speed of -0.4 giving 0.24, all motion stops.
                curGroundPos.x = transform.position.x;
                transform.position = curGroundPos;

                pushVector.y = -pushVector.y;

                pushVector *= 0.6f; //튕기면서 감소하는것.

                if (Mathf.Abs(pushVector.y) < Mathf.Abs(-0.25f))
                {
                    // 중력은 불필요해짐.
                    pushVector = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Marks the bomb dead and starts a fade. FixedUpdate takes 0.4 off liveTime per tick and draws
    /// the spine at liveTime * 0.125 alpha. It calls Destroy once liveTime drops below zero, five
    /// or six ticks later.
    /// </summary>
    public override void Dead()
    {
        IsLive = false;

        liveTime = 2f;
    }

    /// <summary>
    /// Lets characters in the bomb's sector kick it: the first eligible character within radius
    /// triggers the bomb, pushes it away and is itself pushed straight up with (0, 2); the break
    /// limits this to one character per tick.
    /// </summary>
    private void UpdateInteraction()
    {
        if (curSector == null)
            return;

        if (isTimeBomb || isCollideBomb) // TimeBomb 이나 CollideBomb은 Interaction대상이 아님.
            return;

        for (int a = 0; a < curSector.listCharcter.Count; a++)
        {
            Character target = curSector.listCharcter[a] as Character;

            if (target == null)
                continue;

            if (target.EngageDisable > 0)
                continue;

            if (target.GetCurSector() == null)
                continue;

            if (target.GetCurSector().parentStage != curSector.parentStage)
                continue;

            // activeTeam All admits every team; otherwise only that team can kick the bomb.
            if (activeTeam != Pirate.Team.All && activeTeam != target.GetCurTeam())
            {
                continue;
            }

            if (target.SuperFlying)
                continue;

            Vector2 diff = GetWorldPos() - target.GetWorldPos();

            if (diff.magnitude < radius)
            {
                OnEnterCharacter(target);

                PushCalc(target);

                var FinalPushVector = Vector2.up;
                FinalPushVector *= 2f;

                target.SetPushVector(FinalPushVector);

                break;
            }
        }
    }

    void FixedUpdate()
    {
        // The countdown runs before the StopCombat and map tool checks, so it keeps ticking while
        // combat is stopped.
        if (isTimeBomb)
        {
            if (timer > 0f)
            {
                timer -= 0.04f;
                if (timer <= 0f)
                {
                    // OnBomb triggers the bomb now that timer is no longer positive.
                    // CompleteDelegate explodes at once only if the active trap animation is
                    // already playing; otherwise the registered animation-complete callback
                    // explodes it when that animation completes.
                    OnBomb();
                    CompleteDelegate(null);
                }
            }
        }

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

        // Sector first, so UpdateJump works from a current ground point; a dead bomb still moves
        // and falls during its fade.
        UpdateSector();
        UpdateJump();

        if (!IsLive)
        {
            liveTime -= 0.4f;

            if (liveTime < 0.0f)
            {
                Destroy();
                return;
            }

            spineCharcter.SetAlpha(liveTime * 0.125f);
            return;
        }

        UpdateInteraction();
    }

    /// <summary>
    /// Knocks the bomb away from character c and shows a hit effect halfway between them. The unit
    /// direction from bomb to character is negated, with x tripled and y fixed at 7.5 upward. A
    /// character directly to the right, diff (1, 0), gives a push of (-3, 7.5). The bomb is also
    /// nudged 0.2 units away at once.
    /// </summary>
    private void PushCalc(Character c)
    {
        // 서로 간의 벡터
        Vector2 targetPos = c.GetWorldPos();
        Vector2 diff = targetPos - GetWorldPos();

        //FX_Hit01 추가하기.
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, gameObject, gameObject);

        if (effect != null)
        {
            Vector3 pos = GetWorldPos() + diff * 0.5f;

            pos.y += 0.5f;
            pos.z -= 5f;
            effect.transform.position = pos;
        }

        diff.Normalize();

        transform.Translate(-diff * 0.2f);
        diff.y = -7.5f;

        //x축 벡터에 배율을 곱한다.
        diff.x *= 3f;

        SetPushVector(-diff);
    }

    /// <summary>
    /// c is null when called from OnBomb or from a neighbouring bomb's blast, so the base handler
    /// receives null in those cases.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        // 시간 폭탄이 카운팅 중일때는  터질수가 없다!
        if (isTimeBomb && timer > 0f)
            return;

        base.OnEnterCharacter(c);
        boombActive = true;
    }

    public void OnBomb()
    {
        OnEnterCharacter(null);
    }

    /// <summary>
    /// Registered in Init as the spine animation-complete callback and also called directly with
    /// null when the time bomb's countdown ends; it explodes only while the main skeleton is on the
    /// active trap animation.
    /// </summary>
    private void CompleteDelegate(Spine.TrackEntry te)
    {
        if (spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) == 0)
        {
            BOOOOM();
        }
    }

    /// <summary>
    /// Damages every active character on the bomb's stage within BoomLength of a point 0.3 above
    /// the bomb. It then sets off and flings other bombs in the same range, places the blast effect
    /// and kills this bomb. Nothing is damaged when the bomb has no sector, since every character
    /// is then skipped.
    /// </summary>
    private void BOOOOM()
    {
        for (int a = 0; a < CharacterManager.Instance.CharacterList.Count; a++)
        {
            Character target = CharacterManager.Instance.CharacterList[a];

            if (target == null)
                continue;

            if (target.gameObject.activeSelf == false)
                continue;

            if (curSector == null)
                continue;

            if (target.EngageDisable > 0)
                continue;

            if (target.GetCurSector() == null)
                continue;

            if (target.GetCurSector().parentStage != curSector.parentStage)
                continue;

            if (damegeTeam != Pirate.Team.All && damegeTeam != target.GetCurTeam())
            {
                continue;
            }

            Vector2 targetPos = GetWorldPos();
            targetPos.y += 0.3f; // 폭탄이 살짝 땅 아래에 있기 때문에 보정해줌.

            Vector2 diff = target.GetWorldPos() - targetPos;

            if (BoomLength > diff.magnitude)
            {
                // The blast push is the target's existing push plus 10 upward, stored on the HP
                // event with IsPushCalcByCharacter off before Process runs.
                Vector2 prevPush = target.GetPushVector();
                prevPush.y += 10f;

                Character.HPEvent hpEvent = target.DecHP(this, BoomDamege);
                hpEvent.FinPushVector = prevPush;
                hpEvent.IsPushCalcByCharacter = false;
                hpEvent.IsPushCanceld = false;
                hpEvent.Process();

                if (StatusId != 0) //상태 이상...
                {
                    // The returned status may be null; the damage is copied only for Burn,
                    // Electric and Poison effects, and other status types keep their own values.
                    StatusEffect.StatusEffect newStatus = target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId));

                    if (newStatus != null)
                    {
                        if (newStatus is StatusEffect.Burn)
                        {
                            StatusEffect.Burn burn = newStatus as StatusEffect.Burn;
                            if (burn != null)
                                burn.damage = StatusDmg;
                        }
                        else if (newStatus is StatusEffect.Electric)
                        {
                            StatusEffect.Electric electric = newStatus as StatusEffect.Electric;
                            if (electric != null)
                                electric.damage = StatusDmg;
                        }
                        else if (newStatus is StatusEffect.Poison)
                        {
                            StatusEffect.Poison poison = newStatus as StatusEffect.Poison;
                            if (poison != null)
                                poison.damage = StatusDmg;
                        }
                    }
                }
            }
        }

        for (int a = 0; a < MapObjectManager.Instance.mapObjList.Count; a++)
        {
            MapObject mapobj = MapObjectManager.Instance.mapObjList[a];

            if (mapobj == null)
                continue;

            // Exact type match, so subclasses of MapObject_Bomb are not chained.
            if (mapobj.GetType() != typeof(MapObject_Bomb))
                continue;

            var obj = mapobj.GetComponent<MapObject_Bomb>();

            if (obj == null)
                continue;

            //내가 터지면 연쇄적으로 주변폭탄도 터져야함
            Vector2 targetPos = GetWorldPos();
            targetPos.y += 0.3f; // 폭탄이 살짝 땅 아래에 있기 때문에 보정해줌.

            Vector2 diff = mapobj.GetWorldPos() - targetPos;

            if (BoomLength > diff.magnitude)
            {
                // Chained bombs are triggered with a null character and thrown away from this one:
                // a bomb far to the right gets about (3, -5) after the unit direction is scaled by
                // 3 and y is lowered by 5.
                obj.OnEnterCharacter(null);

                diff.Normalize();
                diff *= 3f;
                diff.y += -5f;

                obj.SetPushVector(diff);
            }
        }

        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(this.Metadata.Effect1Prefab, gameObject, gameObject);
        
        // Without an effect prefab the bomb dies without placing an effect.
        if (effect == null)
        {
            Dead();
            return;
        }

        Vector3 po = GetWorldPos();
        po.y += 0.3f; // 폭탄이 살짝 땅 아래에 있기 때문에 보정해줌.
        po.z -= 5f;
        effect.transform.position = po;

        Dead();
    }

    /// <summary>
    /// Resets trigger state, registers the animation-complete callback and decodes the metadata.
    /// Values[0] picks the team allowed to kick the bomb (0 all, 1 ally, 2 enemy), the time bomb
    /// mode (3) or the collide bomb mode (4). Values[1] picks the team damaged by the blast.
    /// CalcLv(1) then applies the level 1 stats.
    /// </summary>
    public override void Init()
    {
        base.Init();

        isTimeBomb = false;
        isCollideBomb = false;
        timer = 0f;
        boombActive = false;

        if (spineCharcter != null)
            spineCharcter.AnimationComplete(CompleteDelegate);

        // 활성 팀 결정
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
        else if (Metadata.Values[0] == 3)                            //TimeBomb일 경우
        {
            isTimeBomb = true;
            // The countdown is a random value between Values[6] and Values[7] in hundredths; 300
            // and 500 give 3 to 5, which at 0.04 per tick lasts 75 to 125 ticks.
            timer = Util.Random.IRange(Metadata.Values[6] * 0.01f, Metadata.Values[7] * 0.01f);
        }
        else if (Metadata.Values[0] == 4)                            //CollideBomb일 경우
        {
            isCollideBomb = true;
        }

        // 폭탄 공격 팀
        if (Metadata.Values[1] == 0)
        {
            damegeTeam = Pirate.Team.All;
        }
        else if (Metadata.Values[1] == 1)
        {
            damegeTeam = Pirate.Team.Ally;
        }
        else if (Metadata.Values[1] == 2)
        {
            damegeTeam = Pirate.Team.Enemy;
        }

        CalcLv(1);
    }

    /// <summary>
    /// Each stat is Values[i] + ValuesUp[i] * (lv - 1), most scaled by 0.01: with Values[5] = 250
    /// and ValuesUp[5] = 50, level 3 gives a blast radius of (250 + 100) * 0.01 = 3.5. Damage is
    /// unscaled, the status id is truncated to int, and that status's resources are loaded when the
    /// table has it.
    /// </summary>
    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        // 폭탄 애니메이션 속도
        AnimationSpeed = (Metadata.Values[2] + (Metadata.ValuesUp[2] * (lv - 1))) * 0.01f;

        // 폭탄 폭팔 데미지
        BoomDamege = Metadata.Values[3] + (Metadata.ValuesUp[3] * (lv - 1));

        // 폭탄 폭팔 반경
        BoomLength = (Metadata.Values[5] + (Metadata.ValuesUp[5] * (lv - 1)))*0.01f;

        spineCharcter.SetSpeed(AnimationSpeed);


        // 상태 이상 설정하기
        StatusId = (int)(Metadata.Values[8] + (Metadata.ValuesUp[8] * (lv - 1)));
        StatusDmg = (Metadata.Values[9] + (Metadata.ValuesUp[9] * (lv - 1)))*0.01f;

        if (StatusId != 0)
        {
            var data = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusId);
            if (data!=null)
            {
                ResourceManagerNew.Instance.Load(data);
            }
            
        }
    }

    /// <summary>
    /// Replaces the level-based damage until the next CalcLv.
    /// </summary>
    public void SetBoomDamege(float dmg)
    {
        BoomDamege = dmg;
    }

    /// <summary>
    /// Also pushes the speed to the spine renderer; the next CalcLv replaces it from metadata.
    /// </summary>
    public void SetSpeed(float speed)
    {
        AnimationSpeed = speed;
        spineCharcter.SetSpeed(AnimationSpeed);
    }
}

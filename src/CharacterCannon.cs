/*
 * Runs the launcher that holds selected characters, draws the aiming parabola and fires them.
 * Input arrives through the Msg methods, which store their arguments, record the action with
 * ReplayManager and raise a flag. FixedUpdate then handles each flag on the next fixed step:
 * loading a character by UID, firing queued characters one per period, casting a spell, switching
 * the slot view or clearing the selection. LoadCharacter keeps SelectedCharacter within
 * maxSelectedSize with curCarater as the loaded one, and Fire launches curCarater from the
 * parabola origin using power and angle encoded in hundredths. Update and CalcParabola refresh the
 * aim visuals each frame from Power, the body rotation and targetPos_Point.
 */
using UnityEngine;
using Effect;
using static Enums.Ingame;
using System;
using System.Collections.Generic;
using Scene;
using UI;
using Metadata;

public class CharacterCannon : MonoBehaviour
{
    [SerializeField]
    public DotParabola dotParabola;
    public DotParabola tutorialDotParabola;

    [SerializeField]
    GameObject aimHead;
    [SerializeField]
    GameObject aimTail;
    [SerializeField]
    GameObject CannonEffect;
    [SerializeField]
    GameObject LimmitEffect;
    [SerializeField]
    public Transform body;
    [SerializeField]
    UnityEngine.Vector3 aimSize = UnityEngine.Vector3.zero;

    // 카드로 등록된 최대 파워
    public float MaxPower;
    // 정확도
    public float Accuracy;
    // 현재 선택된 캐릭터
    [SerializeField]
    Character curCarater;

    // 장전에 의해 증가되는 파워,, 이게 최종 파워. 슛 했을때 이 파워 * curCarater.UID 해서 전송
    public float Power;
    /// <summary>
    /// Set by CalcParabola as Power squared times Accuracy times 0.001; Power 20 and Accuracy 50
    /// give 20.
    /// </summary>
    public float realDistansValue;
    private bool tutorialCannonOn = false;
    private bool completeTutorial = false;
    private Vector2 targetPos_Point = new Vector2 { };

    //여사포 기능입니다.
    private bool isCannonEffect = false;
    /// <summary>
    /// When above zero, MsgLoadCharacter accepts only characters whose metadata Id equals this
    /// value.
    /// </summary>
    public int BlockCannonChange = 0;

    // 이번 장전에 의해 증가되는 파워
    private float additionalPower;

    public bool TutorialClassTalk = false;

    //사포 한대당 발사 주기
    float firePeriod = 0.1f;
    /// <summary>
    /// Grows by 0.04 per fixed step in FixedUpdate and is compared against firePeriod.
    /// </summary>
    float firePeriodTime;

    //주력함 변경이 활성화 되었음     
    private bool SlotSwap = false;
    UISpeechBubble speechBubble;
    [SerializeField]
    int maxSelectedSize = 1;

    [SerializeField]
    List<Character> SelectedCharacter = new List<Character>();

    public int GetSelectedCharacterSize() { return SelectedCharacter.Count; }
    public bool IsContainCharacter(Character c) { return SelectedCharacter.Contains(c); }


    public bool IsLoaded { get { return curCarater != null; } }

    public Character GetCurCharacter()
    {
        return curCarater;
    }

    public GameObject GetLimmitEffect()
    {
        return LimmitEffect;
    }

    public bool GetTutorialCannonOn() 
    {
        return tutorialCannonOn;
    }

    public void SetTargetPos(Vector2 target)
    {
        targetPos_Point = target;
    }

    public Vector3 GetTargetPos()
    {
        return targetPos_Point;
    }

    public void SetActiveCannonEffect(bool b)
    {
        // The aim head and tail show whenever the cannon effect is off. With nothing loaded,
        // everything is hidden and tip text 103 is shown instead of 104.
        bool headTail = !b;
        if (curCarater == null)
        {
            b = false;
            headTail = false;

            InGameDeckPanel panel;
            if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
            {
                panel.SetTipText(TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.System, 103)));
            }
        }
        else
        {
            InGameDeckPanel panel;
            if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
            {
                panel.SetTipText(TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.System, 104)));
            }
        }


        // Update reads this flag every frame, so the effect stays visible only while firing is
        // also possible.
        isCannonEffect = b;

        CannonEffect.SetActive(b);
        aimHead.SetActive(headTail);
        aimTail.SetActive(headTail);
    }

    public Enums.CardMeta.ClassType GetLoadedClassType()
    {
        if (curCarater == null)
            return Enums.CardMeta.ClassType.Normal;
        return curCarater.metadata.Class;
    }

    public bool GetCompleteTutorial()
    {
        return completeTutorial;
    }

    public void Init(Data.Ship data)
    {
        // The ship's power is the base; power added by loading is put on top in GetPower.
        MaxPower = data.Power;
        Accuracy = data.Accuracy;
        additionalPower = 0;
    }

    public void ResetAddPower()
    {
        // 누적 파워량이 항상 0으로 초기화되므로, 시나리오에서 강제로 카라카라의 누적 파워를 세팅해줘야한다.
        additionalPower = 0f;
    }

    public bool IsPossiblePowerUp()
    {
        if (additionalPower >= Config.Cannon.MaxPower) return false;
        return true;
    }

    public bool AddPowerUp(float f)
    {
        // The limit is checked before adding, so the last accepted step can go past it: with
        // Config.Cannon.MaxPower 10, a value of 9 plus 5 becomes 14, and later calls return false.
        if (additionalPower >= Config.Cannon.MaxPower) return false;
        additionalPower += f;
        return true;
    }

    public float GetPower()
    {
        return (MaxPower + additionalPower);
    }

    public float GetAddPower()
    {
        return additionalPower;
    }

    public void Pressed()
    {
        InGameDeckPanel panel;
        if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
        {
            panel.OnCannonPressed();
        }
    }

    public void Dispressed()
    {
    }

    public void SetParabolaScale(float scale)
    {
        dotParabola.dotScale = scale;
    }

    public void SetParabolaColor(Color c)
    {
        dotParabola.color = c;
    }

    public void FireDisable()
    {
        // Translucent dark red marks a shot that cannot be fired; FireEnable restores white and
        // scale 1.
        Color c = new Color(0.7f, 0f, 0f, 0.6f);
        SetParabolaColor(c);
    }

    public void FireEnable()
    {
        Color c = Color.white;
        SetParabolaColor(c);
        SetParabolaScale(1f);
    }

    public void ParabolaDisable()
    {
        dotParabola.gameObject.SetActive(false);
    }
    public void ParabolaEnable()
    {
        dotParabola.gameObject.SetActive(true);
    }

    public delegate void FireEvent();
#pragma warning disable
    /// <summary>
    /// 사격 후 인게임 슬롯UI 업데이트
    /// </summary>
    public FireEvent fireCallBack;
#pragma warning restore

    public bool GetSlotSwap()
    {
        return SlotSwap;
    }
    /// <summary>
    /// 캐비넷 인디케이터 변경
    /// </summary>
    public void SwitchCannonSlot()
    {
        //주력함 변경
        SlotSwap = !SlotSwap;
        // Only the limit changes here; a longer selection is trimmed the next time LoadCharacter
        // runs its eviction loop.
        if (SlotSwap)
        {
            SetMaxSelectCnt(3);
        }
        else
        {
            SetMaxSelectCnt(1);
        }
    }

    public void SetMaxSelectCnt(int sz)
    {
        maxSelectedSize = sz;
    }

    public void Selected()
    {
        //이펙트 보여주기, 함대 선택보다 먼저 실행 될 수 있음

        InGameDeckPanel panel;
        if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
        {
            panel.OnCannonSelected();
        }

        if (InGameScene.Instance == null) 
        {
            return;
        }
        SetActiveCannonEffect(true);
    }
    public void Released()
    {
        InGameDeckPanel panel;
        if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
        {
            panel.OnCannonRelease();
        }
    }

    public void LoadCharacter(Character character)
    {        
        // Loading a character that is already selected unselects it. It is sent home, and
        // curCarater falls back to the oldest remaining selection, or null.
        if (SelectedCharacter.Contains(character))
        {
            bool isEqualCannon = false;            
            if (curCarater == character)
            {
                isEqualCannon = true;
            }

            SelectedCharacter.Remove(character);
            
            if (character != null)
            {
                character.SetCurAi(Enums.CardMeta.AI.ReturnHome);
            }

            if (SelectedCharacter.Count >0)
            {
                curCarater = SelectedCharacter[0];
            }
            else
            {
                curCarater = null;
            }

            ControllPanel panel;
            if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point
                && UIManager.Instance.TryGetPanel<ControllPanel>(out panel))
            {
                panel.OnColtrollEvent("refresh");
            }
            return;
        }

        // In tutorial talk mode, any previous bubble is destroyed. Three specific characters then
        // get a cloud bubble that follows them and is destroyed after 4 seconds.
        if (TutorialClassTalk && character != null)
        {
            if (speechBubble != null)
            {
                Destroy(speechBubble.gameObject);
            }

            if (character.metadata.Id == 5000019)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010003));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(character.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }

            if (character.metadata.Id == 5000021)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010001));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(character.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }

            if (character.metadata.Id == 5000020)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010005));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(character.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }
        }
        
        curCarater = character;
        // Evicts the oldest entries and sends them home until there is room for one more, so with
        // a limit of 1 the previous character is replaced. A null character still triggers
        // eviction but is never added.
        while (SelectedCharacter.Count >= maxSelectedSize)
        {
            Character TopClass = SelectedCharacter[0];
            SelectedCharacter.RemoveAt(0);
            if (TopClass != null)
            {
                TopClass.SetCurAi(Enums.CardMeta.AI.ReturnHome);
            }
        }

        if (curCarater != null)
        {
            SelectedCharacter.Add(curCarater);
            Vector3 pos = transform.position;
            // The loaded character is told to wait 1.1 units to the left of the cannon.
            pos.x -= 1.1f;
            curCarater.SetOnlyDesirePos(pos);

            Selected();
        }

        ControllPanel InfopageCtrlpanel;
        if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point 
            && UIManager.Instance.TryGetPanel<ControllPanel>(out InfopageCtrlpanel))
            {
                InfopageCtrlpanel.OnColtrollEvent("refresh");
            }
    }

    public void RemoveCharacter()
    {
        if (curCarater != null)
        {
            curCarater.SetCurAi(Enums.CardMeta.AI.ReturnHome);
            curCarater = null;
        }
    }

    public void Update()
    {
        // Nothing is updated outside a live game scene or while the scene is in the summon state.
        if (InGameScene.Instance == null)
        {
            return;
        }

        if (InGameScene.Instance.GetState() == InGameScene.GameState.InSummon)
        {
            return;
        }

        if (CannonEffect == null || aimHead == null || aimTail == null)
        {
            return;
        }

        CalcParabola();

        if (isCannonEffect && InGameScene.Instance.IsFirePossible())
        {
            CannonEffect.SetActive(true);
            aimHead.SetActive(false);
            aimTail.SetActive(false);
        }
        else
        {
            CannonEffect.SetActive(false);


            //캐논의 포물선 효과 안켜져있을때
            // 캐릭터가 있을때만 아이콘 활성화
            bool isLoaded = true;

            if (curCarater == null)
            {
                isLoaded = false;
            }

            aimHead.SetActive(isLoaded);
            aimTail.SetActive(isLoaded);
        }
    }

    void CalcParabola()
    {
        if (aimHead == null || aimTail == null || dotParabola == null)
        {
            return;
        }

        if (body == null)
        {
            return;
        }

        // The aim sprites are sized from the power already stored in the parabola, before this
        // call assigns the current Power. With stored power 10 and aimSize.x 2, the head becomes 8
        // wide and the tail 10.
        Vector3 size = aimHead.transform.localScale;
        size.x = dotParabola.Power * aimSize.x * 0.4f;
        size.y = dotParabola.Power * aimSize.y * 0.4f;
        aimHead.transform.localScale = size;

        size = aimTail.transform.localScale;
        size.x = dotParabola.Power * aimSize.x * 0.5f;
        aimTail.transform.localScale = size;

        dotParabola.Angle = body.rotation.eulerAngles.z;
        dotParabola.Power = Power;

        dotParabola.Angle = body.rotation.eulerAngles.z;
        dotParabola.Power = Power;

        realDistansValue = (Power * Power * Accuracy) * 0.001f;
        // Passes the point set through SetTargetPos to the parabola on every call.
        dotParabola.targetPos_P = targetPos_Point;
    }

    public void CalcTutorialParabola(float Power, float Angle)
    {
        tutorialCannonOn = true;
        tutorialDotParabola.Angle = Angle;
        tutorialDotParabola.Power = Power;
        tutorialDotParabola.gameObject.SetActive(true);
        // Cleared here and set to true by the next Fire, so GetCompleteTutorial reports whether a
        // shot has followed the latest tutorial parabola.
        completeTutorial = false;
    }

    public void DisableTutorialParabola()
    {
        tutorialDotParabola.gameObject.SetActive(false);
        tutorialCannonOn = false;
    }


    // 오차 범위 1.5 이내로 파라볼라가 열쇠에 머무를 때까지 능력치를 맞추면 튜토리얼 완료
    public bool CheckTutorialParabola()
    {
        // Without an active tutorial parabola, any aim passes. Otherwise power must lie strictly
        // within 4.5 and angle within 12 of the tutorial values: tutorial power 30 and angle 45
        // accept 25.5 to 34.5 and 33 to 57.
        if (tutorialCannonOn == false)
        {
            return true;
        }
        else
        {
            if (dotParabola.Power > tutorialDotParabola.Power - 4.5f && dotParabola.Power < tutorialDotParabola.Power + 4.5f
                && dotParabola.Angle > tutorialDotParabola.Angle - 12.0f && dotParabola.Angle < tutorialDotParabola.Angle + 12.0f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public void TutorialCannonPossibleCheck()
    {
        if (!tutorialCannonOn)
        {
            return;
        }

        if (CheckTutorialParabola())
        {
            tutorialDotParabola.color = Color.white;
        }
        else
        {
            tutorialDotParabola.color = Color.red;
        }

        tutorialDotParabola.ResetColor();
    }

    /// <summary>
    /// Power and angle arrive in hundredths, as MsgFireCharacter encodes them. A targetX of exactly
    /// 0 selects plain OnFire; any other value selects OnFireSuper, with the target also in
    /// hundredths.
    /// </summary>
    public void Fire(int power, int angle, int targetX = 0, int targetY = 0)
    {
        if (curCarater == null)
        {
            return;
        }

        // 튜토리얼 초반에는 레이저 대사가 함선 불러올 때 나오고
        // 튜토리얼 후반에는 대사가 사격 후에 나옴- 장전됐고 사격 불가일 때
        if (TutorialClassTalk && curCarater != null)
        {
            if (speechBubble != null)
            {
                Destroy(speechBubble.gameObject);
            }

            if (curCarater.metadata.Id == 5000019)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010004));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(curCarater.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }

            if (curCarater.metadata.Id == 5000021)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010002));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(curCarater.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }

            if (curCarater.metadata.Id == 5000020)
            {
                string spriteName = "ballon";
                float delayDestory = 4f;
                Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Text.Key(Enums.TextCategory.Dial, 1010006));
                speechBubble = UIManager.Instance.Create<UISpeechBubble>();
                var syncPos = speechBubble.gameObject.GetComponent<Util.SyncPosition>();
                syncPos.Init(curCarater.gameObject, false);
                speechBubble.Init(UISpeechBubble.BubbleType.Cloud, spriteName, text);
                Destroy(speechBubble.gameObject, delayDestory);
            }
        }

        GlobalSave.Instance.IncFireCharacter();

        // The callback runs once and is then cleared, so it must be assigned again for the next
        // shot.
        if (fireCallBack != null)
        {
            fireCallBack();
            fireCallBack = null;
        }
        completeTutorial = true;        

        UserDataManager.Instance.FireGunpowder();

        // The fire camera follows the shot only outside region PVP replays, without auto play, and
        // in Point cannon mode.
        if ((InGameScene.SceneOption.Mode != GameMode.RegionReplayPVP)
            && (!InGameScene.Instance.GetIsAutoPlay() && ClientOption.Instance.cannonMode == CannonMode.Point))
        {
            var cameraCharFire = new CameraEvent.CharFire();
            cameraCharFire.Init(curCarater, false);

            CameraManager.Instance.RegistCameraEvent(cameraCharFire);
        }

        // Only the first live shot of a region PVP battle sets IsActivateBattle, sends
        // WorldPvPActive and hides the exit tip; later shots skip this block.
        if (InGameScene.Instance != null && !InGameScene.Instance.IsActivateBattle && //첫 발사
            InGameScene.SceneOption.Mode != GameMode.RegionReplayPVP && //리플레이 아님
            InGameScene.Instance.CurMode == GameMode.RegionBattlePVP
      )
        {
            InGameScene.Instance.IsActivateBattle = true;

            var act = new Message.Module.Play.WorldPvPActive();
            Galrolio.Network.Write(act, true);

            InGameDeckPanel deckPanel;
            if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out deckPanel))
            {
                deckPanel.OffPvpExitTip();
            }
        }

        // Fire!!
        float angleFloat = angle * 0.01f;
        float powerFloat = power * 0.01f;

        // The character is moved to the parabola origin before launch.
        curCarater.transform.position = dotParabola.transform.position;

        Vector2 initialPower;
        // The angle is in degrees above horizontal: sin(90°−a) equals cos a and cos(90°−a) equals
        // sin a, so angle 30 and power 10 give an initial velocity of about (8.66, 5).
        initialPower.x = Mathf.Sin(((90.0f - angleFloat) / 180.0f) * Mathf.PI);
        initialPower.y = Mathf.Cos(((90.0f - angleFloat) / 180.0f) * Mathf.PI);

        initialPower *= powerFloat;

        if (targetX == 0)
        {
            curCarater.OnFire(initialPower);
        }
        else
        {
            Vector2 targetPos;
            targetPos.x = targetX * 0.01f;
            targetPos.y = targetY * 0.01f;
            curCarater.OnFireSuper(initialPower, targetPos);
        }


        curCarater.enabled = true;

        // Clearing curCarater before CalcParabola and Released leaves the cannon empty;
        // FixedUpdate loads the next queued character when a volley continues or ends.
        curCarater = null;
        CalcParabola();

        Released();

        // Create Effect
        BaseEffect FireEffect = BaseEffect.CreateEffectFromPrefab(
              InGameScene.EffectAssetBundles.FX_CannonFire, this.gameObject, body.gameObject);
        // Without a fire effect the method returns here. That skips the UI refresh, the effect
        // switch-off, the Power reset and the control panel refresh below.
        if (FireEffect == null)
        {
            return;
        }

        Vector3 p = dotParabola.transform.position;
        FireEffect.transform.parent = transform;
        FireEffect.transform.position = p;
        Vector3 rot = body.rotation.eulerAngles;
        rot.z -= 90;
        FireEffect.transform.eulerAngles = rot;

        // UI Refresh
        UIManager.Instance.RefreshUI<UI.InGameDeckPanel>();

        // 캐논 이펙트 비활성화
        SetActiveCannonEffect(false);

        Power = 0.1f;

        ControllPanel panel;
        if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point 
            && UIManager.Instance.TryGetPanel<ControllPanel>(out panel))
        {
            panel.OnColtrollEvent("refresh");
        }
    }

    void FixedUpdate()
    {
        // A deferred load looks up the character by schema UID in CharacterManager. If none
        // matches, LoadCharacter receives null, which trims the selection without adding anything.
        if (onLoadChar)
        {
            onLoadChar = false;
            Character c = null;
            for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
            {
                var curChar = CharacterManager.Instance.CharacterList[i];
                if (curChar == null)
                    continue;
                //PVP에선 UID 사용
                if (curChar.schemaData.UID == saveuId)
                {
                    c = curChar;
                    break;
                }
            }            

            LoadCharacter(c);
        }

        // The timer grows 0.04 per fixed step, so from zero a shot fires on the third step (0.12 >
        // 0.1). Queued characters leave about every three steps.
        firePeriodTime += 0.04f;
        if (onFireChar && firePeriodTime > firePeriod)
        {
            firePeriodTime = 0f;

            if (SelectedCharacter.Count > 0)
            {
                // Each shot takes the oldest selected character and makes it current just for the
                // Fire call.
                curCarater = SelectedCharacter[0];
                SelectedCharacter.RemoveAt(0);

                Fire(savePower, saveAngle, targetPosX, targetPosY);
            }

            // The volley stops when the queue is empty or GunpowderCost falls under 100. Any
            // characters left stay queued, and the oldest is loaded with the cannon effect on.
            if (SelectedCharacter.Count <= 0 || UserDataManager.Instance.GunpowderCost < 100)
            {
                onFireChar = false;
                
                if (SelectedCharacter.Count > 0)
                {
                    curCarater = SelectedCharacter[0];
                    SetActiveCannonEffect(true);
                }
            }
            
        }

        if (onSpell)
        {
            if (InGameScene.Instance != null)
            {
                InGameScene.Instance.DoSpell(spellx, spelly, spellLv);
            }
            onSpell = false;
        }

        if (onSlotChange)
        {
            InGameDeckPanel panel;
            if (UIManager.Instance.TryGetPanel<InGameDeckPanel>(out panel))
            {
                panel.SlotViewChange();
            }
            onSlotChange = false;
        }

        // Clears the whole selection and sends each character home; ControllPanel refreshes here
        // regardless of cannon mode.
        if (onDiselectChar)
        {
            curCarater = null;
            for (int i = 0; i < SelectedCharacter.Count; i++)
            {
                if (SelectedCharacter[i] == null)
                    continue;

                SelectedCharacter[i].SetCurAi(Enums.CardMeta.AI.ReturnHome);
            }

            SelectedCharacter.Clear();

            onDiselectChar = false;

            ControllPanel panel;
            if (UIManager.Instance.TryGetPanel<ControllPanel>(out panel))
            {
                panel.OnColtrollEvent("refresh");
            }
        }
    }

    bool onSlotChange = false;
    public void MsgCannonSlotChange()
    {
        onSlotChange = true;

        ReplayManager.Instance.SaveAction(Replay.ActionType.SwitchCannonSlot, 0, 0, 0, 0, 0);
    }

    int spellx;
    int spelly;
    private int spellLv = 1;
    bool onSpell = false;
    public void MsgOnSpell(int x, int y, int sLv)
    {
        // Further spell requests are ignored until the next fixed step handles this one. The level
        // is taken from the current spell slot and recorded for replay.
        if (onSpell) return;
        onSpell = true;
        spellx = x;
        spelly = y;
        int curSpellIdx = InGameScene.Instance.GetCurSpellIndex();
        int spellId = UserDataManager.Instance.curSpellList[curSpellIdx].Metadata.Id;
        spellLv = UserDataManager.Instance.GetSpellLv(spellId);

        ReplayManager.Instance.SaveAction(Replay.ActionType.DoSpell, spellx, spelly, spellLv, 0, 0);
    }

    int saveuId;
    bool onLoadChar = false;
    public void MsgLoadCharacter(Character c)
    {
        if (onLoadChar) return;

        if (BlockCannonChange > 0 && c.metadata.Id != BlockCannonChange)
        {
            return;
        }            

        saveuId = c.schemaData.UID;
        // A character with UID 0 is loaded at once and not recorded; any other is deferred to
        // FixedUpdate and recorded by UID.
        if (saveuId == 0)
        {
            LoadCharacter(c);
            return;
        }
        onLoadChar = true;

        ReplayManager.Instance.SaveAction(Replay.ActionType.LoadCharacter, saveuId, 0, 0, 0, 0);
    }

    public bool onFireChar = false;
    int savePower;
    int saveAngle;
    int targetPosX = 0;
    int targetPosY = 0;
    public void MsgFireCharacter()
    {
        if (onFireChar) return;

        // Clears added power and captures the parabola angle, Power and target in truncated
        // hundredths. For example, an angle of 45.678 is stored as 4567 and fired as 45.67.
        ResetAddPower();
        onFireChar = true;
        saveAngle = (int)(dotParabola.Angle * 100);
        savePower = (int)(Power * 100);
        targetPosX = (int)(targetPos_Point.x * 100f);
        targetPosY = (int)(targetPos_Point.y * 100f);

        ReplayManager.Instance.SaveAction(Replay.ActionType.FireCharacter, 0, savePower, saveAngle, targetPosX, targetPosY);
    }

    /// <summary>
    /// Takes values already in hundredths and, unlike the parameterless form, leaves
    /// additionalPower untouched.
    /// </summary>
    public void MsgFireCharacter(int power, int angle, int targetX = 0, int targetY = 0)
    {
        if (onFireChar) return;
        onFireChar = true;
        saveAngle = angle;
        savePower = power;
        targetPosX = targetX;
        targetPosY = targetY;

        ReplayManager.Instance.SaveAction(Replay.ActionType.FireCharacter, 0, power, angle, targetPosX, targetPosY);
    }

    public bool onDiselectChar = false;
    public void MsgDiseletCharacter()
    {
        // Only one deselect can be pending; the clearing itself happens in FixedUpdate.
        if (onDiselectChar) return;
        onDiselectChar = true;

        ReplayManager.Instance.SaveAction(Replay.ActionType.DiselectCharacter, 0, 0, 0, 0, 0);
    }
}

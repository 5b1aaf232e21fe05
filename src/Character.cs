using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pirate in play: walks the navigation sectors of the ship it stands on, is fired from the
/// cannon, fights with melee hits or shots, carries status effects and skills, and dies. Every
/// step is one fixed 0.04 s tick, so replays repeat the same battle.
/// </summary>
public partial class Character : ObjInterface
{
	public class PowerComparer : IComparer<Character>
	{
		public int Compare(Character pA, Character pB)
		{
			return global::Data.Card.PowerCompare.Compare(pA.Data, pB.Data);
		}
	}

	public class XPosComparer : IComparer<Character>
	{
		public int Compare(Character pA, Character pB)
		{
			return pA.GetWorldPos().x.CompareTo(pB.GetWorldPos().x);
		}
	}

	public static PowerComparer PowerCompare = new PowerComparer();
	public static XPosComparer XPosCompare = new XPosComparer();

	public global::Data.Card Data;
	public Metadata.Card metadata;
	public Schema.Data.Character schemaData;

	public bool IsLive = false;
	public Character Target;
	public int AutoTargetPoint = 0;
	public bool IsFishingMode = false;

	Enums.Pirate.Team curTeam = Enums.Pirate.Team.Ally;
	Enums.CardMeta.AI curAi = Enums.CardMeta.AI.Stay;
	bool isFreeModeAi = false;
	bool cautionState = false;
	bool isPrision = false;
	StatusEffect.PrisionState prisionState;
	int killCount = 0;
	/// <summary>
	/// Starts at -10 so the first kill can never count as a streak: 0 - (-10) = 10 s, which is not
	/// under 3 s.
	/// </summary>
	float lastKillTime = -10f;
	int randAnimationType = 0;
	float liveTime = 0;
	float playTime = 0;

	public bool Init(global::Data.Card data)
	{
		if (data == null || data.metadata == null)
		{
			return false;
		}
		Data = data;
		metadata = data.metadata;
		schemaData = data.schemadata;

		IsLive = true;
		Target = null;
		AutoTargetPoint = 0;
		IsFishingMode = false;
		curAi = Enums.CardMeta.AI.Stay;
		isFreeModeAi = false;
		cautionState = false;
		isPrision = false;
		killCount = 0;
		liveTime = 0;
		playTime = 0;
		randAnimationType = Util.Random.IRange(0, 100);
		curStance = metadata.Stance;
		ClearMove();
		homeStage = null;
		homePos = GetWorldPos();

		gameObject.SetActive(true);
		// Display comes before status, because CalcStatus scales the main skeletons and CalcState
		// shows or freezes them. CurHp is filled only after MaxHp has been worked out.
		InitDisplay();
		ResetStatus();
		CurHp = MaxHp;
		InitSkills();
		if (curStance == Enums.CardMeta.Stance.Range)
		{
			// Range stance characters always carry RangeAttack, added without its visual effect.
			AddStatusEffect(typeof(StatusEffect.RangeAttack), 0, null, null, null, false);
		}

		CharacterManager.Instance.RegisterCharacter(this);
		RefreshUI();
		return true;
	}

	public int Level
	{
		get { return Data.Level; }
	}

	public int GetUID()
	{
		return schemaData == null ? 0 : schemaData.UID;
	}

	public Enums.Pirate.Team GetCurTeam()
	{
		return curTeam;
	}

	public void SetCurTeam(Enums.Pirate.Team team)
	{
		curTeam = team;
		RefreshUI();
	}

	public bool IsHostile(Character c)
	{
		if (c == this)
			return false;
		// While TeamSearchDisable is held, every other character counts as hostile, allies
		// included.
		if (TeamSearchDisable > 0)
			return true;
		return curTeam != c.GetCurTeam();
	}

	public Enums.CardMeta.AI GetCurAi()
	{
		return curAi;
	}

	public void SetCurAi(Enums.CardMeta.AI ai)
	{
		curAi = ai;
		wanderWait = 0;
		ClearPath();
		// Only the search AIs keep their target. Every other AI drops it.
		if (ai != Enums.CardMeta.AI.Search && ai != Enums.CardMeta.AI.SearchAdvantage)
		{
			Target = null;
		}
	}

	/// <summary>
	/// Free mode is the port's idle life: the character keeps the AI until FreemodeAiOff.
	/// </summary>
	public void SetdefaultFreeAi(Enums.CardMeta.AI ai)
	{
		isFreeModeAi = true;
		SetCurAi(ai);
	}

	public void FreemodeAiOff()
	{
		if (isFreeModeAi)
		{
			isFreeModeAi = false;
			SetCurAi(Enums.CardMeta.AI.Stay);
		}
	}

	public bool GetCautionState()
	{
		return cautionState;
	}

	public void SetCautionState(bool b)
	{
		cautionState = b;
	}

	public void SetTarget(Character c)
	{
		Target = c;
		ClearPath();
	}

	public int GetkillCount()
	{
		return killCount;
	}

	public int GetRandAnimationType()
	{
		return randAnimationType;
	}

	public bool GetIsPrision()
	{
		return isPrision;
	}

	/// <summary>
	/// A prisoner is held by its trap: no skills, moves, AI, hits or jumps until released.
	/// </summary>
	public void OnPrisionState()
	{
		if (isPrision)
			return;
		isPrision = true;
		pushVector = Vector2.zero;
		// Kept so ReleasePrisionState destroys exactly the effect this call added.
		prisionState = AddStatusEffect(typeof(StatusEffect.PrisionState), 0, null, null, null, false) as StatusEffect.PrisionState;
	}

	public void ReleasePrisionState()
	{
		if (!isPrision)
			return;
		isPrision = false;
		if (prisionState != null && !prisionState.Destroyed)
		{
			prisionState.Destroy();
		}
		prisionState = null;
	}

	public void SetLiveTime(float t)
	{
		liveTime = t;
	}

	/// <summary>
	/// Kills the character without a hit, as traps and crew limits do.
	/// </summary>
	public void Dead()
	{
		// No caster, so nobody gets the kill or its fever.
		Die(new HPEvent(this, null, 0, Enums.Pirate.DamageType.MapObject));
	}

	void Die(HPEvent hpEvent)
	{
		// A second death in the same tick is ignored.
		if (!IsLive)
			return;
		IsLive = false;
		CurHp = 0;
		// DeadUpdate fades the body out from this value, 0.04 per tick, over about 25 ticks (1 s),
		// then destroys it.
		liveTime = 1.0f;
		pushVector = Vector2.zero;

		Character killer = hpEvent.Caster as Character;
		if (killer != null && killer != this)
		{
			killer.OnKill(hpEvent);
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			skillList[i].DoDie(hpEvent);
		}
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.DoDie(hpEvent);
		}
		List<Character> list = CharacterManager.Instance.CharacterList;
		for (int i = 0; i < list.Count; i++)
		{
			Character c = list[i];
			// Only other live, active characters hear of the death.
			if (c == null || c == this || !c.IsLive || !c.gameObject.activeSelf)
				continue;
			c.OnAnybodyDead(hpEvent);
		}
		LeaveSector();
		ForcedAnimation("Damage", false, 1f);
		RefreshUI();
	}

	void OnKill(HPEvent hpEvent)
	{
		killCount++;
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnKill(hpEvent);
		}
		for (int i = 0; i < skillList.Count; i++)
		{
			skillList[i].OnKill(hpEvent);
		}
		if (curTeam == Enums.Pirate.Team.Ally && UserDataManager.Instance != null)
		{
			// Each allied kill adds 10 fever.
			UserDataManager.Instance.IncFever(KillFever);
		}
		// Two kills within 3 s show the streak effect.
		if (playTime - lastKillTime < 3f && Scene.InGameScene.Instance != null)
		{
			// For example, kills at 5.0 s and 7.2 s show the effect, but a third at 10.5 s does
			// not.
			Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Consecutively_Kill, gameObject, gameObject);
		}
		lastKillTime = playTime;
	}

	const int KillFever = 10;

	public void OnAnybodyDead(HPEvent hpEvent)
	{
		for (int i = 0; i < skillList.Count; i++)
		{
			skillList[i].OnAnybodyDead(hpEvent);
		}
	}

	void DeadUpdate()
	{
		liveTime -= 0.04f;
		spineCharcter.SetAlpha(Mathf.Clamp01(liveTime));
		if (liveTime < 0)
		{
			Destroy();
		}
	}

	/// <summary>
	/// Returns the character to the pool; it leaves every list that holds it.
	/// </summary>
	public void Destroy()
	{
		IsLive = false;
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			status.Destroy();
		}
		StatusEffectList.Clear();
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.Destroy();
		}
		skillList.Clear();
		LeaveSector();
		if (CharacterManager.Instance != null)
		{
			CharacterManager.Instance.RemoveCharacterObject(this);
		}
		if (Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.myShip != null
			&& Scene.InGameScene.Instance.myShip.CharacterCannon != null
			&& Scene.InGameScene.Instance.myShip.CharacterCannon.GetCurCharacter() == this)
		{
			Scene.InGameScene.Instance.myShip.CharacterCannon.RemoveCharacter();
		}
		ClearDisplay();
		Target = null;
		isMaptool = false;
		if (boxCollider_Maptool != null)
		{
			Object.Destroy(boxCollider_Maptool.gameObject);
			boxCollider_Maptool = null;
		}
		// Scale is reset before the object returns to the pool, since Size scaling changed it.
		transform.localScale = Vector3.one;
		CharacterPool.Instance.Dealloc(gameObject);
	}

	void Update()
	{
		if (!IsLive || isMaptool || Scene.InGameScene.Instance == null)
			return;
		if (!Input.GetMouseButtonDown(0))
			return;
		Camera cam = CameraManager.GetMainCamera();
		if (cam == null)
			return;
		RaycastHit hit;
		// Layer mask 1 hits only Unity's Default layer, within 1000 units.
		if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 1000f, 1)
			&& hit.collider.GetComponentInParent<Character>() == this)
		{
			Scene.InGameScene.Instance.OnCharacterSelectCheckEvent(this);
		}
	}

	/// <summary>
	/// Order matters: effects and skills tick first so their changes are read by the movement and
	/// the fight of the same step.
	/// </summary>
	void FixedUpdate()
	{
		if (isMaptool || Data == null)
			return;
		if (Scene.InGameScene.Instance != null && Scene.InGameScene.Instance.StopCombat)
			return;
		// Dead characters only fade. Nothing else ticks for them.
		if (!IsLive)
		{
			DeadUpdate();
			return;
		}
		// Counted in fixed ticks rather than Time.deltaTime, so kill-streak timing repeats in
		// replays.
		playTime += 0.04f;

		UpdateStatusEffect();
		RefreshStatusAndState();
		if (Scene.InGameScene.Instance != null)
			UpdateSkill();
		// A status effect or skill may have killed the character this tick. If so, movement and
		// fighting are skipped.
		if (!IsLive)
			return;

		UpdateSector();
		UpdateJump();
		UpdateAI();
		UpdateMove();
		if (Scene.InGameScene.Instance != null)
			UpdateBattle();
		UpdateAnimation();
		UpdateGuage();
	}
}

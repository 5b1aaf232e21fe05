using UnityEngine;
using System.Collections.Generic;
using Util.AStar;

/// <summary>
/// Standing, walking and flying. The character stands on the navigation sector found under it and
/// belongs to that sector's stage; it walks along sectors by an A* path over their links, climbs
/// the cross ones, and flies by its push vector, which gravity lowers by 1 a tick.
/// </summary>
public partial class Character
{
	const float GroundL = -0.1f;
	const float WaterLevel = -8f;
	const float WalkSpeed = 2.5f;

	NaviSector curSector = null;
	NaviStage curStage = null;
	NaviStage homeStage = null;
	NaviStage passStage = null;
	public Vector2 curGroundPos = new Vector2();
	Vector2 pushVector;
	bool isJump = false;
	bool isFiring = false;
	public bool SuperFlying = false;
	Vector2 superTargetPos;
	float superSpeed;
	public bool IsUseSpring = false;
	Enums.Navi.MoveType moveType = Enums.Navi.MoveType.SIDE;

	Vector2 homePos;
	Vector2 desirePos;
	Vector2 nextDirection;
	bool moveOn = false;
	bool isMoving = false;
	bool isArrive = true;
	float wanderWait = 0;
	List<NaviSector> path = new List<NaviSector>();
	int pathIndex = 0;
	NaviSector pathGoal = null;

	public int curFaceDir = 1;
	bool isFlip = false;

	/// <summary>
	/// Setting it ends the walk, as after a teleport.
	/// </summary>
	public bool IsArrive
	{
		get { return isArrive; }
		set
		{
			isArrive = value;
			if (value)
			{
				moveOn = false;
				ClearPath();
			}
		}
	}

	public bool IsFlip
	{
		get { return isFlip; }
	}

	public NaviSector GetCurSector()
	{
		return curSector;
	}

	public Vector2 GetPushVector()
	{
		return pushVector;
	}

	/// <summary>
	/// Ignored while jumping is disabled, as for prisoners and pulled characters.
	/// </summary>
	public void SetPushVector(Vector2 push)
	{
		if (JumpDisable > 0 || isPrision)
			return;
		pushVector = push;
		if (push != Vector2.zero && moveType == Enums.Navi.MoveType.CROSS)
			moveType = Enums.Navi.MoveType.SIDE;
	}

	public bool GetIsFiring()
	{
		return isFiring;
	}

	public bool GetIsJump()
	{
		return isJump;
	}

	public Enums.Navi.MoveType GetMoveType()
	{
		return moveType;
	}

	public void SetMoveType(Enums.Navi.MoveType type)
	{
		moveType = type;
	}

	void ClearMove()
	{
		isMoving = false;
		IsArrive = true;
		pushVector = Vector2.zero;
		isJump = false;
		isFiring = false;
		SuperFlying = false;
		IsUseSpring = false;
		passStage = null;
		moveType = Enums.Navi.MoveType.SIDE;
	}

	void ClearPath()
	{
		path.Clear();
		pathIndex = 0;
		pathGoal = null;
	}

	#region Home and desire
	/// <summary>
	/// Home is kept on its stage, so it sails with the ship.
	/// </summary>
	public void ResetHomePos()
	{
		homeStage = curStage;
		homePos = homeStage != null ? (Vector2)homeStage.transform.InverseTransformPoint(GetWorldPos()) : GetWorldPos();
	}

	Vector2 HomePos
	{
		get { return homeStage != null ? (Vector2)homeStage.transform.TransformPoint(homePos) : homePos; }
	}

	/// <summary>
	/// Re-homes where the character stands now and stops what it was walking to, as after its
	/// ship has sailed.
	/// </summary>
	public void ResetHomePosForced()
	{
		IsArrive = true;
		ResetHomePos();
	}

	public void SetDesirePos(Vector3 pos)
	{
		desirePos = pos;
		SetCurAi(Enums.CardMeta.AI.GoDesirePos);
	}

	/// <summary>
	/// Walks to pos keeping the target and the caution state.
	/// </summary>
	public void SetOnlyDesirePos(Vector3 pos)
	{
		desirePos = pos;
		curAi = Enums.CardMeta.AI.GoDesirePos;
		ClearPath();
		MoveTo(pos);
	}

	public void SetNextDirection(Vector3 pos)
	{
		MoveTo(pos);
	}
	#endregion

	#region Sector
	/// <summary>
	/// Probes from 0.3 above the character along add. isPassStage skips the stage the character
	/// was fired from, so a shot does not land back on its own ship.
	/// </summary>
	public NaviSector GetSmartSector(Vector2 add, ref Vector2 ground, bool isPassStage = false, bool upVector = false)
	{
		if (NaviManager.Instance == null)
			return null;
		Vector2 pos1 = GetWorldPos();
		pos1.y += 0.3f;
		return NaviManager.Instance.GetCurMySectorWorldPos(pos1, pos1 + add, ref ground, upVector, isPassStage ? passStage : null);
	}

	void UpdateSector()
	{
		if (isPrision || (moveType == Enums.Navi.MoveType.CROSS && curSector != null))
			return;
		if (NaviManager.Instance == null)
		{
			// Without navigation the character stands where it is put.
			curGroundPos = GetWorldPos();
			return;
		}
		Vector2 ground = new Vector2();
		NaviSector sector = GetSmartSector(new Vector2(0, -100), ref ground, isFiring);
		// Just past a junction the sector left behind can still be found; the path's one is kept.
		bool leftBehind = pathIndex > 0 && pathIndex < path.Count && path[pathIndex] == curSector && path[pathIndex - 1] == sector;
		if (sector != curSector && !leftBehind)
		{
			ChangeSector(sector);
		}
		curGroundPos = sector != null ? ground : new Vector2(GetWorldPos().x, WaterLevel);
	}

	/// <summary>
	/// A character keeps its stage while it is over no sector, and joins a new stage only when it
	/// stands over one of its sectors.
	/// </summary>
	void ChangeSector(NaviSector sector)
	{
		if (curSector != null)
		{
			curSector.Remove(this);
		}
		curSector = sector;
		if (curSector == null)
			return;
		curSector.Add(this);
		if (curStage != curSector.parentStage)
		{
			if (curStage != null)
			{
				curStage.RemoveCharacterInNaviStage(this);
			}
			curStage = curSector.parentStage;
			curStage.AddCharacterInNaviStage(this);
			transform.parent = curStage.transform;
			ClearPath();
			if (homeStage == null)
			{
				ResetHomePos();
			}
		}
	}

	void LeaveSector()
	{
		if (curSector != null)
		{
			curSector.Remove(this);
		}
		if (curStage != null)
		{
			curStage.RemoveCharacterInNaviStage(this);
		}
		curSector = null;
		curStage = null;
	}

	static Vector2 SectorWorldPos(NaviSector sector, NaviPoint point)
	{
		return point.GetPos() + sector.parentStage.GetWorldPos();
	}
	#endregion

	#region Jump
	/// <summary>
	/// Flight moves by push × 0.04 a tick; a hull line stops the sideways part. Landing only
	/// counts while falling. Fliers hover unless pushed.
	/// </summary>
	void UpdateJump()
	{
		if (isPrision || (moveType == Enums.Navi.MoveType.CROSS && curSector != null))
			return;

		Vector3 pos = transform.position;
		if (SuperFlying)
		{
			Vector2 dir = superTargetPos - (Vector2)pos;
			float step = superSpeed * 0.04f;
			if (dir.magnitude <= step)
			{
				SetWorldPos(superTargetPos);
				SuperFlying = false;
				pushVector = Vector2.zero;
			}
			else
			{
				SetWorldPos((Vector2)pos + dir.normalized * step);
			}
			return;
		}

		float groundDiff = curGroundPos.y - pos.y;
		if (pushVector == Vector2.zero && (groundDiff > GroundL || (metadata.Stance == Enums.CardMeta.Stance.Fly && !isFiring)))
		{
			isJump = false;
			// A super shot that ends at or below the deck has landed.
			if (isFiring && groundDiff > GroundL)
				Land();
			return;
		}
		isJump = true;

		Vector2 move = pushVector * 0.04f;
		Vector2 outPos = new Vector2();
		if (NaviManager.Instance != null && move.x != 0
			&& NaviManager.Instance.IsCollideLine(pos, (Vector2)pos + new Vector2(move.x, 0), ref outPos, isFiring ? passStage : null))
		{
			pushVector.x = -pushVector.x * 0.3f;
			move.x = 0;
		}
		pos.x += move.x;
		pos.y += move.y;
		transform.position = pos;
		pushVector.y -= 1;

		groundDiff = curGroundPos.y - pos.y;
		if (groundDiff > GroundL && pushVector.y < 0)
		{
			Land();
		}
	}

	void Land()
	{
		Vector3 pos = transform.position;
		pos.y = curGroundPos.y;
		transform.position = pos;
		pushVector = Vector2.zero;
		isJump = false;

		if (curSector == null)
		{
			FallInWater();
			return;
		}

		bool fired = isFiring;
		if (isFiring || IsUseSpring)
		{
			isFiring = false;
			IsUseSpring = false;
			passStage = null;
			LandingImpact();
		}
		if (fired)
		{
			OnLanding();
		}
	}

	/// <summary>
	/// The sea kills, unless a Mermaid effect throws the character back toward its home.
	/// </summary>
	void FallInWater()
	{
		if (Scene.InGameScene.Instance != null)
		{
			Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Water_Fall, gameObject, gameObject);
		}
		if (MermaidOn > 0)
		{
			isFiring = false;
			pushVector = new Vector2(HomePos.x < GetWorldPos().x ? -4f : 4f, 22f);
			return;
		}
		Dead();
	}
	#endregion

	#region Fire
	public void OnFire(Vector2 power)
	{
		if (!IsLive)
			return;
		ClearMove();
		passStage = curStage;
		isFiring = true;
		isJump = true;
		pushVector = power;
		Target = null;
		StopFiring();
		UpdateFace(power);

		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnFired();
		}
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnFired();
		}
	}

	/// <summary>
	/// A super shot flies straight to targetPos, over every trap, and falls from there.
	/// </summary>
	public void OnFireSuper(Vector2 power, Vector2 targetPos)
	{
		OnFire(power);
		SuperFlying = true;
		superTargetPos = targetPos;
		superSpeed = power.magnitude;
	}

	/// <summary>
	/// After a shot lands, everyone hears of it and the character starts to search; landing on a
	/// stage other than its home one is entering it.
	/// </summary>
	void OnLanding()
	{
		foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
		{
			if (!status.Destroyed)
				status.OnLanding();
		}
		foreach (Skill.BaseSkill skill in skillList.ToArray())
		{
			skill.OnLanding();
		}
		List<Character> list = CharacterManager.Instance.CharacterList;
		for (int i = 0; i < list.Count; i++)
		{
			Character c = list[i];
			if (c == null || !c.IsLive || !c.gameObject.activeSelf)
				continue;
			foreach (StatusEffect.StatusEffect status in c.StatusEffectList.ToArray())
			{
				if (!status.Destroyed)
					status.OnAnybodyLanding(this);
			}
			foreach (Skill.BaseSkill skill in c.skillList.ToArray())
			{
				skill.OnAnybodyLanding(this);
			}
		}
		if (curStage != homeStage)
		{
			foreach (StatusEffect.StatusEffect status in StatusEffectList.ToArray())
			{
				if (!status.Destroyed)
					status.OnEnter();
			}
			foreach (Skill.BaseSkill skill in skillList.ToArray())
			{
				skill.OnEnter();
			}
		}
		SetCurAi(Enums.CardMeta.AI.Search);
		cautionState = curStage == homeStage;
	}
	#endregion

	#region Walk
	/// <summary>
	/// Walks to the world position; a goal on another sector of the same stage is reached by an A*
	/// path, recomputed only when the goal's sector changes.
	/// </summary>
	void MoveTo(Vector2 pos)
	{
		nextDirection = pos;
		moveOn = true;
		IsArrive = false;
		if (curSector == null || NaviManager.Instance == null)
			return;
		Vector2 ground = new Vector2();
		NaviSector goal = NaviManager.Instance.GetCurMySectorWorldPos(pos + Vector2.up * 0.3f, pos + Vector2.down * 100f, ref ground);
		if (goal == pathGoal)
			return;
		ClearPath();
		pathGoal = goal;
		if (goal != null && goal != curSector && goal.parentStage == curSector.parentStage)
		{
			FindPath(curSector, goal);
		}
	}

	/// <summary>
	/// Sectors are linked where they share an end point; the cost is the distance between their
	/// centres. Cross sectors are climbed only when climbable, and never with an unknown move type.
	/// </summary>
	void FindPath(NaviSector from, NaviSector to)
	{
		SAStarData data = AStarManager.Instance != null ? AStarManager.Instance.GetAstarData() : new SAStarData();
		data.Clear();
		data.Open.Add(from);
		data.Cost[from] = 0;
		while (data.Open.Count > 0)
		{
			NaviSector cur = data.Open[0];
			float best = float.MaxValue;
			for (int i = 0; i < data.Open.Count; i++)
			{
				NaviSector s = data.Open[i];
				float f = data.Cost[s] + (s.GetCenterPos() - to.GetCenterPos()).magnitude;
				if (f < best)
				{
					best = f;
					cur = s;
				}
			}
			if (cur == to)
			{
				for (NaviSector s = to; s != null; s = data.Parent.ContainsKey(s) ? data.Parent[s] : null)
				{
					path.Insert(0, s);
				}
				break;
			}
			data.Open.Remove(cur);
			data.Closed.Add(cur);
			for (int i = 0; i < cur.linkedSectors.Count; i++)
			{
				NaviSector next = cur.linkedSectors[i];
				if (data.Closed.Contains(next))
					continue;
				if (next.GetMoveType() == Enums.Navi.MoveType.CROSS && (!next.IsClimbable() || moveType == Enums.Navi.MoveType.UNKNOWN))
					continue;
				float cost = data.Cost[cur] + (next.GetCenterPos() - cur.GetCenterPos()).magnitude;
				if (data.Cost.ContainsKey(next) && data.Cost[next] <= cost)
					continue;
				data.Cost[next] = cost;
				data.Parent[next] = cur;
				if (!data.Open.Contains(next))
					data.Open.Add(next);
			}
		}
		if (AStarManager.Instance != null)
		{
			AStarManager.Instance.UnuseAstarData(data);
		}
	}

	/// <summary>
	/// On a side sector the character walks its line, on a cross sector it climbs it. At the end
	/// of a line with no path it walks off to fall, or jumps when the goal is above.
	/// </summary>
	void UpdateMove()
	{
		isMoving = false;
		if (!moveOn || MoveDisable > 0 || isJump || isFiring || isPrision)
			return;
		Vector2 pos = GetWorldPos();
		float step = Mathf.Max(Speed, 0.2f) * WalkSpeed * 0.04f;
		if (metadata.Stance == Enums.CardMeta.Stance.Fly)
		{
			// Fliers go straight, keeping 1.5 above the goal.
			Vector2 fly = nextDirection + Vector2.up * 1.5f - pos;
			if (fly.magnitude <= step)
			{
				IsArrive = true;
				return;
			}
			isMoving = true;
			if (DiableUpdateFace == 0)
				UpdateFace(fly);
			SetWorldPos(pos + fly.normalized * step);
			return;
		}
		if (curSector == null)
			return;
		if (path.Count > 0 && (pathIndex >= path.Count || path[pathIndex] != curSector))
		{
			ClearPath();
			MoveTo(nextDirection);
		}

		NaviSector next = pathIndex + 1 < path.Count ? path[pathIndex + 1] : null;
		Vector2 waypoint = nextDirection;
		if (next != null)
		{
			NaviPoint contact = curSector.GetContactPoint(next);
			if (contact != null)
				waypoint = SectorWorldPos(curSector, contact);
		}
		Vector2 p1 = SectorWorldPos(curSector, curSector.GetPoint1());
		Vector2 p2 = SectorWorldPos(curSector, curSector.GetPoint2());
		isMoving = true;

		if (moveType == Enums.Navi.MoveType.CROSS)
		{
			// Without a next sector the climb ends at the end nearer the goal's height.
			if (next == null)
				waypoint = Mathf.Abs(p1.y - nextDirection.y) < Mathf.Abs(p2.y - nextDirection.y) ? p1 : p2;
			Vector2 d = waypoint - pos;
			if (d.magnitude > step)
			{
				SetWorldPos(pos + d.normalized * step);
				return;
			}
			SetWorldPos(waypoint);
			if (next == null)
				moveType = Enums.Navi.MoveType.SIDE;
			ArriveWaypoint(next);
			return;
		}

		float dx = waypoint.x - pos.x;
		if (DiableUpdateFace == 0 && dx != 0)
		{
			UpdateFace(new Vector3(dx, 0, 0));
		}
		if (Mathf.Abs(dx) <= step)
		{
			pos.x = waypoint.x;
			SetWorldPos(OnSector(pos, p1, p2));
			ArriveWaypoint(next);
			return;
		}

		pos.x += Mathf.Sign(dx) * step;
		float minX = Mathf.Min(p1.x, p2.x);
		float maxX = Mathf.Max(p1.x, p2.x);
		if (next == null && (pos.x < minX || pos.x > maxX))
		{
			// The line ends before the goal: a goal above is jumped to, any other is fallen to.
			if (waypoint.y > pos.y + 1f && JumpDisable == 0)
			{
				SetPushVector(new Vector2(Mathf.Sign(dx) * 3f, 14f));
				return;
			}
			SetWorldPos(pos);
			return;
		}
		pos.x = Mathf.Clamp(pos.x, minX, maxX);
		SetWorldPos(OnSector(pos, p1, p2));
	}

	static Vector2 OnSector(Vector2 pos, Vector2 p1, Vector2 p2)
	{
		if (Mathf.Abs(p2.x - p1.x) > 0.001f)
		{
			pos.y = Mathf.Lerp(p1.y, p2.y, (pos.x - p1.x) / (p2.x - p1.x));
		}
		return pos;
	}

	/// <summary>
	/// Steps 0.05 into the next sector, so the ground found under the character is that sector and
	/// not the one it leaves.
	/// </summary>
	void ArriveWaypoint(NaviSector next)
	{
		if (next == null)
		{
			IsArrive = true;
			return;
		}
		NaviPoint far = curSector.GetNextPoint(next);
		ChangeSector(next);
		pathIndex++;
		if (moveType != Enums.Navi.MoveType.UNKNOWN)
			moveType = next.GetMoveType();
		if (far != null)
		{
			Vector2 pos = GetWorldPos();
			SetWorldPos(pos + (SectorWorldPos(next, far) - pos).normalized * 0.05f);
		}
	}

	public void UpdateFace(Vector3 gap)
	{
		if (gap.x < 0)
		{
			SetFlip(true);
		}
		else if (gap.x > 0)
		{
			SetFlip(false);
		}
	}

	public void SetFlip(bool flip)
	{
		isFlip = flip;
		curFaceDir = flip ? -1 : 1;
		for (int i = 0; i < spineCharcter.MainSkeletons.Count; i++)
		{
			SkeletonFlip(spineCharcter.MainSkeletons[i]);
		}
	}

	void SkeletonFlip(Spine.Unity.SkeletonAnimation skeleton)
	{
		if (skeleton != null && skeleton.skeleton != null)
		{
			skeleton.skeleton.flipX = isFlip;
		}
	}
	#endregion

	#region AI
	/// <summary>
	/// Searchers chase the nearest enemy on their stage (SearchAdvantage those their class beats
	/// first), ranged ones stop once it is in range; wanderers and hoverers stroll about.
	/// </summary>
	void UpdateAI()
	{
		if (AIDisable > 0 || isFiring || isJump || isPrision)
			return;

		if (IsFishingMode)
		{
			if (toolSkeleton == null && Scene.InGameScene.Instance != null)
			{
				EqipTool(Scene.InGameScene.EffectAssetBundles.FishingRodSkeletonData);
			}
			return;
		}

		switch (curAi)
		{
			case Enums.CardMeta.AI.ReturnHome:
				if (!moveOn && (HomePos - GetWorldPos()).magnitude > 0.3f)
				{
					MoveTo(HomePos);
				}
				break;
			case Enums.CardMeta.AI.GoDesirePos:
				if (!moveOn && (desirePos - GetWorldPos()).magnitude > 0.3f)
				{
					MoveTo(desirePos);
				}
				break;
			case Enums.CardMeta.AI.Wander:
			case Enums.CardMeta.AI.Hover:
				UpdateWander();
				break;
			case Enums.CardMeta.AI.Search:
			case Enums.CardMeta.AI.SearchAdvantage:
				UpdateSearch();
				break;
		}
	}

	/// <summary>
	/// On arrival the character rests a while (hoverers longer), then strolls 2.5 to one side.
	/// </summary>
	void UpdateWander()
	{
		if (moveOn)
			return;
		if (wanderWait > 0)
		{
			wanderWait -= 0.04f;
			return;
		}
		wanderWait = Util.Random.IRange(1f, curAi == Enums.CardMeta.AI.Hover ? 6f : 3f);
		Vector2 pos = GetWorldPos();
		pos.x += Util.Random.IRange(0, 100) < 50 ? -2.5f : 2.5f;
		MoveTo(pos);
	}

	void UpdateSearch()
	{
		if (!CanEngage(Target) || Target.curStage != curStage)
		{
			Target = FindTarget();
			ClearPath();
		}
		if (Target == null)
		{
			if (curStage != homeStage)
			{
				UpdateWander();
			}
			return;
		}

		Vector2 dist = Target.GetWorldPos() - GetWorldPos();
		if (curStance == Enums.CardMeta.Stance.Range && dist.magnitude <= RangeAttackRadius * 0.01f)
		{
			if (DiableUpdateFace == 0)
				UpdateFace(dist);
			if (SmartRangeAI && Mathf.Abs(dist.x) < 2f)
			{
				MoveTo(GetWorldPos() - new Vector2(Mathf.Sign(dist.x) * 2f, 0));
			}
			else
			{
				IsArrive = true;
			}
			return;
		}
		MoveTo(Target.GetWorldPos());
	}

	Character FindTarget()
	{
		if (curStage == null)
			return null;
		Character best = null;
		float bestScore = float.MaxValue;
		List<Character> list = curStage.charactersInNaviStage;
		for (int i = 0; i < list.Count; i++)
		{
			Character c = list[i];
			if (!CanEngage(c))
				continue;
			float score = (c.GetWorldPos() - GetWorldPos()).magnitude;
			if (curAi == Enums.CardMeta.AI.SearchAdvantage && Util.Math.CalcAttacRate(metadata.Class, c.metadata.Class) > 1f)
			{
				score -= 100f;
			}
			if (score < bestScore)
			{
				bestScore = score;
				best = c;
			}
		}
		return best;
	}

	public void AIFishingModeFishingStart()
	{
		ForcedAnimation("StayAction_Horay", false, 1f);
	}
	#endregion
}

using UnityEngine;
using Spine.Unity;

/// <summary>
/// The look of the character: its skeletons (body, sub skeleton, weapon and an equipped tool),
/// the animation of what it does, forced animations that play until they complete, and the gauge
/// above its head.
/// </summary>
public partial class Character
{
	public SpineObject spineCharcter = new SpineObject();
	public MapObjectGuage guage;
	SkeletonAnimation weaponSkeleton;
	SkeletonAnimation toolSkeleton;
	string curAnim;
	string forcedAnim;
	bool forcedLoop;
	bool disableGuage = false;

	void InitDisplay()
	{
		// Falls back to the card's own look when the schema has no skin (0) or the table has no
		// row for it.
		Metadata.Card skin = metadata;
		if (schemaData != null && schemaData.Skin != 0)
		{
			skin = TableDataManager.GetMetadata<Metadata.Card>(schemaData.Skin);
			if (skin == null)
				skin = metadata;
		}
		spineCharcter.SetMainSkelleton(skin.GetCharacterSpineData(), transform, Data.Size);
		// The sub skeleton, the weapon and the completion callback are set up only when the main
		// skeleton exists.
		if (spineCharcter.MainSkeleton != null)
		{
			if (skin.GetCharacterSubSpineData() != null)
				AddSubSkeleton(skin.GetCharacterSubSpineData());
			if (Data.GetWeponSkeletonDataAsset() != null)
				weaponSkeleton = AddSubSkeleton(Data.GetWeponSkeletonDataAsset());
			spineCharcter.AnimationComplete(CompleteDelegate);
		}
		spineCharcter.SetAlpha(1f);
		curAnim = null;
		forcedAnim = null;
		SetFlip(false);

		// The gauge is allocated once and kept until ClearDisplay hands it back.
		if (guage == null && ResourceManagerNew.Instance.GlobalMapObjGuage != null)
		{
			guage = ResourceManagerNew.Instance.AllocMapObjectGauge().GetComponent<MapObjectGuage>();
			guage.transform.parent = transform;
		}
		if (guage != null)
		{
			guage.transform.localPosition = new Vector3(0, 2.2f, 0);
			guage.SetCaptain(false);
		}
		disableGuage = false;
	}

	SkeletonAnimation AddSubSkeleton(SkeletonDataAsset asset)
	{
		SkeletonAnimation skeleton = spineCharcter.AddSkeleton(asset);
		if (skeleton != null)
			spineCharcter.EnabledSubSkeletons.Add(skeleton);
		return skeleton;
	}

	void ClearDisplay()
	{
		foreach (SkeletonAnimation skeleton in spineCharcter.EnabledSubSkeletons)
		{
			if (skeleton != null)
				Object.Destroy(skeleton.gameObject);
		}
		foreach (SkeletonAnimation skeleton in spineCharcter.DisabledSubSkeletons)
		{
			if (skeleton != null)
				Object.Destroy(skeleton.gameObject);
		}
		spineCharcter.Clear();
		weaponSkeleton = null;
		toolSkeleton = null;
		if (guage != null)
		{
			ResourceManagerNew.Instance.DeallocMapObjectGauge(guage.gameObject);
			guage = null;
		}
	}

	#region Animation
	public void ForcedAnimation(string name, bool loop = false, float speed = 1f)
	{
		// A looping animation that is already the forced one keeps running. Any other request
		// restarts from the start.
		PlayForced(name, loop, speed, !(loop && name == forcedAnim));
	}

	public void PlaySameAnimation(string name, bool loop, float speed)
	{
		PlayForced(name, loop, speed, true);
	}

	void PlayForced(string name, bool loop, float speed, bool restart)
	{
		SkeletonAnimation main = spineCharcter.MainSkeleton;
		// Ignored while animation is frozen or a status effect fixes the animation. Those take
		// precedence over forced animations.
		if (main == null || string.IsNullOrEmpty(name) || SpineAnimDisable > 0 || !string.IsNullOrEmpty(fixSpineAnim))
			return;
		forcedAnim = name;
		forcedLoop = loop;
		spineCharcter.SetSpeed(speed);
		// StayAction hides the weapon. UpdateAnimation shows it again on the next animation that
		// is not a StayAction.
		if (name.StartsWith("StayAction") && weaponSkeleton != null)
			spineCharcter.DisableSubSkeleton(weaponSkeleton);
		// Clearing the name first makes setting the same name start it over rather than being
		// ignored.
		if (restart)
			main.AnimationName = null;
		spineCharcter.SetMainSkeletonAnimation(name, loop);
		// Keeps UpdateAnimation from replacing this on the same tick.
		curAnim = name;
	}

	public void ResetForcedAnimation()
	{
		forcedAnim = null;
		curAnim = null;
	}

	/// <summary>
	/// A forced animation that has played through hands the character back to its own animation.
	/// </summary>
	public void CompleteDelegate(Spine.TrackEntry entry)
	{
		// Only a non-looping forced animation ends by completing. A looping one stays until
		// ResetForcedAnimation or another forced animation replaces it.
		if (forcedAnim == null || forcedLoop || entry.Animation == null || entry.Animation.Name != forcedAnim)
			return;
		forcedAnim = null;
		// A frozen skeleton keeps the speed 0 set by CalcState.
		if (SpineAnimDisable == 0)
			spineCharcter.SetSpeed(1f);
	}

	string StanceAnimation(string name)
	{
		// With a tool held, range characters use the plain names. Otherwise a HeavyGun walking
		// plays "Gun_Big_Walking".
		if (curStance == Enums.CardMeta.Stance.Range && toolSkeleton == null)
		{
			if (metadata.Class == Enums.CardMeta.ClassType.HeavyGun)
				return "Gun_Big_" + name;
			if (metadata.Class == Enums.CardMeta.ClassType.Rifle)
				return "Gun_Long_" + name;
		}
		return name;
	}

	void UpdateAnimation()
	{
		if (spineCharcter.MainSkeleton == null || SpineAnimDisable > 0)
			return;
		string anim;
		// Precedence: a fixed animation from a status effect, then a forced animation, then
		// jump/fire, walk, stay.
		if (!string.IsNullOrEmpty(fixSpineAnim))
			anim = fixSpineAnim;
		else if (forcedAnim != null)
			return;
		else if (isJump || isFiring)
			anim = "Flying2";
		else if (isMoving)
			anim = StanceAnimation("Walking");
		else
			anim = StanceAnimation("Stay");
		// The animation is set only when it changes, so a looping one is not restarted every tick.
		if (anim == curAnim)
			return;
		curAnim = anim;
		if (weaponSkeleton != null && toolSkeleton == null && !anim.StartsWith("StayAction"))
			ShowWeaponTool();
		spineCharcter.SetMainSkeletonAnimation(anim, true);
	}

	/// <summary>
	/// Faces the target, plays the shot and fires the class's muzzle flash from the weapon's
	/// "Effect_B" bone, with a trail to the target object when there is one.
	/// </summary>
	public void ShootAni(Vector2 targetPos, GameObject target = null, bool restart = false)
	{
		UpdateFace(targetPos - GetWorldPos());
		ShowWeaponTool();
		string anim = StanceAnimation("Attack");
		// A repeated shot during the same attack continues it, unless restart is asked for.
		PlayForced(anim, false, 1f, restart || forcedAnim != anim);

		if (Scene.InGameScene.Instance == null)
			return;
		Scene.InGameScene.AssetBundle bundles = Scene.InGameScene.EffectAssetBundles;
		GameObject shot = bundles.FX_Distance_Shot_1;
		if (metadata.Class == Enums.CardMeta.ClassType.Rifle)
			shot = bundles.FX_Distance_Shot_2;
		else if (metadata.Class == Enums.CardMeta.ClassType.HeavyGun)
			shot = bundles.FX_Distance_Shot_3;
		Effect.BaseEffect flash = Effect.BaseEffect.CreateEffectFromPrefab(shot, gameObject, gameObject);
		Vector3 offset = new Vector3();
		float rot = 0;
		// Without an "Effect_B" bone, the flash stays where CreateEffectFromPrefab placed it.
		if (flash != null && GetToolSkeletonPos("Effect_B", ref offset, ref rot))
		{
			flash.transform.position = transform.position + offset;
		}
		if (target != null)
		{
			GameObject trail = metadata.Class == Enums.CardMeta.ClassType.HeavyGun ? bundles.FX_Distance_Trail_2 : bundles.FX_Distance_Trail_1;
			Effect.BaseEffect.CreateEffectFromPrefab(trail, gameObject, target);
		}
	}
	#endregion

	#region Tool
	public void ShowWeaponTool()
	{
		// The Contains check keeps the weapon from being enabled twice.
		if (weaponSkeleton != null && toolSkeleton == null && !spineCharcter.EnabledSubSkeletons.Contains(weaponSkeleton))
		{
			spineCharcter.EnableSubSkeleton(weaponSkeleton);
		}
	}

	/// <summary>
	/// Holds a tool (a melee weapon, the fishing rod) in place of the own weapon until UnEqipTool.
	/// </summary>
	public void EqipTool(SkeletonDataAsset asset)
	{
		if (asset == null || spineCharcter.MainSkeleton == null)
			return;
		// Removes any tool already held first, so at most one tool skeleton exists.
		UnEqipTool();
		if (weaponSkeleton != null && spineCharcter.EnabledSubSkeletons.Contains(weaponSkeleton))
			spineCharcter.DisableSubSkeleton(weaponSkeleton);
		toolSkeleton = AddSubSkeleton(asset);
		// A null curAnim makes UpdateAnimation set the animation again on the next tick for the
		// new skeleton set.
		curAnim = null;
	}

	public void UnEqipTool()
	{
		if (toolSkeleton == null)
			return;
		spineCharcter.RemoveSubSkeleton(toolSkeleton);
		Object.Destroy(toolSkeleton.gameObject);
		toolSkeleton = null;
		curAnim = null;
		ShowWeaponTool();
	}

	/// <summary>
	/// The bone's place on the held tool (or the weapon) from the character's position, mirrored
	/// with the facing; false when there is no such bone.
	/// </summary>
	public bool GetToolSkeletonPos(string boneName, ref Vector3 outPos, ref float outRot)
	{
		SkeletonAnimation tool = toolSkeleton != null ? toolSkeleton : weaponSkeleton;
		if (tool == null || tool.skeleton == null)
			return false;
		Spine.Bone bone = tool.skeleton.FindBone(boneName);
		if (bone == null)
			return false;
		// For example, worldX 0.5 with Size 2 and curFaceDir -1 gives x = -1.
		outPos.x = bone.worldX * Size * curFaceDir;
		outPos.y = bone.worldY * Size;
		outRot = bone.Rotation;
		return true;
	}
	#endregion

	#region Guage
	public void EnableGuage()
	{
		disableGuage = false;
		UpdateGuage();
	}

	public void DisableGuage()
	{
		disableGuage = true;
		UpdateGuage();
	}

	public void RefreshUI()
	{
		if (guage == null || Data == null)
			return;
		guage.SetGuageColor(curTeam == Enums.Pirate.Team.Ally ? MapObjectGuage.GuageColor.Green : MapObjectGuage.GuageColor.Red);
		guage.SetLevel(Level);
		UpdateGuage();
	}

	void UpdateGuage()
	{
		// MaxHp is 0 between ResetStatus's reset and CalcStatus. The guard keeps the division
		// below from dividing by zero.
		if (guage == null || MaxHp <= 0)
			return;
		// A value of 30 of 120 HP fills a quarter of the gauge (0.25).
		guage.SetGuage(CurHp / MaxHp);
		// Hidden while disabled, dead, or hidden by a status effect.
		guage.gameObject.SetActive(!disableGuage && IsLive && DisplayDisable == 0);
	}
	#endregion
}

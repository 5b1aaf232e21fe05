using UnityEngine;

/// <summary>
/// Plays a move skill's clip on this object and carries the owner along: the owner stands at the
/// place it started from plus the animated local position, mirrored when it faced left at the
/// start. Clip events reach the receiver through OnAnimEvent; the end of the clip through
/// OnAnimFinish.
/// </summary>
public class CharacterMoveAnimator : MonoBehaviour
{
	public Character Owner;
	public bool AniStartedOwnerFlip;
	public Vector2 OwnerMoveStartedWorldPos;

	CharacterAnimEventReciver receiver;
	Animation anim;
	bool isPlaying = false;

	public void Init(Character owner, CharacterAnimEventReciver eventReceiver)
	{
		Owner = owner;
		receiver = eventReceiver;
		anim = GetComponent<Animation>();
		if (anim == null)
		{
			anim = gameObject.AddComponent<Animation>();
		}
	}

	/// <summary>
	/// The owner must stand on a sector and not be in the air.
	/// </summary>
	public bool CheckNavi()
	{
		return Owner != null && Owner.GetCurSector() != null && !Owner.GetIsJump();
	}

	/// <summary>
	/// Also needs ground size.x to either side within size.y below.
	/// </summary>
	public bool CheckNavi(Vector2 size)
	{
		if (!CheckNavi() || NaviManager.Instance == null)
			return false;
		Vector2 ground = new Vector2();
		Vector2 pos = Owner.GetWorldPos();
		pos.y += 0.3f;
		Vector2 down = Vector2.down * (size.y + 0.3f);
		Vector2 left = pos + Vector2.left * size.x;
		Vector2 right = pos + Vector2.right * size.x;
		return NaviManager.Instance.GetCurMySectorWorldPos(left, left + down, ref ground) != null
			&& NaviManager.Instance.GetCurMySectorWorldPos(right, right + down, ref ground) != null;
	}

	public void PlayAnim(AnimationClip clip)
	{
		OwnerMoveStartedWorldPos = Owner.GetWorldPos();
		AniStartedOwnerFlip = Owner.IsFlip;
		transform.localPosition = Vector3.zero;
		if (clip == null)
		{
			isPlaying = false;
			receiver.OnAnimFinish(this);
			return;
		}
		anim.AddClip(clip, clip.name);
		anim.Play(clip.name);
		isPlaying = true;
	}

	/// <summary>
	/// Called by the clip's animation events.
	/// </summary>
	public void OnAnimEvent(string eventName)
	{
		if (receiver != null)
			receiver.OnAnimEvent(this, eventName);
	}

	void FixedUpdate()
	{
		if (!isPlaying)
			return;
		if (Owner == null || !Owner.IsLive)
		{
			isPlaying = false;
			return;
		}
		Vector2 offset = transform.localPosition;
		if (AniStartedOwnerFlip)
			offset.x = -offset.x;
		Owner.SetWorldPos(OwnerMoveStartedWorldPos + offset);
		if (!anim.isPlaying)
		{
			isPlaying = false;
			receiver.OnAnimFinish(this);
		}
	}
}

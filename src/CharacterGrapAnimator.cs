using UnityEngine;

/// <summary>
/// Plays a grab clip on this object and carries the grabbed character along with the owner: it
/// stands at the owner's position plus the animated local position, mirrored with the owner's
/// facing. Clip events reach the receiver through OnAnimEvent; the end of the clip releases the
/// character and calls OnAnimFinish.
/// </summary>
public class CharacterGrapAnimator : MonoBehaviour
{
	public Character Owner;
	public Character TargetCharacter;

	CharacterGrapedAnimEventReciver receiver;
	Animation anim;
	bool isPlaying = false;

	public void Init(Character owner, CharacterGrapedAnimEventReciver eventReceiver)
	{
		Owner = owner;
		receiver = eventReceiver;
		anim = GetComponent<Animation>();
		if (anim == null)
		{
			anim = gameObject.AddComponent<Animation>();
		}
	}

	public void PlayAnim(Character target, AnimationClip clip)
	{
		TargetCharacter = target;
		transform.localPosition = Vector3.zero;
		if (clip == null)
		{
			Finish();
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

	void Finish()
	{
		isPlaying = false;
		receiver.OnAnimFinish(this);
		TargetCharacter = null;
	}

	void FixedUpdate()
	{
		if (!isPlaying)
			return;
		if (Owner == null || TargetCharacter == null || !TargetCharacter.IsLive)
		{
			Finish();
			return;
		}
		Vector2 offset = transform.localPosition;
		if (Owner.IsFlip)
			offset.x = -offset.x;
		TargetCharacter.SetWorldPos(Owner.GetWorldPos() + offset);
		if (!anim.isPlaying)
		{
			Finish();
		}
	}
}

/// <summary>
/// Receives the events and the end of a CharacterGrapAnimator's clip.
/// </summary>
public interface CharacterGrapedAnimEventReciver
{
	void OnAnimEvent(CharacterGrapAnimator caster, string eventName);

	void OnAnimFinish(CharacterGrapAnimator caster);
}

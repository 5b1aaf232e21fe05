/// <summary>
/// Receives the events and the end of a CharacterMoveAnimator's clip; OnAnimEvent returns whether
/// the event was handled.
/// </summary>
public interface CharacterAnimEventReciver
{
	bool OnAnimEvent(CharacterMoveAnimator caster, string eventName);

	void OnAnimFinish(CharacterMoveAnimator caster);
}

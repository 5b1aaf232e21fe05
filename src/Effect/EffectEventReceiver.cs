using UnityEngine;

namespace Effect
{
	/// <summary>
	/// Told by a BaseEffect of its start, its target, its TimeEvents and its finish. IsNull lets the
	/// effect skip a receiver that Unity has destroyed while it is held as this interface.
	/// </summary>
	public interface EffectEventReceiver
	{
		void OnEffectReachedTargetObject(BaseEffect effect, GameObject targer);

		void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null);

		void OnEffectStarted(BaseEffect effect);

		void OnEffectFinished(BaseEffect effect);

		bool IsNull();
	}
}

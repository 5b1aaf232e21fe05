using UnityEngine;

namespace Effect
{
	/// <summary>
	/// A playing effect. It is placed at its target (or at a position), tells its receiver when it
	/// starts, when it is at the target, when each TimeEvent's time is reached and when it finishes.
	/// It finishes LifeTime seconds after it starts (a LifeTime of 0 plays until Finish is called),
	/// or plays again from the start while any of its particle systems loops.
	/// </summary>
	public class BaseEffect : MonoBehaviour
	{
		[System.Serializable]
		public class TimeEvent
		{
			public string Name;
			public float Time;
			public float[] FloatValus;
			public string[] StringValus;
			public Object[] ObjectValus;
		}

		public float LifeTime;

		public TimeEvent[] TimeEvents;

		public Object[] ChildObjects;

		public GameObject Target { get; private set; }

		/// <summary>
		/// The prefab this instance was made from by EffectManager; null for an instance made
		/// otherwise, which is only deactivated when it finishes.
		/// </summary>
		internal GameObject Prefab;

		private EffectEventReceiver receiver;
		private float time;
		private int eventIndex;
		private bool finished;

		public static BaseEffect CreateEffectFromPrefab(string bundleName, string assetName, GameObject parent, GameObject target, EffectEventReceiver eventReceiver = null, string detail_code = null)
		{
			return CreateEffectFromPrefab(ResourceManagerNew.Instance.Load<GameObject>(bundleName, assetName), parent, target, eventReceiver, detail_code);
		}

		public static BaseEffect CreateEffectFromPrefab(GameObject prefab, GameObject parent, GameObject target, EffectEventReceiver eventReceiver = null, string detail_code = null)
		{
			return CreateEffectFromPrefab(prefab, parent, target, Vector3.zero, eventReceiver, detail_code);
		}

		/// <summary>
		/// The effect goes under parent, at the target's position moved by the prefab's own
		/// position and offset. detail_code, when given, is the animation it plays.
		/// </summary>
		public static BaseEffect CreateEffectFromPrefab(GameObject prefab, GameObject parent, GameObject target, Vector3 offset, EffectEventReceiver eventReceiver = null, string detail_code = null)
		{
			if (prefab == null)
				return null;

			BaseEffect effect = EffectManager.Instance.UseEffect(prefab);
			effect.Init(prefab.transform.position + offset, parent, target, eventReceiver);
			if (detail_code != null)
				effect.PlayAnimation(detail_code);
			return effect;
		}

		public static BaseEffect CreateEffectFromPrefab(GameObject prefab, Vector3 position, EffectEventReceiver eventReceiver = null)
		{
			if (prefab == null)
				return null;

			BaseEffect effect = EffectManager.Instance.UseEffect(prefab);
			effect.Init(position, null, null, eventReceiver);
			return effect;
		}

		/// <summary>
		/// Plays a new copy of an effect the caller keeps; the copy is not reused.
		/// </summary>
		public static T CreateEffect<T>(T prefab, GameObject parent, GameObject target, EffectEventReceiver eventReceiver = null) where T : BaseEffect
		{
			T effect = Instantiate(prefab);
			effect.Init(prefab.transform.position, parent, target, eventReceiver);
			return effect;
		}

		/// <summary>
		/// Starts the effect again. position is taken from the target's position, or is the world
		/// position when there is no target.
		/// </summary>
		public void Init(Vector3 position, GameObject parent, GameObject target, EffectEventReceiver eventReceiver)
		{
			Target = target;
			receiver = eventReceiver;
			transform.SetParent(parent != null ? parent.transform : null, false);
			transform.position = target != null ? target.transform.position + position : position;
			Flip(false);
			gameObject.SetActive(true);
			Restart();

			if (HasReceiver())
				receiver.OnEffectStarted(this);
			if (target != null && HasReceiver())
				receiver.OnEffectReachedTargetObject(this, target);
		}

		public void SetReceiver(EffectEventReceiver eventReceiver)
		{
			receiver = eventReceiver;
		}

		public void Flip(bool isFlip)
		{
			Vector3 scale = transform.localScale;
			scale.x = isFlip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
			transform.localScale = scale;
		}

		public void PlayAnimation(string name)
		{
			Animator animator = GetComponentInChildren<Animator>();
			if (animator != null)
				animator.Play(name);
		}

		/// <summary>
		/// Lets looping particles play out, so the effect finishes at the end of its pass.
		/// </summary>
		public void OffAllLooping()
		{
			foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
				particle.loop = false;
		}

		public bool CheckEffectFinish()
		{
			return finished;
		}

		public void Finish()
		{
			if (finished)
				return;
			finished = true;

			if (HasReceiver())
				receiver.OnEffectFinished(this);

			if (Prefab != null)
				EffectManager.Instance.UnuseEffect(this);
			else
				gameObject.SetActive(false);
		}

		void OnEnable()
		{
			Restart();
		}

		void Update()
		{
			time += UnityEngine.Time.deltaTime;

			while (eventIndex < TimeEvents.Length && TimeEvents[eventIndex].Time <= time)
			{
				int index = eventIndex++;
				if (HasReceiver())
					receiver.OnEffectReachedEventTime(this, index, TimeEvents[index]);
				if (finished)
					return;
			}

			if (LifeTime <= 0f || time < LifeTime)
				return;

			foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
			{
				if (particle.loop)
				{
					Restart();
					return;
				}
			}
			Finish();
		}

		private void Restart()
		{
			time = 0f;
			eventIndex = 0;
			finished = false;
		}

		private bool HasReceiver()
		{
			return receiver != null && !receiver.IsNull();
		}
	}
}

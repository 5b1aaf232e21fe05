using System.Collections.Generic;
using UnityEngine;

namespace Effect
{
	/// <summary>
	/// Keeps effects that are out of use for reuse, and destroys them between scenes.
	/// </summary>
	public class EffectManager : MonoBehaviour
	{
		public static EffectManager Instance;

		private List<GameObject> unuseEffects = new List<GameObject>();

		void Awake()
		{
			Instance = this;
		}

		public void DestoryUnuseEffect()
		{
			foreach (GameObject effect in unuseEffects)
			{
				if (effect != null)
					Destroy(effect);
			}
			unuseEffects.Clear();
		}
	}
}

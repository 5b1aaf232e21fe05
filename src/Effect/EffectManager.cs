using System.Collections.Generic;
using UnityEngine;

namespace Effect
{
	/// <summary>
	/// Keeps effects that are out of use for reuse, and destroys them between scenes.
	/// </summary>
	public class EffectManager : MonoBehaviour
	{
		/// <summary>
		/// The effects the UI panels create by name, loaded once while patching.
		/// </summary>
		public class AssetBundle
		{
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Awake_2")] public GameObject Effect_Awake_2;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Awake_3")] public GameObject Effect_Awake_3;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Awake_4")] public GameObject Effect_Awake_4;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_1")] public GameObject Effect_Employment_1;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_2")] public GameObject Effect_Employment_2;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_3")] public GameObject Effect_Employment_3;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_4")] public GameObject Effect_Employment_4;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_5")] public GameObject Effect_Employment_5;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_6")] public GameObject Effect_Employment_6;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Employment_7")] public GameObject Effect_Employment_7;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Hgihkurd_Flame")] public GameObject Effect_Hgihkurd_Flame;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Level_Up")] public GameObject Effect_Level_Up;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_PVP_Boom")] public GameObject Effect_PVP_Boom;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_PVP_Flash")] public GameObject Effect_PVP_Flash;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_PVP_Flash_sub")] public GameObject Effect_PVP_Flash_sub;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Coin")] public GameObject Effect_Promotion_Coin;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_1")] public GameObject Effect_Promotion_Employment_1;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_2")] public GameObject Effect_Promotion_Employment_2;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_3")] public GameObject Effect_Promotion_Employment_3;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_4")] public GameObject Effect_Promotion_Employment_4;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_5")] public GameObject Effect_Promotion_Employment_5;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_6")] public GameObject Effect_Promotion_Employment_6;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Employment_7")] public GameObject Effect_Promotion_Employment_7;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Promotion_Hammer")] public GameObject Effect_Promotion_Hammer;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_WantedGrade_Down")] public GameObject Effect_WantedGrade_Down;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Weapon_Reinforce_Hammer_1")] public GameObject Effect_Weapon_Reinforce_Hammer_1;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Weapon_Reinforce_Hammer_2")] public GameObject Effect_Weapon_Reinforce_Hammer_2;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Weapon_Reinforce_PlusNumber")] public GameObject Effect_Weapon_Reinforce_PlusNumber;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Weapon_Reinforce_Success_1")] public GameObject Effect_Weapon_Reinforce_Success_1;
			[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect_Weapon_Reinforce_Success_2")] public GameObject Effect_Weapon_Reinforce_Success_2;
		}

		/// <summary>
		/// Stays null until this component has woken.
		/// </summary>
		public static EffectManager Instance;

		public AssetBundle UIPanelEffects = new AssetBundle();

		/// <summary>
		/// Holds inactive instances parented under this object. An entry destroyed elsewhere stays
		/// in the list until DestoryUnuseEffect clears it.
		/// </summary>
		private List<GameObject> unuseEffects = new List<GameObject>();

		void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Makes sure an instance of each effect of the skill is ready out of use.
		/// </summary>
		public void PrepareEffect(Metadata.Skill skill)
		{
			if (skill == null)
				return;

			// The four names are loaded from effect.unity3d. A name that yields no prefab is
			// skipped by the overload below.
			foreach (string effectName in new string[] { skill.CasterEffect, skill.TargetEffect, skill.EffectPack, skill.MainTargetEffect })
				PrepareEffect(ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", effectName));
		}

		public void PrepareEffect(GameObject prefab)
		{
			if (prefab != null)
				UnuseEffect(UseEffect(prefab));
		}

		/// <summary>
		/// Takes an unused instance of the prefab back into use, or makes a new one.
		/// </summary>
		public BaseEffect UseEffect(GameObject prefab)
		{
			for (int i = 0; i < unuseEffects.Count; ++i)
			{
				// A destroyed entry compares equal to null in Unity, so it is passed over here
				// without being removed.
				BaseEffect unused = unuseEffects[i] != null ? unuseEffects[i].GetComponent<BaseEffect>() : null;
				if (unused != null && unused.Prefab == prefab)
				{
					// The method returns right after removing, so the loop index never goes stale.
					unuseEffects.RemoveAt(i);
					// A pooled instance comes back still inactive and under this object. The
					// caller has to place and activate it.
					return unused;
				}
			}

			// The prefab must carry a BaseEffect on its root.
			BaseEffect effect = Instantiate(prefab).GetComponent<BaseEffect>();
			// The pool matches instances by this field, so it has to be the prefab passed in.
			effect.Prefab = prefab;
			return effect;
		}

		public void UnuseEffect(BaseEffect effect)
		{
			// Without this guard, one object could sit in the list twice and be handed out to two
			// users.
			if (unuseEffects.Contains(effect.gameObject))
				return;

			effect.gameObject.SetActive(false);
			effect.transform.SetParent(transform, false);
			unuseEffects.Add(effect.gameObject);
		}

		/// <summary>
		/// Destroys only what sits in the pool. Effects still in use are left alone.
		/// </summary>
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

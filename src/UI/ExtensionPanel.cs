/*
 * Lays out a region's extension stages as a row of enemy ships and shows the region's star
 * progress. Init stores the region and the number of cleared stages. OnLoaded then builds one ship
 * per extension entry, choosing a prefab by grade and marking cleared ones. CheckStarCnt sums
 * stars over the previous region's enemies, and GetEnemyShip gives index-checked access to the
 * built ships.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Message;
using Galrolio;

namespace UI
{
	[UIManager.UIAtt("ExtensionPanel")]
	public class ExtensionPanel : UI
	{
		[SerializeField]
		private GameObject NormalPrefab;
		[SerializeField]
		private GameObject SubBossPrefab;
		[SerializeField]
		private GameObject BossPrefab;
		[SerializeField]
		private RectTransform Center;
		[SerializeField]
		private Text Text;

		private List<GameObject> EnemyShipList = new List<GameObject>();
		private int ClearStage;
		private int CurRegionId;

		/// <summary>
		/// Returns null for any index outside the built list.
		/// </summary>
		public GameObject GetEnemyShip(int index)
		{
			if (index < 0)
				return null;

			if (index >= EnemyShipList.Count)
				return null;

			return EnemyShipList[index];
		}

		public void Init(int regionId,int extensionCnt)
		{
			// Region 0 returns at once with nothing built.
			if (regionId == 0)
				return;

			// After a failed battle, the panel moves two places earlier among its siblings, and
			// Unity UI draws earlier siblings beneath later ones.
			if (Scene.WorldmapScene.SceneOption.failType != Enums.Ingame.FailType.NotFail)
			{
				transform.SetSiblingIndex(transform.GetSiblingIndex() - 2);

			}
			
			CurRegionId = regionId;
					
			var data = Metadata.Extension.Extensions[regionId];
			int num = data.Count;

			float length = 160f;
			Vector3 position = Vector3.zero;
			float half = (num - 1) * 0.5f;
			position.x = -length * half;

			System.Collections.ArrayList templist = new System.Collections.ArrayList();
			ClearStage = extensionCnt;
			for (int i = 0; i < num; i++)
			{
				templist.Add(data[i]);
			}

			OnLoaded();

			int nowStar = 0;
			int needStar = 0;
			// Stars are counted for regionId minus one, so region 1001 counts region 1000.
			CheckStarCnt(regionId - 1, ref nowStar, ref needStar);
		}

		public void CheckStarCnt(int regionId, ref int curStar, ref int needStar)
		{
			// needStar starts at the RegionAll config value. It becomes 0 for 999 and uses Region1
			// to Region3 for 1000 to 1002.
			needStar = Config.BossStar.RegionAll;
			if (regionId == 999)
			{
				needStar = 0;
			}

			if (regionId == 1000)
			{
				needStar = Config.BossStar.Region1;
			}
			else if (regionId == 1001)
			{
				needStar = Config.BossStar.Region2;
			}
			else if (regionId == 1002)
			{
				needStar = Config.BossStar.Region3;
			}

			curStar = 0;
			System.Collections.ArrayList regionEnemys = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();
			for (int i = 0; i < regionEnemys.Count; ++i)
			{
				Metadata.RegionEnemy regionEnemy = regionEnemys[i] as Metadata.RegionEnemy;

				if (regionEnemy.Region != regionId)
					continue;

				int progress = global::Override.Achievements.ClearRegion.Instance.GetRecord(regionEnemy.Id);

				// Each enemy with a record of 1 or more adds the record minus 1, so 3 adds 2 and 1
				// adds nothing.
				if (progress >= 1)
				{
					curStar += progress - 1;
				}
			}

			// A needed count of 999 clears the text instead of showing progress.
			if (needStar == 999)
			{
				Text.text = string.Empty;
			}
			else
			{
				Text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 787)).GetSubstituteText(curStar, needStar);
			}
		}

		void OnLoaded()
		{
			var data = Metadata.Extension.Extensions[CurRegionId];
			int num = data.Count;

			float length = 160f;
			Vector3 position = Vector3.zero;
			// Ships sit 160 units apart and are centred on x = 0, so five ships land at -320,
			// -160, 0, 160 and 320.
			float half = (num - 1) * 0.5f;
			position.x = -length * half;

			for (int i = 0; i < num; i++)
			{
				GameObject shipObject;

				// The last ship always uses the boss prefab. The others use the normal prefab for
				// grade 0, the sub boss prefab for grade 1 and the boss prefab for any other
				// grade.
				if (i == num - 1) //last boss or final
				{
					shipObject = Instantiate(BossPrefab);
				}
				else if (data[i].Grade == 0)
				{
					shipObject = Instantiate(NormalPrefab);
				}
				else if (data[i].Grade == 1)
				{
					shipObject = Instantiate(SubBossPrefab);
				}
				else
				{
					shipObject = Instantiate(BossPrefab);
				}

				shipObject.SetActive(true);

				RectTransform rt = shipObject.GetComponent<RectTransform>();

				rt.SetParent(Center);
				rt.localPosition = position;
				rt.localScale = Vector3.one;

				position.x += length;

				var component = shipObject.GetComponent<ExtensionShip>();
				component.Init(data[i], i);

				// The first ClearStage ships are marked cleared, so 3 clears indices 0 to 2.
				if (ClearStage>i)
				{
					component.OnClear();
				}

				EnemyShipList.Add(shipObject);
			}

			// The clear flag is consumed once: it is reset, and a destroy effect plays on the ship
			// at ExtensionCount minus one.
			if (Scene.WorldmapScene.SceneOption.ExtensionClear == true)
			{
				Scene.WorldmapScene.SceneOption.ExtensionClear = false;
				var obj = GetEnemyShip(UserDataManager.Instance.ExtensionCount - 1);
				if (obj != null)
				{ 
					Effect.BaseEffect.CreateEffectFromPrefab(Scene.WorldmapScene.EffectAssetBundles.Effect_UI_CoinDestroy, obj, obj);
				}
			}
		}
	}
}

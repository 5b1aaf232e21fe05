/*
 * Lists star progress per region and shows the total-stars achievement reward. Init builds one
 * StarTotalInfo row per region from the RegionEnemy table, adding each enemy's earned and maximum
 * stars to its row, then calls RefreshStarReward. That method reads the totals from the TotalStars
 * achievement, toggles the reward button and rebuilds a coin preview of the reward card. Claiming
 * sends a RewardAchievement message; closing hides the panel and asks an open WorldMapPanel to
 * update its star reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UI
{
	[UIManager.UIAtt("StarTotalPanel")]
	public class StarTotalPanel : UI
	{
		[SerializeField] private StarTotalInfo	infoPrefab		= null;
		[SerializeField] GameObject				listParent		= null;	
		/// <summary>
		/// Keyed by region id; holds the rows Init created so a later Init can destroy them.
		/// </summary>
		[SerializeField] private Dictionary<int, StarTotalInfo> dicStar = new Dictionary<int, StarTotalInfo>();

		[SerializeField] private GameObject rewardPos = null;
		[SerializeField] private GameObject rewardBtn = null;
		[SerializeField] private Text rewardCntText = null;

		private GameObject coinObject;

		public override bool IsStackable()
		{
			return true;
		}

		public override void OnClickEscape()
		{
			OnClickBack();
		}

		/// <summary>
		/// Builds one StarTotalInfo per region; rows from an earlier Init are removed first, so
		/// calling Init again starts the counts over.
		/// </summary>
		public void Init()
		{
			// The template stays hidden; only its clones are shown.
			infoPrefab.gameObject.SetActive(false);

			foreach (KeyValuePair<int, StarTotalInfo> row in dicStar)
			{
				if (row.Value != null)
				{
					Destroy(row.Value.gameObject);
				}
			}
			dicStar.Clear();

			var metadatas = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();

			int scoreMax = 0;
			int score = 0;
			foreach (Metadata.RegionEnemy enemy in metadatas)
			{
				// Enemies with PER 0 get no row and add nothing.
				if (enemy.PER == 0)
				{
					continue;
				}

				StarTotalInfo tempInfo = null;
				if(!dicStar.TryGetValue(enemy.Region, out tempInfo))
				{
					tempInfo = Instantiate(infoPrefab) as StarTotalInfo;
					tempInfo.transform.SetParent(listParent.transform, false);
					tempInfo.gameObject.SetActive(true);
					tempInfo.Init(enemy);
					dicStar.Add(enemy.Region, tempInfo);
				}

				if(tempInfo == null)
				{
					continue;
				}

				int enemyStarLv = Override.Achievements.ClearRegion.Instance.GetRecord(enemy.Id);

				// Coin-figure enemies get a row but add no stars. Others add 3 to the row's max
				// and their record minus 1 to its count: a record of 4 adds 3, a record of 1 adds
				// 0, and 0 adds nothing.
				if (enemy.Figure != Enums.Region.FigureType.Coin)
				{
					scoreMax += 3;

					if(enemyStarLv >= 1)
					{
						score += enemyStarLv - 1;
						tempInfo.IncCnt(enemyStarLv - 1);
					}

					tempInfo.IncMaxCnt(3);
				}
  			}


			// Rows refresh only after every enemy is counted, so each shows its final totals.
			foreach(KeyValuePair<int, StarTotalInfo> data in dicStar)
			{
				data.Value.Refresh();
			}

			RefreshStarReward();
		}

		public void RefreshStarReward()
		{
			// Removes the previous preview so repeated refreshes don't stack coins under
			// rewardPos.
			if(coinObject != null)
			{
				Destroy(coinObject);
			}

			int count = Override.Achievements.TotalStars.Instance.GetSmartScore();
			int max = Override.Achievements.TotalStars.Instance.GetSmartMaxScore();

			rewardCntText.text = TableDataManager.GetMetadata<Metadata.Text>(
				new Metadata.Text.Key(Enums.TextCategory.System, 516)).
				GetSubstituteText(count, max);

			// The button is hidden while stars are missing or no reward is left, and shown again
			// once every star is earned.
			if(count < max || Override.Achievements.TotalStars.Instance.Metadata == null)
			{
				rewardBtn.SetActive(false);
            }
			else
			{
				rewardBtn.SetActive(true);
			}
			
			var metaData = Override.Achievements.TotalStars.Instance.Metadata;
			
			// Nothing to preview when the achievement has no metadata or its Reward id is 0.
			if(metaData == null || metaData.Reward == 0)
			{
				return;
			}
			
			var data = TableDataManager.GetMetadata<Metadata.Card>(metaData.Reward);
			ResourceManagerNew.Instance.Load(data);

			// CharType 0 is drawn as a character coin from generated card data; any other type is
			// drawn as an item coin.
			if (data.CharType == 0)
			{
				var coin = UIManager.Instance.Create<UICoin2D>(rewardPos.transform);

				var cardData = Data.Card.GenerateDataWithSchemaData(data.Id, 1);

				coin.Init(cardData);
				coin.LoadAsset();

				// A Button is added at runtime so tapping the preview opens the card's info panel.
				var coinButton = coin.gameObject.AddComponent<UnityEngine.UI.Button>();
				coinButton.onClick.AddListener(coin.OnClickInformation);

				// Kept so the next refresh can destroy this preview.
				coinObject = coin.gameObject;
			}
			else
			{
				var coin = UIManager.Instance.Create<UICoinItem>(rewardPos.transform);

				var cardData = Data.Item.GenerateDataWithSchemaData(data.Id);


				coin.Init(cardData);
				coin.LoadAsset();

				var coinButton = coin.gameObject.AddComponent<UnityEngine.UI.Button>();
				coinButton.onClick.AddListener(coin.OnClickInformation);

				coinObject = coin.gameObject;
			}
        }
		
		public override void RefreshUI()
		{
			base.RefreshUI();
			RefreshStarReward();
		}

		public void OnClickBack()
		{
            SyncAnimation.OnCloseAnim(this.gameObject, CallbackBackBtn);
        }

		/// <summary>
		/// Runs after the close animation ends.
		/// </summary>
		public void CallbackBackBtn()
		{
			UIManager.Instance.Hide<StarTotalPanel>();

			WorldMapPanel worldMapPanel = null;
			if(UIManager.Instance.TryGetPanel<WorldMapPanel>(out worldMapPanel))
			{
				worldMapPanel.StarReward();
			}
		}

		public void OnRewardBtn()
		{
			var message = new Message.Module.Synchronize.RewardAchievement()
			{
				Type = (int)Override.Achievements.TotalStars.Instance.Metadata.Type
			};

			Galrolio.Network.Write(message, true);
        }
	}
}

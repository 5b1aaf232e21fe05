/*
 * Drives the end-of-battle result screen. Init, or InitColony for colony fights, reads the game
 * mode and switches which reward, gold, experience, fame and star widgets are shown, then builds
 * one ClearPanelCharacterSlot per boarding character. Each frame, Update runs the timed
 * animations: stars appear one at a time, PVP rank points count up, and slots are enabled one
 * after another while the list scrolls to follow them. curMode, set by the init call, selects the
 * star, animation and scene-change behaviour. OnClickNext, or the auto-play timer, loads the scene
 * that matches the mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UI.Clear
{
	[UIManager.UIAtt("ClearPanel")]
	public class ClearPanel : UI
	{
		/// <summary>
		/// Seconds after the panel opens before the first star effect plays.
		/// </summary>
		private const float constStartTime = 1.2f;
		/// <summary>
		/// Seconds between one star effect and the next.
		/// </summary>
		private const float constEachTime = 0.2f;

		/// <summary>
		/// Played when the panel opens, at topEffPos in most modes or on the panel itself in the
		/// modes that hide the reward area.
		/// </summary>
		[SerializeField]
		Effect.BaseEffect effectPrefap;
		[SerializeField]
		float clearTime;

		[SerializeField]
		GameObject nextButton;

		[SerializeField]
		Transform topEffPos;
		[SerializeField]
		Transform centerPos;

		[SerializeField]
		GameObject acquireParent;
		[SerializeField]
		GameObject acquireItemParent;
		[SerializeField]
		GameObject coinParent;
		[SerializeField]
		GameObject acquireText;
		[SerializeField]
		GameObject goldExpParent;
		[SerializeField]
		UIImageText gold;
		[SerializeField]
		GameObject goldImage;

		[SerializeField]
		GameObject acquireExp;
		[SerializeField]
		Transform expUpList;


		[SerializeField]
		ClearPanelCharacterSlot characterSlotPrefap;
		[SerializeField]
		UIImageText maxLevelText;
		[SerializeField]
		Effect.BaseEffect levelUpEffectFile;
		/// <summary>
		/// Inactive runtime copy made in Awake. Character slots reach it through the panel and
		/// clone it for their level-up effect, so the panel's Awake must run before any slot levels
		/// up.
		/// </summary>
		public Effect.BaseEffect levelUpEffectPrefap;
		[SerializeField]
		Effect.BaseEffect[] StarEffects;
		[SerializeField]
		Effect.BaseEffect[] StarGetEffects;
		[SerializeField]
		GameObject[] StarPoses;
		[SerializeField]
		GameObject StarShadow;
		[SerializeField]
		GameObject GoogleLeaderBoard;

		[SerializeField]
		GameObject FameObj;
		[SerializeField]
		UIImageText FameMaxNum;
		[SerializeField]
		UIImageText FameCurNum;
		[SerializeField]
		Util.TableText FameText;
		[SerializeField]
		Image FameSprite;
		[SerializeField]
		Image FameGuage;

		[SerializeField]
		GameObject SpeedUp;

		[SerializeField]
		GameObject StarPosesMain;
		/// <summary>
		/// Rank points per second. It is set so the whole gain counts up in about 1/0.6 ≈ 1.67 s: a
		/// gain of 30 gives 18 per second.
		/// </summary>
		float wantedPointSpeed;
		float nowWantedPoint;
		/// <summary>
		/// Rank id last shown. A change of id triggers the level-up effect on the fame icon.
		/// </summary>
		int lastWantedPointGrade;
		float targetWantedPoint;

		float clearTimer;

		Enums.Ingame.GameMode curMode;
		object rewardData;

		//별효과용
		int oldStarCnt;
		/// <summary>
		/// The star animation stops when oldStarCnt reaches this count, so effects play for indices
		/// oldStarCnt-1 up to destStarCnt-2.
		/// </summary>
		int destStarCnt;

		float starStartTimer;
		float starEachTimer;

		/// <summary>
		/// Filled by Init in slot order. Update enables them one at a time, starting from curSlot.
		/// </summary>
		private List<ClearPanelCharacterSlot> characterSlots = new List<ClearPanelCharacterSlot>();
		int curSlot;
		float slotTimer;
		/// <summary>
		/// Seconds given to each slot. 4.5 s is split across the boarding characters, so 3
		/// characters get 1.5 s each. It also sets how fast the list scrolls.
		/// </summary>
		float slotLevelUpTime;
		/// <summary>
		/// Row height in list units. SetPos uses it to turn a slot index into a scroll offset.
		/// </summary>
		[SerializeField]
		float height = 39;

		/// <summary>
		/// Counts seconds while super auto-play is on. Every 3 s it presses Next.
		/// </summary>
		float AutoPlayTime;

		/// <summary>
		/// Set by OnListClick. It stops the list from following the slots, but the slots still
		/// animate.
		/// </summary>
		bool skipChracterLevelUpDirection;

		[SerializeField]
		ScrollRect scrollMask;
		[SerializeField]
		RectTransform list;

		/// <summary>
		/// Set by SetPos once the list is taller than the mask. From then on Update eases list.y
		/// toward moveTarget.
		/// </summary>
		bool moveToTarget;
		float moveTarget;

		void Awake()
		{
			// The copy is kept inactive so it only serves as a template for the slots' level-up
			// effect.
			levelUpEffectPrefap = Instantiate(levelUpEffectFile);
			levelUpEffectPrefap.gameObject.SetActive(false);

			SpeedUp.SetActive(false);
		}

		public void SetGold(int g)
		{
			this.gold.SetNum(g);
		}
		/// <summary>
		/// Only normal region battles use this. The stored record becomes the starting star count,
		/// with a minimum of 1, and stars already earned are placed at once without animation.
		/// </summary>
		public void StarSetting(int regionId, int curStarCnt)
		{
			if (curMode==Enums.Ingame.GameMode.RegionBattleNormal)
			{
				destStarCnt = curStarCnt;
				oldStarCnt = Override.Achievements.ClearRegion.Instance.GetRecord(regionId);
				if (oldStarCnt<=0)
				{
					oldStarCnt = 1;
				}
				
				// With a record of 2 this places StarGetEffects[0] only. UpdateStar later animates
				// index 1 and onward up to destStarCnt-2.
				for (int i=0; i<(oldStarCnt-1); ++i)
				{
					Effect.BaseEffect.CreateEffectFromPrefab(StarGetEffects[i].gameObject, StarPoses[i], StarPoses[i]);
				}
				
				StarShadow.SetActive(true);
			}
		}

		/// <summary>
		/// Only normal region and colony modes animate stars. After constStartTime seconds, one
		/// effect plays every constEachTime seconds. For example, oldStarCnt 1 and destStarCnt 4
		/// play indices 0, 1 and 2 at about 1.4 s, 1.6 s and 1.8 s.
		/// </summary>
		void UpdateStar()
		{
			if (curMode==Enums.Ingame.GameMode.RegionBattleNormal || curMode==Enums.Ingame.GameMode.Colony)
			{
				starStartTimer += Time.deltaTime;

				if (starStartTimer > constStartTime)
				{
					starEachTimer += Time.deltaTime;
					
					if (starEachTimer > constEachTime)
					{
						// Resetting to zero, not subtracting, drops any leftover time, so each
						// star waits at least a full interval.
						starEachTimer = 0;
						
						if (oldStarCnt < destStarCnt)
						{
							Effect.BaseEffect.CreateEffectFromPrefab(StarEffects[oldStarCnt-1].gameObject, StarPoses[oldStarCnt-1], StarPoses[oldStarCnt-1]);
							
							oldStarCnt += 1;
						}
					}
				}
			}
		}
		/// <summary>
		/// Counts rank points up toward targetWantedPoint at wantedPointSpeed per second and plays
		/// the level-up effect when the rank id changes. Below the lowest rank the gauge counts from
		/// zero and no grade is recorded.
		/// </summary>
		void UpdateWantedPoint()
		{
			if (nowWantedPoint<targetWantedPoint)
			{
				nowWantedPoint += Time.deltaTime*wantedPointSpeed;
				
				// Clamping stops the count exactly at the target, so the last frame shows the true
				// total.
				if (nowWantedPoint>=targetWantedPoint)
				{
					nowWantedPoint = targetWantedPoint;
				}
				
				Metadata.WantedRank rank = Metadata.WantedRank.CurWantedRank((int)nowWantedPoint);
				if (rank!=null)
				{
					FameCurNum.SetNum((int)nowWantedPoint);
					FameText.Init(rank.Name);
					FameSprite.sprite = rank.IconAsset;
				}
				Metadata.WantedRank nextRank = Metadata.WantedRank.NextWantedRank((int)nowWantedPoint);
				if (nextRank!=null)
				{
					FameMaxNum.transform.parent.gameObject.SetActive(true);

					FameMaxNum.SetNum(nextRank.WantedPoint);
					float rankPoint = rank!=null ? rank.WantedPoint : 0;
					// The gauge shows progress within the current rank. With rank at 100, next
					// rank at 200 and 150 points, the fill is 0.5.
					FameGuage.fillAmount = (nowWantedPoint-rankPoint)/(nextRank.WantedPoint-rankPoint);
				}
				else
				{
					FameMaxNum.transform.parent.gameObject.SetActive(false);

					FameGuage.fillAmount = 1;
				}

				if (rank!=null && lastWantedPointGrade!=rank.Id)
				{
					Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Level_Up", FameSprite.gameObject, FameSprite.gameObject);
				}
				if (rank!=null)
					lastWantedPointGrade = rank.Id;
			}
		}

		/// <summary>
		/// Sets up colony mode without reading InGameScene: it shows gold and the Next button,
		/// hides the reward text and experience, and animates star stars.
		/// </summary>
		public void InitColony(int star)
		{
			UIManager.Instance.Hide<SimpleCardInfoPanel>();

			acquireParent.SetActive(true);
			Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);

			goldExpParent.SetActive(true);
			nextButton.SetActive(true);

			acquireText.SetActive(false);
			acquireExp.SetActive(false);

			curMode = Enums.Ingame.GameMode.Colony;
			
			// One is added because the animation stops one short of destStarCnt: star 3 gives a
			// destStarCnt of 4, and effects play at indices 0, 1 and 2.
			destStarCnt = star+1;
			oldStarCnt = 0;

			if (oldStarCnt<=0)
			{
				oldStarCnt = 1;
			}
			
			for (int i=0; i<(oldStarCnt-1); ++i)
			{
				Effect.BaseEffect.CreateEffectFromPrefab(StarGetEffects[i].gameObject, StarPoses[i], StarPoses[i]);
			}
			
			StarShadow.SetActive(true);

			Vector3 locPos = StarPosesMain.transform.localPosition;
			StarPosesMain.transform.localPosition = locPos;

			// The Next button is reparented to the panel and centred horizontally, keeping its
			// vertical position.
			nextButton.transform.parent = this.transform;
			Vector3 nextButtonPos = nextButton.transform.localPosition;
			nextButtonPos.x = 0;
			nextButton.transform.localPosition = nextButtonPos;
		}

		/// <summary>
		/// Takes the mode from InGameScene and configures the widgets for it. clearedRegionData is
		/// cast by mode: RegionEnemy for normal battles and Extension for extension battles.
		/// LogBook, Tutorial, Colosseum and Unknown return early, so they skip the max-level text
		/// at the end.
		/// </summary>
		public void Init(object clearedRegionData = null, object rewardData = null, int accExp = 0, int accGold = 0, int wantedPointTemp=0)
		{
			UIManager.Instance.Hide<SimpleCardInfoPanel>();
			curMode = Scene.InGameScene.Instance.CurMode;
			this.rewardData = rewardData;

			// A Card reward is shown as a UICoin2D and an Item reward as a UICoinItem, each placed
			// under coinParent at zero offset and unit scale. Any other non-null reward only turns
			// the acquire text on.
			if (rewardData == null) 
			{
				acquireText.SetActive(false);
				coinParent.gameObject.SetActive (false);
			}
			else 
			{
				acquireText.SetActive(true);

				if (rewardData is Data.Card) 
				{
					var coin = UIManager.Instance.Create<UICoin2D> ();
					coin.Init (rewardData as Data.Card, true);
					coin.LoadAsset ();
					coin.transform.SetParent (coinParent.transform);
					coin.transform.localPosition = Vector3.zero;
					coin.transform.localScale = Vector3.one;
					goldImage.SetActive (false);
				}
				else if (rewardData is Data.Item) 
				{
					var item = UIManager.Instance.Create<UICoinItem> ();
					item.Init (rewardData as Data.Item);
					item.LoadAsset ();
					item.transform.SetParent (coinParent.transform);
					item.transform.localPosition = Vector3.zero;
					item.transform.localScale = Vector3.one;
					goldImage.SetActive (false);
				}
			}


			if (curMode==Enums.Ingame.GameMode.RegionBattleNormal)
			{
				acquireParent.SetActive(true);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);
				Metadata.RegionEnemy regionEnemy = clearedRegionData as Metadata.RegionEnemy;
				// Coin-figure regions show only the centred reward and the leaderboard button.
				// Other regions list gold and one experience slot per boarding character.
				if (regionEnemy.Figure==Enums.Region.FigureType.Coin)
				{
					acquireParent.SetActive(true);
					acquireItemParent.transform.parent = centerPos;
					Vector3 pos = acquireItemParent.transform.localPosition;
					pos.x = 0;
					acquireItemParent.transform.localPosition = pos;
					
					goldExpParent.SetActive(true);
					acquireExp.SetActive(false);

					// Turning the object off and then on makes Unity run its disable and enable
					// callbacks again.
					GoogleLeaderBoard.SetActive(false);
					GoogleLeaderBoard.SetActive(true);
				}
				else
				{
					gold.SetNum(accGold);

					slotLevelUpTime = 4.5f/UserDataManager.Instance.BoardingCharacterDatas.Count;
					
					foreach (var characterData in UserDataManager.Instance.BoardingCharacterDatas)
					{
						var characterSlot = Instantiate<ClearPanelCharacterSlot>(characterSlotPrefap);
						// ExpUpTime is assigned before Init because the slot's Init divides the
						// gained experience by it.
						characterSlot.ExpUpTime = slotLevelUpTime;
						characterSlot.Init(characterData.Value.Data, accExp);
						characterSlot.transform.SetParent(expUpList, false);
						characterSlot.gameObject.SetActive(true);
						
						characterSlots.Add(characterSlot);
					}
					
				}
				// The speed-up marker appears only for non-coin regions while Region2X is on.
				if (regionEnemy.Figure!=Enums.Region.FigureType.Coin && GlobalSave.Instance.Region2X)
				{
					SpeedUp.SetActive(true);
				}
			}
			else if (curMode==Enums.Ingame.GameMode.RegionBattleExtension)
			{
				acquireParent.SetActive(true);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);

				// Gold and experience come from the extension's own values, not from the
				// accumulated arguments.
				Metadata.Extension extension = clearedRegionData as Metadata.Extension;
				gold.SetNum(extension.Gold);
				
				slotLevelUpTime = 4.5f/UserDataManager.Instance.BoardingCharacterDatas.Count;
				
				foreach (var characterData in UserDataManager.Instance.BoardingCharacterDatas)
				{
					var characterSlot = Instantiate<ClearPanelCharacterSlot>(characterSlotPrefap);
					characterSlot.ExpUpTime = slotLevelUpTime;
					characterSlot.Init(characterData.Value.Data, extension.EXP);
					characterSlot.transform.SetParent(expUpList, false);
					characterSlot.gameObject.SetActive(true);
					
					characterSlots.Add(characterSlot);
				}
			}
			else if (curMode==Enums.Ingame.GameMode.RegionBattlePVP)
			{
				FameObj.SetActive(true);

				// The count starts at the points held before the battle, found by subtracting this
				// battle's gain, so the gauge animates the gain up to the current total.
				nowWantedPoint = UserDataManager.Instance.WantedPoint-wantedPointTemp;
				targetWantedPoint = UserDataManager.Instance.WantedPoint;

				wantedPointSpeed = ((float)targetWantedPoint-(float)nowWantedPoint)*0.6f;

				Metadata.WantedRank rank = Metadata.WantedRank.CurWantedRank((int)nowWantedPoint);
				// Below the lowest rank no grade is recorded and the gauge counts from zero.
				if (rank!=null)
				{
					lastWantedPointGrade = rank.Id;
					FameCurNum.SetNum((int)nowWantedPoint);
					FameText.Init(rank.Name);
					FameSprite.sprite = rank.IconAsset;
				}
				Metadata.WantedRank nextRank = Metadata.WantedRank.NextWantedRank((int)nowWantedPoint);
				if (nextRank!=null)
				{
					FameMaxNum.SetNum(nextRank.WantedPoint);
					float rankPoint = rank!=null ? rank.WantedPoint : 0;
					FameGuage.fillAmount = (nowWantedPoint-rankPoint)/(nextRank.WantedPoint-rankPoint);
				}

				acquireParent.SetActive(true);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);

				gold.SetNum(accGold);

				slotLevelUpTime = 4.5f/UserDataManager.Instance.BoardingCharacterDatas.Count;
				
				foreach (var characterData in UserDataManager.Instance.BoardingCharacterDatas)
				{
					var characterSlot = Instantiate<ClearPanelCharacterSlot>(characterSlotPrefap);
					characterSlot.ExpUpTime = slotLevelUpTime;
					characterSlot.Init(characterData.Value.Data, accExp);
					characterSlot.transform.SetParent(expUpList, false);
					characterSlot.gameObject.SetActive(true);
					
					characterSlots.Add(characterSlot);
				}
			}
			else if (curMode==Enums.Ingame.GameMode.LogBook)
			{
				// LogBook hides all reward UI. Update then waits clearTime seconds before loading
				// the logbook scene.
				acquireParent.SetActive(false);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, this.gameObject);
				goldExpParent.SetActive(false);
				nextButton.SetActive(false);
				acquireExp.SetActive(false);
				return;
			}
			else if (curMode==Enums.Ingame.GameMode.Tutorial)
			{
				acquireParent.SetActive(false);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, this.gameObject);
				goldExpParent.SetActive(false);
				nextButton.SetActive(false);
				acquireText.SetActive(false);
				acquireExp.SetActive(false);
				return;
			}
			else if (curMode == Enums.Ingame.GameMode.Colosseum)
			{
				acquireParent.SetActive(false);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, this.gameObject);
				nextButton.SetActive(true);
				nextButton.transform.parent = this.transform;
				Vector3 nextButtonPos = nextButton.transform.localPosition;
				nextButtonPos.x = 0;
				nextButton.transform.localPosition = nextButtonPos;
				goldExpParent.SetActive(false);
				acquireText.SetActive(false);
				acquireExp.SetActive(false);
				return;
			}
			else if (curMode == Enums.Ingame.GameMode.Hgihkurd)
			{
				// rewardData is used here as a PirateCoinOpenPanel. It is moved to the sibling
				// right after this panel so it draws above it, and Update leaves for PortScene
				// once it no longer refers to a live panel.
				acquireParent.SetActive(false);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);
				goldExpParent.SetActive(false);
				nextButton.SetActive(false);
				acquireText.SetActive(false);
				acquireExp.SetActive(false);
				(rewardData as PirateCoinOpenPanel).transform.SetSiblingIndex(transform.GetSiblingIndex () + 1);
			}
			else if (curMode == Enums.Ingame.GameMode.Unknown)
			{
				acquireParent.SetActive(false);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, this.gameObject);
				goldExpParent.SetActive(false);
				nextButton.SetActive(false);
				acquireText.SetActive(false);
				acquireExp.SetActive(false);
				return;
			}
			else if (curMode == Enums.Ingame.GameMode.Arena)
			{
				// Arena shows the reward centred with gold but no experience list, like a
				// coin-figure region.
				acquireParent.SetActive(true);
				Effect.BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, topEffPos.gameObject);
				
				acquireParent.SetActive(true);
				acquireItemParent.transform.parent = centerPos;
				Vector3 pos = acquireItemParent.transform.localPosition;
				pos.x = 0;
				acquireItemParent.transform.localPosition = pos;
				
				goldExpParent.SetActive(true);
				acquireExp.SetActive(false);
			}

			// The cap shown here is the same pirate level that the slots clamp levels to.
			if (UserDataManager.Instance.UserLevelData != null)
			{
				maxLevelText.SetNum(UserDataManager.Instance.UserLevelData.PiratesLv);
			}
		}


		/// <summary>
		/// Star and rank animations run first, then auto-play, then the slot sequence or the
		/// logbook timer.
		/// </summary>
		void Update() 
		{
			UpdateStar();
			UpdateWantedPoint();

			if (GlobalSave.Instance.SuperAutoPlay)
			{
				AutoPlayTime += Time.deltaTime;

				if (AutoPlayTime>3)
				{
					AutoPlayTime = 0;
					OnClickNext();
				}
			}

			// This load request is made on every frame in which the condition holds.
			if (curMode == Enums.Ingame.GameMode.Hgihkurd && rewardData as PirateCoinOpenPanel == null)
			{
				Scene.Base.Option sceneOption = null;
				SceneManager.Instance.LoadScene<Scene.PortScene>(sceneOption);
			}

			if (!skipChracterLevelUpDirection)
			{
				if (moveToTarget)
				{
					// Each frame the list's y moves toward moveTarget by a fraction of the
					// remaining distance. With slotLevelUpTime 1.5 that fraction is
					// deltaTime*1.33, so the move takes roughly the time of one slot.
					list.localPosition = Vector3.up*Mathf.Lerp(list.localPosition.y, moveTarget, Time.deltaTime*2/slotLevelUpTime);
				}
			}

			// Slots run in sequence while the experience area is active. The leftover of slotTimer
			// carries over, so the timing stays regular at any frame rate. Enabling a slot's
			// component starts its own gain animation, and the list scrolls to keep the next row
			// in view.
			if (acquireExp.activeSelf)
			{
				if (curSlot<characterSlots.Count)
				{
					slotTimer+=Time.deltaTime;
					if (slotTimer>=characterSlots[curSlot].ExpUpTime)
					{
						slotTimer -= characterSlots[curSlot].ExpUpTime;
						characterSlots[curSlot].enabled = true;
						if (!skipChracterLevelUpDirection)
						{
							SetPos(curSlot+1);
						}
						curSlot++;
					}
				}
			}
			else if (curMode==Enums.Ingame.GameMode.LogBook)
			{
				// clearTimer is not reset, so the scene load is requested again on each frame
				// after clearTime has passed.
				clearTimer+=Time.deltaTime;
				if (clearTimer<clearTime)
				{
					return;
				}
				Scene.InGameScene.LogbookClearIniter.ClearLogbookTypeSceneLoad();
			}
		}

		/// <summary>
		/// Picks the scene that follows the result by mode. Region and PVP go to the world map,
		/// extension also flags the extension clear, Colosseum and Arena open their popup in the
		/// port, and colony returns to the map with the target guild. Other modes do nothing here.
		/// </summary>
		public void OnClickNext()
		{
			if (curMode == Enums.Ingame.GameMode.RegionBattleNormal || curMode == Enums.Ingame.GameMode.RegionBattlePVP)
			{
				Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
				SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
			}
			else if (curMode == Enums.Ingame.GameMode.RegionBattleExtension)
			{
				Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
				Scene.WorldmapScene.SceneOption.ExtensionClear = true;
				SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
			}
			else if (curMode == Enums.Ingame.GameMode.Colosseum)
			{
				Scene.PortScene.Option portOption = new Scene.PortScene.Option();
				portOption.colosseumPopup = true;
				SceneManager.Instance.LoadScene<Scene.PortScene>(portOption);
				// Boarding characters are refreshed after the port load is requested, for the
				// modes that return to the port.
				UserDataManager.Instance.OnRefreshBordingCharacters ();
			}
			else if (curMode == Enums.Ingame.GameMode.Arena)
			{
				Scene.PortScene.Option portOption = new Scene.PortScene.Option();
				portOption.arenaPopup = true;
				SceneManager.Instance.LoadScene<Scene.PortScene>(portOption);
				UserDataManager.Instance.OnRefreshBordingCharacters ();
			}
			else if (curMode==Enums.Ingame.GameMode.Colony)
			{
				Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
				// The target guild is copied only when the battle carried PVP options.
				if (Scene.InGameScene.SceneOption.PVP!=null)
				{
					Scene.WorldmapScene.SceneOption.Colony_TargetGuildNo = Scene.InGameScene.SceneOption.PVP.Guild_No;
				}
				Scene.WorldmapScene.SceneOption.Colony = true;
				SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
			}
		}

		public void OnListClick()
		{
			skipChracterLevelUpDirection = true;
		}
		
		/// <summary>
		/// Opens a detail popup matching the reward type. Rewards that are neither Card nor Item do
		/// nothing.
		/// </summary>
		public void OnClickReward()
		{
			if (rewardData is Data.Card)
			{
				var ui = UIManager.Instance.Show<SimpleCardInfoPanel>();

				ui.InitClientPirate(rewardData as Data.Card, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
			}
			else if (rewardData is Data.Item)
			{
				var ui = UIManager.Instance.Show<SimpleCardInfoPanel>();
				ui.Init(rewardData as Data.Item, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
			}
		}
		
		/// <summary>
		/// Scrolls so that row pos+1 sits at the bottom of the mask. With height 39, a mask of 156
		/// and a list of 400, pos 3 gives (5*39)-156 = 39. The offset is limited to 400-156 = 244.
		/// If the offset is negative, or the list fits within the mask, the list snaps back to the
		/// top instead.
		/// </summary>
		void SetPos(int pos)
		{
			float posHeight = (pos+2)*height;
			float maskHeight = scrollMask.transform.GetComponent<RectTransform>().rect.height;
			posHeight -= maskHeight;

			float listHeight = list.transform.GetComponent<RectTransform>().rect.height;

			if (posHeight < 0 || listHeight < maskHeight)
			{
				list.localPosition = Vector3.zero;
			}
			else
			{
				moveToTarget = true;
				if (posHeight >= listHeight - maskHeight)
				{
					posHeight = listHeight - maskHeight;
				}
				moveTarget = posHeight;
			}
		}


        /// <summary>
        /// Opens an OK/Cancel popup. Button 0 submits the coin-mode score and button 1 opens the
        /// leaderboard list. Both sign in to the main platform first when needed and act only if
        /// that sign-in succeeds.
        /// </summary>
        public void OnGoogleLeaderBoard()
		{
			UIPopup ui = UIManager.Instance.Create<UIPopup>();
			global::UI.Popup.DefualtPopupStyle popup = ui.Init(UIPopup.PopupStyle.CommonOkCancel);
			popup.SetText(0, Enums.TextCategory.System, 641);
			popup.AddButtonEvent(0, () => 
			                     {
				Util.Debug.Log("OnLeaderBoard");
				if (AuthenticationManager.MainPlatform.GetState() != AuthenticationManager.Platform.State.SignIned)
				{
					AuthenticationManager.Instance.SignInMainPlatform((success) => 
				    {
						if (success)
							GooglePlayManager.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID", GlobalSave.Instance.GetCoinModeScore ());
					});
				}
				else
				{
					GooglePlayManager.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID", GlobalSave.Instance.GetCoinModeScore ());
				}
			}, true);
			
			popup.AddButtonEvent(1, () =>
			{
				if (AuthenticationManager.MainPlatform.GetState() != AuthenticationManager.Platform.State.SignIned)
				{
					AuthenticationManager.Instance.SignInMainPlatform((success) => 
			           {
						if (success)
							GooglePlayManager.Instance.ShowLeaderBoardsUI();
					});
				}
				else
				{
					GooglePlayManager.Instance.ShowLeaderBoardsUI();
				}
			}, true);
		}
	}
}

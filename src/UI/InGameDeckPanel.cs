/*
 * Drives the in-battle HUD: a scrollable deck of character card slots, a row of spell slots, and
 * gauges for gunpowder, spell mana, fever, PvP kills, colosseum score and a plunder countdown.
 * Init (ship battles) or InitColosseum (preset battles) builds the slots and must run first,
 * because Init supplies the cannon and CurrentShip. After that, FixedUpdate re-filters the deck
 * and eases the displayed gauges toward values held in UserDataManager. The slots list, the
 * culling filter and the gunpowder dimming flag are shared by the deck and gunpowder code.
 * Back-button exits pick a scene load or a server message according to the current game mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scene;
using Schema;
using Text = Metadata.Text;
using EnumTextCategory = Enums.TextCategory;
using Schema.Data;
using static Enums.Ingame;
using UI;
using Galrolio;
using Message.Module.Play;
using Message.Module.Guild;

namespace UI
{
	/// <summary>
	/// Temp version of game UI
	/// </summary>
	[UIManager.UIAtt("InGameDeckPanel")]
	public class InGameDeckPanel : UI
	{
		/// <summary>
		/// Set only by Init. It stays null on the InitColosseum path, and RefreshDeck uses that
		/// null to switch from sector-based filtering to roster-based filtering.
		/// </summary>
		public ShipMap CurrentShip;

		[SerializeField]
		GameObject moveButton;
		[SerializeField]
		GameObject backButton;

		[SerializeField]
		GameObject Tip;
		[SerializeField]
		Util.TableText TipText;

		[SerializeField]
		public GameObject ResistanceImage;

		/// <summary>
		/// Taken from the ship in Init. It is null before that, so CannonSlotChange, SlotViewChange
		/// and OnCannonModeClick need Init to have run; FixedUpdate checks for null itself.
		/// </summary>
		private CharacterCannon cannon;

		[SerializeField]
		GameObject AutoPlay;

		[SerializeField]
		GameObject autoPlayOn;

		[SerializeField]
		GameObject autoPlayOff;


		public int BlockCannonChange;

		[SerializeField]
		GameObject StarPanel;
		[SerializeField]
		GameObject[] StarList;

		//콜로세움, 아레나 점수판
		[SerializeField]
		GameObject[] ColoAllyGuage;
		[SerializeField]
		GameObject[] ColoEnemyGuage;
		[SerializeField]
		UnityEngine.UI.Text allyNick;
		[SerializeField]
		UnityEngine.UI.Text enemyNick;


		#region 슬롯 관련
		[SerializeField]
		GameObject SlotChange; //F1 분수모드 -> 점사모드로 바뀜

		[SerializeField]
		UIImageText SlotCnt;
		[SerializeField]
		UIImageText SlotMax;

		[SerializeField]
		GameObject SlotText;
		#endregion

		[SerializeField]
		GameObject SpellDeck;

		[SerializeField]
		Image SpellGuage;

		[SerializeField]
		UIImageText SpellMana;
		[SerializeField]
		UIImageText SpellManaMax;

		/// <summary>
		/// Displayed mana. It starts at MaxSpellMana in Init and moves one unit per FixedUpdate
		/// toward UserDataManager.SpellMana.
		/// </summary>
		int CurSpellMana;

		[SerializeField]
		GameObject PvpExitTip;
		[SerializeField]
		Util.TableText PvpTipText;

		[SerializeField]
		GameObject autoTip;

		[SerializeField]
		GameObject[] chattingNewMarks;

		[SerializeField]
		GameObject[] chattingButtons;

		#region 피버 관련
		[SerializeField]
		Image FeverGuage;
		[SerializeField]
		Animator FeverAni;
		[SerializeField]
		GameObject FeverGameObj;
		[SerializeField]
		GameObject FeverEffect;

		/// <summary>
		/// Smoothed fever value. Each FixedUpdate moves it 20% of the remaining gap toward
		/// FeverCnt.
		/// </summary>
		float Fever;
		#endregion

		#region PvpKill 관련

		[SerializeField]
		Image PvpKillGuage;
		[SerializeField]
		GameObject PvpKillGameObj;

		[SerializeField]
		GameObject PvpWin;
		[SerializeField]
		GameObject PvpPerfect;

		/// <summary>
		/// Recounted every PvP step as the number of enemy-team characters still in the enemy
		/// ship's navi stage, so it counts enemies remaining, not kills.
		/// </summary>
		float PvpKill;
		/// <summary>
		/// Enemy-team count taken once in Init. It is the baseline that PvpKill is divided by.
		/// </summary>
		float PvpKillMax;


		#endregion

		[SerializeField]
		GameObject SpellChange;
		[SerializeField]
		UnityEngine.UI.Text FPS;

		[SerializeField]
		GameObject PlunderPanel;
		[SerializeField]
		UnityEngine.UI.Text leftTimeText;
		/// <summary>
		/// Holds a deadline, not a start time: the moment InitPlunder ran plus
		/// Config.WorldmapPvP.Timelimit seconds.
		/// </summary>
		System.DateTime BeginTime;
		bool isClosed = false;
		bool isPlunder = false;
		#region 대포알 땜시트 퓨전

		[SerializeField]
		GameObject GunpowderIcon;
		[SerializeField]
		GameObject GunpowderNowPos;
		[SerializeField]
		List<GameObject> listGunpowder = new List<GameObject>();
		[SerializeField]
		List<GameObject> backGunPowder = new List<GameObject>();
		Animator gunpowderAni;
		[SerializeField]
		GameObject GunpowderTip;
        [SerializeField]
        GameObject CannonCost;
		[SerializeField]
		GameObject ColosseumScore;

		/// <summary>
		/// Value currently drawn by RefreshCannonCost. GunpowderUpdate steps it toward
		/// destGunpowder.
		/// </summary>
		int curGunpowder;
		/// <summary>
		/// Target gunpowder. SetDestGunpowder changes only this value, so the display animates
		/// toward it instead of jumping.
		/// </summary>
		int destGunpowder;

        public bool visibleGunpowderTip = true;

        public ColonyScorePanel ColonyScore;

		/// <summary>
		/// True while the slot images are dimmed. RefreshCannonCost checks it so the tint loop over
		/// every slot image runs only when the cost crosses 100.
		/// </summary>
		bool disableChacaters = false;

		/// <summary>
		/// Last mana value drawn. SpellManaUpdate skips redrawing while CurSpellMana equals it.
		/// </summary>
		int prevSpellMana;

		int class_eastereggCnt = 0;

		[SerializeField]
		GameObject classEasterEgg;

		[SerializeField]
		GameObject ColonyObjStar;
		[SerializeField]
		GameObject[] ColonyStarList;
		#endregion

        #region 편성관련

        [SerializeField]
		[Header("Deck")]
		public Transform DeckSelecterParent;
		[SerializeField]
		Material grayscaleMaterial;
		[SerializeField]
		UIInGameDeckSlot slotPrefab;
		[SerializeField]
		public Util.UUIOverScrollRecter ScrollRect;

		[SerializeField]
		Toggle[] cullingToglles;
		[SerializeField]
		Image[] cullingImages;

		/// <summary>
		/// The integer values are used as indexes into cullingToglles and cullingImages, so both
		/// arrays must follow this order: Red 0, Blue 1, Green 2, Gray 3, All 4, Favorite 5.
		/// </summary>
		public enum CullingType { Red = 0, Blue, Green, Gray, All, Favorite }

		CullingType culling = CullingType.All;

		Animator deckAnimator;
		Animator spelldeckAnimator;
		List<UIInGameDeckSlot> slots = new List<UIInGameDeckSlot>();

		/// <summary>
		/// Lets ShowDeck and HideDeck play their slide animations only when the state actually
		/// changes.
		/// </summary>
		bool isShowDeck = false;

		public bool IsOpendInfo;
		#endregion

		#region 스펠관련

		[SerializeField]
		UIInGameSpellSlot slotPrefab_Spell;
		List<UIInGameSpellSlot> spellSlots = new List<UIInGameSpellSlot>();

		#endregion

		/// <summary>
		/// Turns on the colony star display. Init calls this for Colony PvP.
		/// </summary>
		public void InitColony()
		{
			ColonyObjStar.SetActive(true);
		}
		/// <summary>
		/// Hides the exit tip and starts the plunder countdown at the same time.
		/// </summary>
		public void OffPvpExitTip()
		{
			PvpExitTip.SetActive(false);
			InitPlunder();
		}

		#region UI
		/// <summary>
		/// Stacked UI의 경우 true. Stack해서 여러개 붙을 수 있음.
		/// 여러개의 UI가 Stack되어 있을 때, ESC키를 누르면 맨 위의 UI를 닫아준다.
		/// 만약 여러개의 UI가 보여지고 있더라도, 스스로 구분을 짓고 싶다면 false를 리턴해주고 OnClickEscape에 닫아줄 코드를 넣어주면 된다.
		/// </summary>
		/// <returns>Stacked UI의 경우 true. Stack해서 여러개 붙을 수 있음.</returns>
		public override bool IsStackable()
		{
			return true;    // 스택되는 UI가 아닐 경우 false
		}

		public override void OnClickEscape()
		{
			OnBackButtonClick();
		}

		#endregion

		#region KillCount
		/// <summary>
		/// Returns the percentage of the starting enemies that are gone. Example: PvpKillMax 8 with
		/// 2 remaining gives 100 - 25 = 75. Returns 100 when no baseline was counted, which avoids
		/// dividing by zero. It reads the PvpKill from the most recent PvpKillGuageUpdate.
		/// </summary>
		public int GetPvpKillPercent()
		{
			if (PvpKillMax == 0)
			{
				return 100;
			}

			int pvpKillPercent = 100 - (int)((PvpKill / PvpKillMax) * 100);
			return pvpKillPercent;
		}
		#endregion

		#region Awake
		/// <summary>
		/// Caches both deck animators, then sets the initial visibility of optional widgets. The
		/// kill gauge always starts hidden here and is shown by Init only in PvP modes.
		/// </summary>
		private void Awake()
		{
			deckAnimator = ScrollRect.GetComponent<Animator>();
			spelldeckAnimator = SpellDeck.GetComponent<Animator>();
			// The tip stays visible until OnClickCloseAutoTip stores AutoTip as true.
			autoTip.SetActive(!ClientOption.Instance.AutoTip);

			#region 채팅창 세팅
			if (InGameScene.Instance != null)
			{
				// Chat buttons are hidden when the user has no guild (null data or No 0) and in
				// the Tutorial and LogBook modes.
				if (UserDataManager.Instance.GuildData == null ||
					UserDataManager.Instance.GuildData.No == 0 ||
					InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Tutorial ||
					InGameScene.Instance.CurMode == Enums.Ingame.GameMode.LogBook)
				{
					for (int i = 0; i < chattingButtons.Length; i++)
					{
						if (chattingButtons[i] == null)
							continue;
						chattingButtons[i].SetActive(false);
					}
				}
			}
			#endregion

			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Fever)
			{
				FeverGameObj.SetActive(false);
			}
			PvpKillGameObj.SetActive(false);

			// Any cannon mode other than Normal hides the multishot slot toggle. In
			// RegionBattlePVP it shows the spell switch instead, matching what OnCannonModeClick
			// does when it switches to Point.
			if (ClientOption.Instance.cannonMode != Enums.Ingame.CannonMode.Normal)
			{
				SlotChange.SetActive(false);
				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)
				{
					SpellChange.SetActive(true);
				}
			}

		}
		#endregion

		#region 채팅 관련
		public void OnClickCloseAutoTip()
		{

			// Saves the dismissal so that Awake hides the tip in later sessions.
			autoTip.SetActive(false);
			ClientOption.Instance.AutoTip = true;
			ClientOption.Instance.Save();
		}
		public void OnChatting()
		{
			UIManager.Instance.Show<ChattingPanel>();
		}
		#endregion

		#region 캐논 변경

		public void CannonSlotChange()
		{
			cannon.MsgCannonSlotChange();
		}

		/// <summary>
		/// Swaps the cannon's slot view, then shows SlotText only while the cannon reports its
		/// slots as swapped.
		/// </summary>
		public void SlotViewChange()
		{
			cannon.SwitchCannonSlot();
			if (cannon.GetSlotSwap())
			{
				SlotText.SetActive(true);
			}
			else
			{
				SlotText.SetActive(false);
			}
		}

		#endregion

		#region 콜로세움

		/// <summary>
		/// Toggles between Normal and Point cannon modes and saves the choice each time. Entering
		/// Point also reopens the deck. In both cases the cannon's character selection is cleared
		/// at the end.
		/// </summary>
		public void OnCannonModeClick()
		{

			if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Normal)
			{
				ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Point;
				SlotChange.SetActive(false);
				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)
				{
					SpellChange.SetActive(true);
				}
				ShowDeck();
				ClientOption.Instance.Save();
			}
			else
			{
				ClientOption.Instance.cannonMode = Enums.Ingame.CannonMode.Normal;
				SlotChange.SetActive(true);
				SpellChange.SetActive(false);
				ClientOption.Instance.Save();
			}

			cannon.MsgDiseletCharacter();
		}


		#endregion

		#region Init
		/// <summary>
		/// Builds one deck slot per character aboard, skipping characters that are currently
		/// firing, and one spell slot per equipped spell that the wanted rank allows. It then seeds
		/// the mana and gunpowder displays, configures the PvP widgets, and opens the deck.
		/// </summary>
		public void Init(ShipMap ship)
		{
			CurrentShip = ship;
			var charList = CurrentShip.GetCharactersInShip();
			// Sorts with PowerCompare and then reverses the result, so slots are created in the
			// opposite of PowerCompare's order.
			charList.Sort(Character.PowerCompare);
			charList.Reverse();

			cannon = ship.CharacterCannon;
			//Populate slot
			for (int i = 0; i < charList.Count; ++i)
			{
				var chara = charList[i];

				// 쏜 캐릭터 슬롯 스킵하는 부분
				if (chara.GetIsFiring())
				{
					continue;
				}

				var slot = GameObject.Instantiate(slotPrefab);
				slot.Init(chara);
				slot.transform.SetParent(slotPrefab.transform.parent, false);

				// Names use slots.Count rather than i, so names stay consecutive (DeckCoinSlot0,
				// 1, 2…) even when firing characters are skipped.
				slot.SetSlotName("DeckCoinSlot" + slots.Count);
				slots.Add(slot);
			}

#region 마법 슬롯초기화

			// A spell is listed only if its Lv is not above the Id of the rank derived from
			// WantedPoint. Example: rank Id 3 keeps spells of Lv 1–3 and drops Lv 4.
			Metadata.WantedRank warntedMeta = Metadata.WantedRank.CurWantedRank(UserDataManager.Instance.WantedPoint);
			for (int i = 0; i < UserDataManager.Instance.curSpellList.Count; i++)
			{
				if (UserDataManager.Instance.curSpellList[i] == null)
					continue;
				var spellMeta = UserDataManager.Instance.curSpellList[i].Metadata;
				// 현재 레벨보다 높으면 패스
				if (spellMeta.Lv > warntedMeta.Id)
				{
					continue;
				}

				var slot = GameObject.Instantiate(slotPrefab_Spell);
				// Passes i, the index in curSpellList, so the slot keeps its list position even
				// when earlier entries were skipped.
				slot.Init(spellMeta, i);
				slot.transform.SetParent(slotPrefab_Spell.transform.parent, false);
				slot.gameObject.SetActive(true);

				slot.SetSlotName("SpellDeckCoinSlot" + spellSlots.Count);
				spellSlots.Add(slot);
			}

			// Mana starts full on screen and then counts down one per step to the actual value.
			CurSpellMana = (int)UserDataManager.Instance.MaxSpellMana;

#endregion
			RefreshUI();

			// InitGunpowder must run before SetGunpowder: it clears the dimming flag and caches
			// gunpowderAni. SetGunpowder then sets current and target together, so there is no
			// animation at start.
			InitGunpowder();

			SetGunpowder((int)UserDataManager.Instance.GunpowderCost);

			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Multishot)
			{
				SlotChange.SetActive(false);
			}

			if (InGameScene.Instance != null)
			{
				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)
				{
					// The exit tip appears in PvP for every type except Myself and Friendly.
					if (InGameScene.SceneOption.PVP.pvpType != Enums.Ingame.PvpType.Myself &&
						InGameScene.SceneOption.PVP.pvpType != Enums.Ingame.PvpType.Friendly)
					{
						PvpExitTip.SetActive(true);

					}

					if (InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
					{
						InitColony();
					}
				}

				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP ||
					InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionReplayPVP)
				{
					PvpKillGameObj.SetActive(true);
					// Counts enemy-team characters in the enemy navi stage once. This is the
					// baseline for the kill gauge and for GetPvpKillPercent.
					PvpKillMax = 0;

					var charInnerList = InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
					for (int i = 0; i < charInnerList.Count; ++i)
					{
						if (charInnerList[i] == null)
						{
							continue;
						}

						if (charInnerList[i].GetCurTeam() == Enums.Pirate.Team.Enemy)
						{
							PvpKillMax++;
						}
					}
				}
			}

			ShowDeck();
		}

		/// <summary>
		/// Hides the cannon-related and gauge widgets that ground battles do not use.
		/// </summary>
		public void InitGround()
		{
			SlotChange.SetActive(false);
			CannonCost.SetActive(false);
			FeverGameObj.SetActive(false);
			PvpKillGameObj.SetActive(false);
		}
		/// <summary>
		/// Builds deck slots from a saved preset (preset 4 by default) instead of a ship. If that
		/// preset key is missing, the deck stays empty. Slots created here carry card data only,
		/// which is why RefreshDeck filters by card UID in this case.
		/// </summary>
		public void InitColosseum(string nick, int preset = 4)
		{
#region 캐릭터 출력
			List<Data.Card> piratesList = new List<Data.Card>();
			Schema.Data.Preset prese = new Schema.Data.Preset();
			if (UserDataManager.Instance.ShipPresets.TryGetValue(preset, out prese))
			{
				var characters = prese.Characters;
				for (int i = 0; i < characters.Count; i++)
				{
					var chara = UserDataManager.Instance.GetCharacterData(characters[i].uid).Data;
					piratesList.Add(chara);
				}
			}

			foreach (var chara in piratesList)
			{
				var slot = GameObject.Instantiate(slotPrefab);
				slot.Init(chara);
				slot.transform.SetParent(slotPrefab.transform.parent, false);

				slot.SetSlotName("DeckCoinSlot" + slots.Count);
				slots.Add(slot);
			}
			RefreshUI();
#endregion
			InitGunpowder();
			SetGunpowder((int)UserDataManager.Instance.GunpowderCost);
			SlotChange.SetActive(false);
			CannonCost.SetActive(false);
			ColosseumScore.SetActive(true);
			FeverGameObj.SetActive(false);
			PvpKillGameObj.SetActive(false);
			// An empty or null opponent nick falls back to a system text entry.
			enemyNick.text = string.IsNullOrEmpty(nick) ? TableDataManager.GetMetadata<Text>(
				new Metadata.Text.Key(EnumTextCategory.System, 321)).GetText() : nick;
			allyNick.text = UserDataManager.Instance.UserName;
		}
		public void OffColosseumScorePanel()
		{
			ColosseumScore.SetActive(false);
		}
		/// <summary>
		/// Lights the first allyScore and first enemyScore pips, e.g. 3 lights entries 0–2. The
		/// loop always reads indexes 0–7, so both arrays need at least eight entries.
		/// </summary>
		public void ColosseumUpdate(int allyScore, int enemyScore)
		{
			for (int i = 0; i < 8; ++i)
			{
				ColoAllyGuage[i].SetActive(i < allyScore);
				ColoEnemyGuage[i].SetActive(i < enemyScore);
			}
		}
		#endregion

		public void ShowStarPanel()
		{
			StarPanel.SetActive(true);
		}
		/// <summary>
		/// Shows the first cnt stars and hides the rest. A cnt of 0 or less hides all of them.
		/// </summary>
		public void SetStarCnt(int cnt)
		{
			for (int i = 0; i < StarList.Length; ++i)
			{
				if (i < cnt)
				{
					StarList[i].SetActive(true);
				}
				else
				{
					StarList[i].SetActive(false);
				}
			}
		}

		#region 자동전투
		/// <summary>
		/// In Colosseum and Arena the auto-play button is hidden. In every case, including when
		/// there is no scene or option, the "off" indicator mirrors SuperAutoPlay.
		/// </summary>
		public void ActiveAutoPlay()
		{
			if (InGameScene.Instance != null && InGameScene.SceneOption != null)
			{
				if (InGameScene.SceneOption.Mode == Enums.Ingame.GameMode.Colosseum ||
					InGameScene.SceneOption.Mode == Enums.Ingame.GameMode.Arena)
				{
					autoPlayOn.SetActive(false);
					autoPlayOff.SetActive(GlobalSave.Instance.SuperAutoPlay);
				}
				else
				{
					autoPlayOn.SetActive(true);
					autoPlayOff.SetActive(GlobalSave.Instance.SuperAutoPlay);
				}
			}
			else
			{
				autoPlayOn.SetActive(true);
				autoPlayOff.SetActive(GlobalSave.Instance.SuperAutoPlay);
			}
		}
		/// <summary>
		/// When super auto-play is on, it first hides its panel and clears the flag. Both branches
		/// then hand off to InGameScene.OnAutoPlay.
		/// </summary>
		public void OnAutoPlay()
		{
			if (GlobalSave.Instance.SuperAutoPlay == true)
			{
				UIManager.Instance.Hide<AutoPlayPanel>();
				GlobalSave.Instance.SuperAutoPlay = false;

				autoPlayOff.SetActive(GlobalSave.Instance.SuperAutoPlay);

				InGameScene.Instance.OnAutoPlay();
			}
			else
			{
				InGameScene.Instance.OnAutoPlay();
			}

		}
		#endregion

		#region TipText

		public void SetTipText(Text txt)
		{
			TipText.Init(txt);
		}
		public void SetPvpTipText(Text txt)
		{
			PvpTipText.Init(txt);
		}

		#endregion

		#region BackButton
		public void ShowBackButton(bool active)
		{
			backButton.SetActive(active);
		}
		#endregion

		public override void RefreshUI()
		{
			RefreshDeck();
		}

		public void Clear()
		{
			ClearDeck();
		}

		#region FixedUpdate
		/// <summary>
		/// Runs every physics step. The gauge easing below moves a fixed amount per call, so
		/// animation speed follows the fixed timestep. The deck is also re-filtered on every step.
		/// </summary>
		void FixedUpdate()
		{
			RefreshUI();
			GunpowderUpdate();
			SpellManaUpdate();
			FeverUpdate();
			PvpKillGuageUpdate();
			UpdatePlunder();

			if (cannon != null)
			{
				SlotCnt.SetNum(cannon.GetSelectedCharacterSize());
			}


			ShowBackButton(GlobalSave.Instance.ScriptShowBackBtn);

			for (int i = 0; i < chattingNewMarks.Length; i++)
			{
				if (chattingNewMarks[i] == null)
					continue;
				chattingNewMarks[i].SetActive(ChattingPanel.HaveNewChatting);
			}
		}
		#endregion
		#region 약탈전
		/// <summary>
		/// Returns the seconds left until the deadline, which turn negative after expiry. When no
		/// plunder has started it returns 10000.
		/// </summary>
		public double GetLeftPlunderTime()
		{
			if (!isPlunder)
				return 10000;
			return (BeginTime - System.DateTime.Now).TotalSeconds;
		}
		/// <summary>
		/// Sets the deadline once. Calling this again restarts the countdown.
		/// </summary>
		public void InitPlunder()
		{
			PlunderPanel.SetActive(true);

			isPlunder = true;
			BeginTime = System.DateTime.Now;
			BeginTime = BeginTime.AddSeconds(Config.WorldmapPvP.Timelimit);
		}

		public void UpdatePlunder()
		{
			if (!isPlunder)
				return;

			System.TimeSpan endTime = BeginTime - System.DateTime.Now;
			// Shows the Minutes and Seconds parts of the remaining span through a substitute text.
			// Below 180 seconds the text turns yellow and below 60 it turns red; no branch turns
			// it back.
			leftTimeText.text = TableDataManager.GetMetadata<Text>(new Text.Key(EnumTextCategory.System, 471)).GetSubstituteText(endTime.Minutes, endTime.Seconds);
			if (endTime.TotalSeconds <= 60)
			{
				leftTimeText.color = Color.red;
			}
			else if (endTime.TotalSeconds <= 180)
			{
				leftTimeText.color = Color.yellow;
			}

			// Once the time runs out, isClosed latches to true on the first expired step and stays
			// set.
			if (endTime.TotalSeconds <= 0)
			{
				if (isClosed)
					return;
				isClosed = true;
			}
		}
		#endregion

		#region 대포알
		public void SetDestGunpowder(int g)
		{
			destGunpowder = g;
		}
		/// <summary>
		/// Snaps the display to g with no animation and redraws the cost at once.
		/// </summary>
		public void SetGunpowder(int g)
		{
			destGunpowder = curGunpowder = g;
			RefreshCannonCost(curGunpowder);
		}

		public void GunpowderFireAni()
		{
			if (gunpowderAni != null)
			{
				gunpowderAni.Play("GunpowderIconFire", 0);

			}
		}

		public GameObject GetGunPowder()
		{
			return GunpowderIcon;
		}
		public GameObject GetFeverObj()
		{
			return FeverGameObj;
		}
		#endregion


		#region 스펠
		/// <summary>
		/// Moves the displayed mana one unit per step toward the real value and redraws only on
		/// change. The fill is CurSpellMana / MaxSpellMana, e.g. 30/50 = 0.6.
		/// </summary>
		void SpellManaUpdate()
		{

			if (CurSpellMana > (int)UserDataManager.Instance.SpellMana)
			{
				CurSpellMana--;
			}
			if (CurSpellMana < (int)UserDataManager.Instance.SpellMana)
			{
				CurSpellMana++;
			}

			if (CurSpellMana == prevSpellMana)
				return;

			prevSpellMana = CurSpellMana;

			SpellGuage.fillAmount = (float)CurSpellMana / (int)UserDataManager.Instance.MaxSpellMana;

			SpellMana.SetNum(CurSpellMana);
			SpellManaMax.SetNum((int)UserDataManager.Instance.MaxSpellMana);

		}
		#endregion

		#region 피버

		public void OnFeverAni()
		{
			FeverAni.Play("FeverAni", 0);
		}
		/// <summary>
		/// Eases Fever toward FeverCnt, e.g. from 0 toward 100: 20, 36, 48.8… The fill is Fever /
		/// 100, so it reaches 1 at 100.
		/// </summary>
		void FeverUpdate()
		{
			Fever += ((int)UserDataManager.Instance.FeverCnt - Fever) * 0.2f;

			FeverGuage.fillAmount = Fever / 100;

			// A nonzero FeverBool turns the gauge red and slides the effect to x = -50 + 100 ×
			// fill, so x is -50 when empty and 50 when full.
			if ((int)UserDataManager.Instance.FeverBool == 0)
			{
				FeverGuage.color = Color.white;
				FeverEffect.SetActive(false);
			}
			else
			{
				FeverGuage.color = Color.red;
				FeverEffect.SetActive(true);

				Vector3 pos = FeverEffect.transform.localPosition;
				float fillRate = FeverGuage.fillAmount;
				pos.x = -50f + (100 * fillRate);
				FeverEffect.transform.localPosition = pos;
			}
		}

		#endregion

		#region PvpKill
		/// <summary>
		/// Only acts in RegionBattlePVP and RegionReplayPVP. Each step it recounts the remaining
		/// enemy-team characters and sets the fill to the fraction eliminated. Example: baseline 8
		/// with 3 remaining gives 0.625.
		/// </summary>
		void PvpKillGuageUpdate()
		{
			if (InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP &&
				InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionReplayPVP)
			{
				return;
			}

			PvpKill = 0;

			var charInnerList = InGameScene.Instance.enemyShip.naviStage.charactersInNaviStage;
			for (int i = 0; i < charInnerList.Count; ++i)
			{
				if (charInnerList[i] == null)
				{
					continue;
				}

				if (charInnerList[i].GetCurTeam() == Enums.Pirate.Team.Enemy)
				{
					PvpKill++;
				}
			}

			PvpKillGuage.fillAmount = 1 - (PvpKill / PvpKillMax);

			// Colony battles hide the win/perfect badges and light one star per point from
			// CalcColonyStarPoint. Other PvP shows Perfect while more than half of the enemies are
			// gone, and Win otherwise.
			if (InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
			{
				PvpPerfect.SetActive(false);
				PvpWin.SetActive(false);

				var getColonyStarPoint = InGameScene.Instance.CalcColonyStarPoint();
				for (int i = 0; i < ColonyStarList.Length; ++i)
				{
					if (i < getColonyStarPoint)
					{
						ColonyStarList[i].SetActive(true);
					}
					else
					{
						ColonyStarList[i].SetActive(false);
					}
				}
			}
			else
			{
				if (PvpKillGuage.fillAmount > 0.5f)
				{
					PvpPerfect.SetActive(true);
					PvpWin.SetActive(false);
				}
				else
				{
					PvpPerfect.SetActive(false);
					PvpWin.SetActive(true);
				}
			}

		}

		#endregion



		/// <summary>
		/// Steps toward the target, rising by 3 while more than 3 away and by 1 after that, and
		/// falling by 5 while more than 5 away and by 1 after that. Example: 100 → 110 goes 103,
		/// 106, 109, 110. The icon animation replays on every rising step.
		/// </summary>
		void GunpowderUpdate()
		{
			if (destGunpowder != curGunpowder)
			{
				if (destGunpowder > curGunpowder)
				{
					if (destGunpowder > curGunpowder + 3)
					{
						curGunpowder += 3;
					}
					else
					{
						++curGunpowder;
					}

					if (gunpowderAni != null)
					{
						gunpowderAni.Play("GunpowderIcon", 0);
					}
				}
				else
				{
					if (destGunpowder < curGunpowder - 5)
					{
						curGunpowder -= 5;
					}
					else
					{
						--curGunpowder;
					}
				}

				RefreshCannonCost(curGunpowder);
			}
		}

		/// <summary>
		/// Shows one background cell per full 100 of MaxGunpowder, limited by backGunPowder.Count.
		/// Example: MaxGunpowder 500 shows cells 0–4.
		/// </summary>
		public void InitGunpowder()
		{
			foreach (var g in backGunPowder)
			{
				g.SetActive(false);
			}
			int maxGunpowderChara = (int)UserDataManager.Instance.MaxGunpowder / 100;
			for (int index = 0; index < maxGunpowderChara; index++)
			{
				if (index >= backGunPowder.Count)
				{
					return;
				}

				backGunPowder[index].SetActive(true);

			}
			disableChacaters = false;

			gunpowderAni = GunpowderIcon.GetComponent<Animator>();
		}
		/// <summary>
		/// Draws cost in units of 100: full, tinted cells for each whole 100, then one partly
		/// filled white cell for the remainder, with the position marker parented under it.
		/// Example: 250 fills cells 0–1, fills cell 2 to 0.5, and puts the marker at x = 0.5 × 32 -
		/// 25 = -9. When the count of full cells reaches the list size, no partial cell is drawn.
		/// </summary>
		public void RefreshCannonCost(int cost)
		{
			for (int i = 0; i < listGunpowder.Count; i++)
			{
				listGunpowder[i].SetActive(false);
			}

			int haveGunpowder = cost / 100;

			for (int i = 0; i < haveGunpowder; i++)
			{
				if (listGunpowder.Count <= i)
				{
					continue;
				}
				listGunpowder[i].SetActive(true);
				Image img = listGunpowder[i].GetComponent<Image>();
				img.fillAmount = 1;
				img.color = new Color(0.98828125f, 0.734375f, 0.24609375f);
			}

			if (haveGunpowder < listGunpowder.Count)
			{
				int curPower = cost % 100;
				listGunpowder[haveGunpowder].SetActive(true);
				Image img = listGunpowder[haveGunpowder].GetComponent<Image>();
				img.fillAmount = curPower * 0.01f;
				img.color = Color.white;
				GunpowderNowPos.transform.SetParent(listGunpowder[haveGunpowder].transform);
				Vector3 pos = GunpowderNowPos.transform.localPosition;
				pos.x = img.fillAmount * 32 - 25;
				GunpowderNowPos.transform.localPosition = pos;

			}

			// The marker is hidden only when cost is exactly MaxGunpowder.
			if (cost == (int)UserDataManager.Instance.MaxGunpowder)
			{
				GunpowderNowPos.SetActive(false);
			}
			else
			{
				GunpowderNowPos.SetActive(true);
			}


			// Below 100, a shot cannot be afforded, so every image in every deck slot is dimmed to
			// RGB 0.6 with alpha kept. At 100 or more the RGB channels are set back to 1. The flag
			// limits each pass to the moment the threshold is crossed.
			if (cost < 100)
			{
				GunpowderTip.SetActive(visibleGunpowderTip);
				if (!disableChacaters)
				{
					for (int i = 0; i < slots.Count; i++)
					{
						UIInGameDeckSlot slot = slots[i];
						foreach (var img in slot.GetComponentsInChildren<Image>())
						{
							Color c = img.color;
							c.r = 0.6f;
							c.g = 0.6f;
							c.b = 0.6f;
							img.color = c;
						}
					}
				}
				disableChacaters = true;
			}
			else
			{
				GunpowderTip.SetActive(false);
				if (disableChacaters)
				{
					for (int i = 0; i < slots.Count; i++)
					{
						UIInGameDeckSlot slot = slots[i];
						foreach (var img in slot.GetComponentsInChildren<Image>())
						{
							Color c = img.color;
							c.r = 1;
							c.g = 1;
							c.b = 1;
							img.color = c;
						}
					}
				}

				disableChacaters = false;
			}
		}

		#region 종료
		/// <summary>
		/// Opens a confirm popup. Back runs only through button 0.
		/// </summary>
		public void OnBackButtonClick()
		{
			var pop = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
			if (InGameScene.Instance != null &&
				InGameScene.Instance.IsActivateBattle && InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)
			{
				pop.SetText(0, Enums.TextCategory.System, 87);
			}
			else
			{
				pop.SetText(0, Enums.TextCategory.System, 87);
			}
			pop.AddButtonEvent(0, Back, true);
		}
		/// <summary>
		/// Ends super auto-play, then leaves the battle in a mode-specific way. Colosseum and Arena
		/// return to port with their popup flag set. The plunder modes reload InGameScene with a
		/// fresh PlunderFree option. Myself PvP goes to the map tool; Friendly PvP goes to port.
		/// RegionBattlePVP reports a withdrawal or cancel to the server. Everything else goes to
		/// the world map.
		/// </summary>
		void Back()
		{

			if (GlobalSave.Instance.SuperAutoPlay == true)
			{
				GlobalSave.Instance.SuperAutoPlay = false;
			}
			if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Hgihkurd)
			{
				PortScene.Option option = new PortScene.Option();
				SceneManager.Instance.LoadScene<PortScene>(option);
			}
			else if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum)
			{
				PortScene.Option option = new PortScene.Option();
				option.colosseumPopup = true;
				SceneManager.Instance.LoadScene<PortScene>(option);

			}
			else if (InGameScene.Instance.CurMode == GameMode.Arena)
			{
				PortScene.Option option = new PortScene.Option();
				option.arenaPopup = true;
				SceneManager.Instance.LoadScene<PortScene>(option);

			}
			else if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.PlunderTreasure)
			{
				InGameScene.SceneOption = new InGameScene.Option();
				InGameScene.SceneOption.PlunderFree = new InGameScene.Option.PlunderFreeOption();
				InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.PlunderFree;
				InGameScene.SceneOption.IniterType = typeof(InGameScene.PlunderFreeInietr);
				SceneManager.Instance.LoadScene<InGameScene>(null);
			}
			else if (InGameScene.Instance.CurMode == GameMode.PlunderSearch)
			{
				InGameScene.SceneOption = new InGameScene.Option();
				InGameScene.SceneOption.PlunderFree = new InGameScene.Option.PlunderFreeOption();
				InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.PlunderFree;
				InGameScene.SceneOption.IniterType = typeof(InGameScene.PlunderFreeInietr);
				SceneManager.Instance.LoadScene<InGameScene>(null);
			}
			else
			{
				if (InGameScene.SceneOption.PVP != null)
				{
					//장비 시뮬에서 넘어온 경우
					if (InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Myself)
					{
						MapToolScene.Option option = new MapToolScene.Option();
						MapToolScene.RunType = MapToolScene.ApllicationRunType.ClientMode;
						// Records the current scene type before loading the map tool.
						MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType();
						SceneManager.Instance.LoadScene<MapToolScene>(option);

						return;
					}
					else if (InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Friendly)
					{
						PortScene.Option option = new PortScene.Option();
						SceneManager.Instance.LoadScene<PortScene>(option);

						return;
					}
				}

				if (InGameScene.Instance.CurMode == GameMode.RegionBattlePVP)
				{
					if (InGameScene.Instance.IsActivateBattle)
					{
						if (InGameScene.SceneOption.PVP != null && InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
						{
							// The withdraw action is saved before ToServerReplay runs below, so
							// the replay sent to the server ends with it.
							ReplayManager.Instance.SaveAction(Replay.ActionType.Withdraw, 0, 0, 0, 0, 0);

							Galrolio.Network.Write<GuildWarsAttackClear>(new GuildWarsAttackClear
							{
								GuildNo = InGameScene.SceneOption.PVP.Guild_No,
								Target = InGameScene.SceneOption.PVP.Guild_Target,
								Zone = InGameScene.SceneOption.PVP.Guild_Zone,
								Score = InGameScene.Instance.CalcColonyStarPoint()
							}, true);
							UIManager.Instance.Hide<InGameDeckPanel>();
							// After reporting, the mode becomes Unknown. This stops
							// PvpKillGuageUpdate, and a second Back call falls through to the
							// world-map branch.
							InGameScene.Instance.CurMode = GameMode.Unknown;
						}
						else
						{
							UILose exitpop = UIManager.Instance.Show<UILose>();
							exitpop.InitFail(Enums.Ingame.FailType.Fail);


							ReplayManager.Instance.SaveAction(Replay.ActionType.Withdraw, 0, 0, 0, 0, 0);

							Galrolio.Network.Write<WorldPvPClearEx>(new WorldPvPClearEx
							{
								Win = false,
								Idx = GlobalSave.Instance.pvpIdx,
								Region = GlobalSave.Instance.pvpRegion,
								Replay = ReplayManager.Instance.ToServerReplay(
									InGameScene.SceneOption.PVP.pvpEnemyPreset),
								Stars = 0,
							}, true);
							UIManager.Instance.Hide<InGameDeckPanel>();
							InGameScene.Instance.CurMode = GameMode.Unknown;

						}
					}
					else
					{
						// When the battle has not started, a Colony attack is cancelled on the
						// server without a scene load here. Other PvP goes straight back to the
						// world map.
						if (InGameScene.SceneOption.PVP != null && InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
						{
							Galrolio.Network.Write<GuildWarsAttackCancel>(new GuildWarsAttackCancel
							{
								GuildNo = InGameScene.SceneOption.PVP.Guild_No,
								Target = InGameScene.SceneOption.PVP.Guild_Target,
								Zone = InGameScene.SceneOption.PVP.Guild_Zone
							}, true);
						}
						else
						{
							SceneManager.Instance.LoadScene<WorldmapScene>(null);
						}
					}
				}
				else
				{
					SceneManager.Instance.LoadScene<WorldmapScene>(null);
				}
			}

		}
		#endregion

		#region 캐논
		public void OnCannonClick()
		{
			// Looks up the cannon in the scene instead of using the field cached by Init.
			CharacterCannon cannon = GameObject.FindObjectOfType<CharacterCannon>();
			cannon.Selected();
		}

		public void OnMoveClick()
		{
			if (InGameScene.Instance == null)
			{
				return;
			}

			CameraManager.Instance.RollbackCurCamera();
		}

		public void OnCannonRelease()
		{

		}

		public void OnCannonSelected()
		{

		}
		public void OnCannonPressed()
		{

		}
		#endregion
		/// <summary>
		/// On the 21st call it shows the hidden object and resets the count to 0.
		/// </summary>
		public void ClassEastereggCnt()
		{
			class_eastereggCnt++;
			if (class_eastereggCnt > 20)
			{
				class_eastereggCnt = 0;
				classEasterEgg.SetActive(true);
			}
		}


		public void OnAskBtn()
		{
			if (InGameScene.SceneOption == null)
			{
				return;
			}

			// Colony PvP shows its star panel. It does not return afterwards, so the ship info
			// panel below can open as well when RegionBattleNormal is set.
			if (InGameScene.SceneOption.PVP != null && InGameScene.SceneOption.PVP.pvpType == Enums.Ingame.PvpType.Colony)
			{
				UIManager.Instance.Show<ColonyStarPanel>().Init(InGameScene.Instance.CalcColonyStarPoint());
			}

			if (InGameScene.SceneOption.RegionBattleNormal == null)
				return;

			UIManager.Instance.Show<StarShipInfoPanel>().Init(InGameScene.SceneOption.RegionBattleNormal.CurrentRegionEnemy);
		}

		#region 편성

		/// <summary>
		/// Destroys the character deck slots only; spell slots are left in place.
		/// </summary>
		public void ClearDeck()
		{
			foreach (var slot in slots)
			{
				Destroy(slot.gameObject);
			}
			slots.Clear();
		}
		/// <summary>
		/// First disables and greys every filter toggle except All. Each slot that passes the
		/// checks then re-enables the toggle for its class, and Favorite when the card is a
		/// favorite, so only filters that would match something become usable. Slots are hidden
		/// when they have no Character on a ship, are firing, are dead, have no sector, or sit in a
		/// stage other than the current ship's.
		/// </summary>
		public void RefreshDeck()
		{
			for (int i = 0; i < cullingToglles.Length; ++i)
			{
				if (i == (int)CullingType.All)
				{
					continue;
				}
				cullingToglles[i].interactable = false;
				cullingImages[i].material = grayscaleMaterial;
			}

			for (int i = 0; i < slots.Count; ++i)
			{
				var slot = slots[i];

				if (slot.Character == null && CurrentShip != null)
				{
					slot.gameObject.SetActive(false);
				}
				else if (slot.Character != null && slot.Character.GetIsFiring())
				{
					slot.gameObject.SetActive(false);
				}
				else if (slot.Character != null && slot.Character.IsLive == false)
				{
					slot.gameObject.SetActive(false);
				}
				else
				{
					if (CurrentShip != null)
					{
						var curSector = slot.Character.GetCurSector();

						if (curSector == null)
						{
							slot.gameObject.SetActive(false);
							continue;
						}

						if (curSector != null)
						{
							if (slot.Character.GetCurSector().parentStage != CurrentShip.naviStage)
							{
								slot.gameObject.SetActive(false);
								continue;
							}
						}
					}
					else
					{
						if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum)
						{
							// A missing colosseum option or ally list skips the slot. That leaves
							// its active state as it was and enables no toggle for it.
							if (InGameScene.SceneOption == null)
								continue;
							if (InGameScene.SceneOption.colo == null)
								continue;
							if (InGameScene.SceneOption.colo.Character_Ally == null)
								continue;
							int count = InGameScene.SceneOption.colo.Character_Ally.Count;
							bool result = false;
							for (int j = 0; j < count; j++)
							{
								if (InGameScene.SceneOption.colo.Character_Ally[j].GetUID() == slot.Data.schemadata.UID)
								{
									result = true;
								}
							}
							if (result == false)
							{
								slot.gameObject.SetActive(false);
								continue;
							}
						}
						else if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Arena)
						{
							if (InGameScene.SceneOption == null)
								continue;
							if (InGameScene.SceneOption.arena == null)
								continue;
							if (InGameScene.SceneOption.arena.Character_Ally == null)
								continue;
							int count = InGameScene.SceneOption.arena.Character_Ally.Count;
							bool result = false;
							for (int j = 0; j < count; j++)
							{
								if (InGameScene.SceneOption.arena.Character_Ally[j].GetUID() == slot.Data.schemadata.UID)
								{
									result = true;
								}
							}
							if (result == false)
							{
								slot.gameObject.SetActive(false);
								continue;
							}

						}
						else if (!UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(slot.Data.schemadata.UID))
						{
							slot.gameObject.SetActive(false);
							continue;
						}
					}

					CullingType type = GetCullingTypeFromData(slot.Data);
					cullingToglles[(int)type].interactable = true;
					cullingImages[(int)type].material = null;
					if (slot.Data.schemadata.Favorite == true)
					{
						cullingToglles[(int)CullingType.Favorite].interactable = true;
						cullingImages[(int)CullingType.Favorite].material = null;
					}

					// Filtered by the slot's card data, since slot.Character can be null in
					// colosseum slots.
					if (IsCulledPirate(slot.Data))
					{
						slot.gameObject.SetActive(false);
					}
					else
					{
						slot.gameObject.SetActive(true);
					}
				}
			}

			// When the active filter ended up with a disabled toggle, the All toggle is switched
			// on.
			if (!cullingToglles[(int)culling].interactable)
			{
				cullingToglles[(int)CullingType.All].isOn = true;
			}
		}
		/// <summary>
		/// Opens the deck: shows the tip for users at level 1 or lower, hides the move button, and
		/// plays the slide animation only if the deck was hidden. The spell deck slides only in
		/// RegionBattlePVP. The spell choice is always cleared.
		/// </summary>
		public void ShowDeck()
		{
			if (UserDataManager.Instance.UserLevel <= 1)
			{
				Tip.SetActive(true);
			}
			moveButton.SetActive(false);
			if (isShowDeck == false)
			{
				isShowDeck = true;
				deckAnimator.Play("InGameDeck_Return");
				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)

				{
					spelldeckAnimator.Play("InGameDeck");
				}
			}
			OnSpell(-1);
			SpellResetSelect();
		}

		/// <summary>
		/// The move button comes back only in Normal cannon mode. The spell deck animation plays
		/// the reverse of ShowDeck's.
		/// </summary>
		public void HideDeck()
		{
			Tip.SetActive(false);
			if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Normal)
				moveButton.SetActive(true);
			if (isShowDeck == true)
			{
				isShowDeck = false;

				deckAnimator.Play("InGameDeck");

				if (InGameScene.Instance.CurMode == Enums.Ingame.GameMode.RegionBattlePVP)
				{
					spelldeckAnimator.Play("InGameDeck_Return");
				}
			}
		}

		/// <summary>
		/// Two classes map to each colour filter. Unlisted classes map to All.
		/// </summary>
		public CullingType GetCullingTypeFromData(Data.Card data)
		{
			switch (data.metadata.Class)
			{
				case Enums.CardMeta.ClassType.Sword:
				case Enums.CardMeta.ClassType.Pistol:
					return CullingType.Red;
				case Enums.CardMeta.ClassType.Lance:
				case Enums.CardMeta.ClassType.Rifle:
					return CullingType.Blue;
				case Enums.CardMeta.ClassType.Hammer:
				case Enums.CardMeta.ClassType.HeavyGun:
					return CullingType.Green;
				case Enums.CardMeta.ClassType.Normal:
				case Enums.CardMeta.ClassType.Range:
					return CullingType.Gray;
				default:
					return CullingType.All;
			}
		}

		/// <summary>
		/// All never hides a slot, and Favorite hides non-favorites. A colour filter hides every
		/// other class, including cards that map to All.
		/// </summary>
		bool IsCulledPirate(Data.Card data)
		{
			if (culling == CullingType.All)
			{
				return false;
			}

			if (culling == CullingType.Favorite)
			{
				return !data.schemadata.Favorite;
			}

			if (GetCullingTypeFromData(data) != culling)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// HP,EN 같은 상세데이터
		/// </summary>
		/// <param name="data"></param>
		public void ShowSimpleInfo(Data.Card data)
		{
			// Scrolling is disabled while the info panel is open and re-enabled by HideSimpleInfo.
			ScrollRect.enabled = false;
			IsOpendInfo = true;
			var simple = UIManager.Instance.Show<SimpleCardInfoPanel>();
			simple.Init(data, SimpleCardInfoPanel.CloseTypeEnum.Nothing, SimpleCardInfoPanel.PosType.Top);
		}

		public void HideSimpleInfo()
		{
			ScrollRect.enabled = true;
			IsOpendInfo = false;
			SimpleCardInfoPanel.Close();
		}

		#region 컬링
		/// <summary>
		/// Ignores the "off" event a toggle sends when another filter takes over, and ignores
		/// repeat selection, so RefreshUI runs once per real change.
		/// </summary>
		public void OnClickAllCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.All) return;

			culling = CullingType.All;
			RefreshUI();
		}

		public void OnClickRedCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.Red) return;

			culling = CullingType.Red;
			RefreshUI();
		}

		public void OnClickBlueCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.Blue) return;

			culling = CullingType.Blue;
			RefreshUI();
		}

		public void OnClickGreenCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.Green) return;

			culling = CullingType.Green;
			RefreshUI();
		}

		public void OnClickGrayCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.Gray) return;

			culling = CullingType.Gray;
			RefreshUI();
		}

		public void OnClickFavoriteCulling(bool isToggle)
		{
			if (!isToggle) return;
			if (culling == CullingType.Favorite) return;

			culling = CullingType.Favorite;
			RefreshUI();
		}
		#endregion
		#endregion

		#region 마법

		/// <summary>
		/// Clears the selection on every spell slot. ShowDeck calls this together with OnSpell(-1).
		/// </summary>
		public void SpellResetSelect()
		{
			for (int i = 0, j = spellSlots.Count; i < j; ++i)
			{
				spellSlots[i].DisSelected();
			}
		}

		/// <summary>
		/// Forwards the id to the scene. ShowDeck passes -1.
		/// </summary>
		public void OnSpell(int id)
		{
			InGameScene.Instance.OnSpellClick(id);
		}

		#endregion

	}
}

/*
 * Drives the arena lobby panel. Init shows the communication panel with OnClickCloseButton as its
 * close callback, moves the season countdown under that panel, and sets the auto-play toggle from
 * GlobalSave.SuperAutoPlay. Each frame, Update refreshes the season countdown, the rudder counter
 * and its refill timer, and, while auto play is on, tries to start a match every two seconds. A
 * start needs a non-empty ArenaAutoBattle preset and at least Config.Ground.StartRudder rudder; if
 * either is missing, the preset order panel or a popup is shown and no ArenaStart message is sent.
 * Closing hides this panel and the communication panel and shows the start selection panel again,
 * which Awake hid.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Schema;
using Metadata;
using UI.PiratesManage;
using UI.Communication;
using Text = UnityEngine.UI.Text;

namespace UI
{
	[UIManager.UIAtt("ArenaInfoPanel")]
	public class ArenaInfoPanel : UI
	{
	    /// <summary>
	    /// AutoPlayOn and AutoPlayOff are kept opposite: while auto play runs AutoPlayOff is shown
	    /// and AutoPlayOn hidden, and the reverse when it stops.
	    /// </summary>
	    [SerializeField]
        GameObject  AutoPlayOn;
        [SerializeField]
        GameObject  AutoPlayOff;
        /// <summary>
        /// Shows the rudder cost of one start as a negative number. It is set once in Awake, so a
        /// StartRudder of 5 shows "-5".
        /// </summary>
        [SerializeField]
        Text        KeyText;

        /// <summary>
        /// Init moves this under the communication panel's transform, so from then on it is
        /// positioned with that panel rather than with its original parent.
        /// </summary>
        [SerializeField]
        Transform seasonDdayParent;
        [SerializeField]
        Text seasonDdayText;

        Effect.BaseEffect effect;

        /// <summary>
        /// Looked up in Awake, hidden while this panel is open and shown again by
        /// OnClickCloseButton. It stays null if no such panel exists, and each use checks for that.
        /// </summary>
        StartSelectPanel startSelectPanel;

        /// <summary>
        /// Seconds of frame time added up since the last auto-play attempt. It goes back to zero
        /// each time it passes two seconds.
        /// </summary>
        float autoTime;

        [SerializeField]
        Transform coinPivot;

        [SerializeField]
        GameObject[] DeckSlots;
        /// <summary>
        /// Created on the first RefreshPresetUI call that finds captain data. Later calls reuse it
        /// and only re-initialise it with the current card.
        /// </summary>
        UICoin2D coin = null;

        [SerializeField]
        GameObject ticketTimer;
        [SerializeField]
        UIImageText ticketMinuteText;
        [SerializeField]
        UIImageText ticketSecondText;
        [SerializeField]
        UIImageText ticketHaveText;
        [SerializeField]
        UIImageText ticketMaxText;
        [SerializeField]
        GameObject ticketMaxMark;

        /// <summary>
        /// Countdown that limits RefreshRudder requests to one every three seconds. It starts at
        /// zero, so the first frame that finds the refill time passed sends a request at once.
        /// </summary>
        float ticketRefreshTimer = 0;

		public static void ReciveMessege()
		{
			ArenaInfoPanel panel = null;
			if (UIManager.Instance.TryGetPanel<ArenaInfoPanel>(out panel) == false)
			{
				return;
			}
		}

        /// <summary>
        /// Runs before Init. Any start selection panel is hidden while the arena panel is open.
        /// </summary>
        void Awake()
        {
            AwakePresetUI();

            UIManager.Instance.TryGetPanel(out startSelectPanel);
            if (startSelectPanel != null)
            {
                startSelectPanel.gameObject.SetActive(false);
            }

            KeyText.text = "-"+Config.Ground.StartRudder;
        }

        public void OnClickCloseAutoTip()
        {
            ClientOption.Instance.AutoTip = true;
            ClientOption.Instance.Save();
        }

        /// <summary>
        /// Call this after the panel is shown. The communication panel is opened in arena mode,
        /// given OnClickCloseButton as its close handler, and placed at local x 66.
        /// </summary>
        public void Init()
        {
            RefreshUI();

            CommunicationPanel communicationPanel = UIManager.Instance.Show<CommunicationPanel>();
            communicationPanel.Init(CommunicationPanel.Initer.Arena, OnClickCloseButton);
            communicationPanel.transform.localPosition = new Vector3(66,0,0);

            seasonDdayParent.SetParent(communicationPanel.transform);

        
            RefreshArenaUI();

            // Saved auto play resumes only if the player still has enough rudder for one start.
            // Otherwise it is switched off and a popup with system text 319 is shown, and the
            // toggle objects are left as they were.
            if (GlobalSave.Instance.SuperAutoPlay == true)
            {
                if (UserDataManager.Instance.Rudder < Config.Ground.StartRudder)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIPopup popup = UIManager.Instance.Create<UIPopup>();
                    popup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 319);
                    return;
                }
                this.AutoPlayOn.SetActive(false);
                this.AutoPlayOff.SetActive(true);
                UIManager.Instance.Show<AutoPlayPanel>();
            }
            else
            {
                this.AutoPlayOn.SetActive(true);
                this.AutoPlayOff.SetActive(false);
                UIManager.Instance.Hide<AutoPlayPanel>();
            }
        }

		public override void RefreshUI()
		{
            RefreshPresetUI();
		}

        /// <summary>
        /// Writes the countdown only while the season end is still in the future. After that, the
        /// last text written stays on screen.
        /// </summary>
        void RefreshArenaUI()
        {
            if (UserDataManager.Instance.arenaFinishTime > System.DateTime.UtcNow)
            {
                seasonDdayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.arenaFinishTime, Enums.TimeTextType.D_H_M_S);
            }
        }

		void Update()
		{
            RefreshArenaUI();
            UpdateTicket();

            // Auto 
            UpdateAutoPlay();
		}

        /// <summary>
        /// Runs every frame but acts only once per two seconds of added frame time; at 60 fps that
        /// is about every 120 frames. If rudder has dropped below the start cost, it turns auto
        /// play off, hides AutoPlayPanel and shows a popup. Otherwise it calls OnClickStart, which
        /// runs its own checks before sending anything.
        /// </summary>
        void UpdateAutoPlay()
        {
            if (GlobalSave.Instance.SuperAutoPlay == false)
            {
                return;
            }

            autoTime += UnityEngine.Time.deltaTime;
            if (autoTime > 2.0f)
            {
                autoTime = 0;
                if (UserDataManager.Instance.Rudder < Config.Ground.StartRudder)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIManager.Instance.Hide<AutoPlayPanel>();
                    // 595 번 메세지 추가
                    UIPopup popup = UIManager.Instance.Create<UIPopup>();
                    var style = popup.Init(UIPopup.PopupStyle.CommonOk);
                    style.SetText(0, Enums.TextCategory.System, 595);
                    return;
                }
                OnClickStart();
            }
        }

		/// <summary>
		/// Checks run in this order. A missing ArenaAutoBattle preset, or one with no characters,
		/// opens the preset order panel. Too little rudder shows a popup. Only when all checks pass
		/// is an ArenaStart message written. The Preset created on the first line is replaced by
		/// TryGetValue's out value.
		/// </summary>
		public void OnClickStart()
		{
			Schema.Data.Preset preset = new Schema.Data.Preset();
			if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ArenaAutoBattle, out preset ) == false)
			{
				OnClickPresetButton();
                return;
			}
			if( preset.Characters.Count < 1)
			{
				OnClickPresetButton();
                return;
			}

            if (UserDataManager.Instance.Rudder < Config.Ground.StartRudder)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 319);
                return;
            }

			Message.Module.Play.ArenaStart data = new Message.Module.Play.ArenaStart();

            Galrolio.Network.Write(data);
		}


		/// <summary>
		/// Shows the start selection panel again, which Awake hid, then hides this panel and the
		/// communication panel that Init opened.
		/// </summary>
		public void OnClickCloseButton()
		{
            if (startSelectPanel != null)
            {
                startSelectPanel.gameObject.SetActive(true);
            }

			UIManager.Instance.Hide<ArenaInfoPanel > ();
            UIManager.Instance.Hide<CommunicationPanel>();
		}

        /// <summary>
        /// Toggles auto play. With no rudder at all, or without a usable preset, auto play is
        /// forced off, the toggle objects are reset to the off state, and a popup or the preset
        /// panel is shown. Otherwise SuperAutoPlay flips, and the toggle objects and AutoPlayPanel
        /// follow the new value. The full start cost is checked later by UpdateAutoPlay and
        /// OnClickStart.
        /// </summary>
        public void OnAutoPlay()
        {
            if (UserDataManager.Instance.Rudder < 1)
            {
                GlobalSave.Instance.SuperAutoPlay = false;
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                popup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 319);

                AutoPlayOn.SetActive(true);
                AutoPlayOff.SetActive(false);
                return;
            }

            Schema.Data.Preset preset = new Schema.Data.Preset();
            // The check here uses the ArenaAutoBattle preset, the same one OnClickStart and
            // OnClickPresetButton use.
            if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ArenaAutoBattle, out preset) == false || preset.Characters.Count < 1)
            {
                GlobalSave.Instance.SuperAutoPlay = false;
                this.AutoPlayOn.SetActive(true);
                this.AutoPlayOff.SetActive(false);
                OnClickPresetButton();
                return;
            }

            // The value is stored in GlobalSave, which is how Init restores the same auto-play
            // state the next time the panel opens.
            GlobalSave.Instance.SuperAutoPlay = !GlobalSave.Instance.SuperAutoPlay;

            if (GlobalSave.Instance.SuperAutoPlay == true)
            {
                this.AutoPlayOn.SetActive(false);
                this.AutoPlayOff.SetActive(true);
                UIManager.Instance.Show<AutoPlayPanel>();
            }
            else
            {
                this.AutoPlayOn.SetActive(true);
                this.AutoPlayOff.SetActive(false);
                UIManager.Instance.Hide<AutoPlayPanel>();
            }
        }

        /// <summary>
        /// Only logs the selected slot as a zero-based index: slot 1 logs 0.
        /// </summary>
        void AwakePresetUI()
        {
            int curPreset = UserDataManager.Instance.SelectedPresetSlot - 1;
            Util.Debug.Log("CurPreset : " + curPreset);
        }

        /// <summary>
        /// Shows the captain's card as a coin under coinPivot. Without captain data, nothing is
        /// created or changed. The second null check covers Create returning null.
        /// </summary>
        public void RefreshPresetUI()
        {
            Data.Card card = UserDataManager.Instance.GetCaptrainData();
            if (card == null)
            {
                return;
            }

            if (coin == null)
            {
                coin = UIManager.Instance.Create<UICoin2D>(coinPivot);
            }
            if (coin == null)
            {
                return;
            }

            coin.Init(card, true);
        }

        /// <summary>
        /// Opens the pirate management panel in its pirate list state.
        /// </summary>
        public void OnClickCaptainCoin()
        {
            var panel = UIManager.Instance.Show<PiratesManagePanel>();
            panel.Init(typeof(PirateListState));
        }

        /// <summary>
        /// Opens the pirate management panel in its preset change state.
        /// </summary>
        public void OnClickChanegePresetCoin()
        {
            var panel = UIManager.Instance.Show<PiratesManagePanel>();
            panel.Init(typeof(ColoPresetChangeState));
        }

        /// <summary>
        /// presetNum is zero-based and is converted to the one-based slot that SeletPreset takes,
        /// so button 0 selects slot 1. If the selection fails, a popup is shown. If it succeeds but
        /// the resulting deploy data has no characters, the previous slot is selected again with
        /// the same popup, so an empty preset is never left selected.
        /// </summary>
        public void OnClickPresetButton(int presetNum)
        {
            int tempSelectPreset = UserDataManager.Instance.SelectedPresetSlot;
            if (UserDataManager.Instance.SeletPreset(presetNum + 1) == false)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 446);
                return;
            }
            if (UserDataManager.Instance.ShipDeployData.AllCharacters.Count <= 0)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 446);

                UserDataManager.Instance.SeletPreset(tempSelectPreset);
                return;
            }
            RefreshPresetUI();
        }

        /// <summary>
        /// Fallback for OnClickStart and OnAutoPlay when the preset is missing or empty. null is
        /// passed as the first argument, where the colosseum panel passes itself.
        /// </summary>
        public void OnClickPresetButton()
        {
            PresetOrderPanel panel = UIManager.Instance.Show<PresetOrderPanel>();
            panel.Init(null, Enums.PresetType.ArenaAutoBattle);
        }

        /// <summary>
        /// When at or above the maximum, the refill timer is hidden and the max mark shown. Below
        /// the maximum, the time left until RefreshRudder is shown as minutes and seconds; 4 min 30
        /// s left shows 4 and 30. Once that time has passed, RudderNeedRefresh is set and a
        /// RefreshRudder request is written at most once every three seconds, until the refill time
        /// is in the future again.
        /// </summary>
        void UpdateTicket()
        {
            // The throttle counts down on every frame, even at the maximum, so it is usually
            // already below zero when the refill time passes.
            ticketRefreshTimer -= UnityEngine.Time.deltaTime;
            if (UserDataManager.Instance.Rudder >= UserDataManager.Instance.MaxRudder)
            {
                ticketTimer.SetActive(false);
                ticketMaxMark.gameObject.SetActive(true);
            }
            else
            {
                ticketTimer.SetActive(true);
                ticketMaxMark.gameObject.SetActive(false);

                TimeSpan time = UserDataManager.Instance.RefreshRudder - DateTime.UtcNow;
                if (time > TimeSpan.Zero)
                {
                    ticketMinuteText.SetNum(time.Minutes);
                    ticketSecondText.SetNum(time.Seconds);

                    UserDataManager.Instance.RudderNeedRefresh = false;
                }
                else
                {
                    UserDataManager.Instance.RudderNeedRefresh = true;

                    ticketMinuteText.SetNum(0);
                    ticketSecondText.SetNum(0);
                }

                if (UserDataManager.Instance.RudderNeedRefresh == true)
                {
                    if (ticketRefreshTimer < 0)
                    {
                        Message.Module.Synchronize.RefreshRudder data = new Message.Module.Synchronize.RefreshRudder();
                        Galrolio.Network.Write(data);
                        ticketRefreshTimer = 3.0f;
                    }
                }
            }

            // The current and maximum counts are rewritten every frame in both branches.
            ticketHaveText.SetNum(UserDataManager.Instance.Rudder);
            ticketMaxText.SetNum(UserDataManager.Instance.MaxRudder);
        }

        /// <summary>
        /// Opens the coin shop on the rudder shop type.
        /// </summary>
        public void OnClickBuyTicket()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop((int)Enums.ShopType.Rudder, (int)Enums.BuyType.Ticket);
        }
	}
}

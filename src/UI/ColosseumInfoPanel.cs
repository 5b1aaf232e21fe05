/*
 * Drives the colosseum lobby panel. It follows the arena panel's layout but spends tickets instead
 * of rudder. Init shows the communication panel, replays any cached personal info to it and to
 * this panel, then requests fresh personal info. The static ReciveMessege redraws grade, score and
 * gauge from UserDataManager. Each frame, Update refreshes the ticket counter and refill timer,
 * the season countdown, and the two-second auto-play loop, which sends Search messages while a
 * ticket and a ColosseumAutoBattle preset are available. Honor boosts are bought through
 * OnClickBoostOpenButton, and OnRecieveBoostMessege redraws them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

using Schema;
using Metadata;
using UI.PiratesManage;
using UI.Communication;
using Text = UnityEngine.UI.Text;

namespace UI
{
	[UIManager.UIAtt("ColosseumInfoPanel")]
	public class ColosseumInfoPanel : UI
	{
        [SerializeField]
        GameObject  AutoPlayOn;
        [SerializeField]
        GameObject  AutoPlayOff;
        /// <summary>
        /// Shown until the player dismisses it. The dismissal is saved in ClientOption.AutoTip, so
        /// Awake keeps the tip hidden on later opens.
        /// </summary>
        [SerializeField]
        GameObject  autoTip;

        StartSelectPanel startSelectPanel;

        float autoTime;

        /// <summary>
        /// boostCountText and boostGaugeImage show how many units of the first honor boost the
        /// current honor covers. boostButtonTexts holds the labels of the two boost buttons, at
        /// index 0 and 1.
        /// </summary>
        [SerializeField]
        Text boostCountText;
        [SerializeField]
        Image boostGaugeImage;
        [SerializeField]
        Text[] boostButtonTexts;

        /// <summary>
        /// Every sprite and colour array below is indexed by the current grade's metadata Id, so
        /// each needs an entry for every Id that GetGradeByScore can return.
        /// </summary>
        [Header("Info")]
        [SerializeField]
        Sprite[] gradeTextSprites;
        [SerializeField]
        Sprite[] gradeIconSprites;
        [SerializeField]
        Sprite[] gradeDecoSprites;
        [SerializeField]
        Sprite[] infoBordSprites;
        [SerializeField]
        Sprite[] scoreBordSprites;
        [SerializeField]
        Color[] gaugeColors;
        [SerializeField]
        Color[] fontColors;

        [SerializeField]
        Image   gradeTextImage;
        [SerializeField]
        Image   curGradeIconImage;
        [SerializeField]
        Image   nextGradeIconImage;
        [SerializeField]
        Image   gradeDecoImage;
        [SerializeField]
        Image[] infoBordImages;
        [SerializeField]
        Image   scoreBordImage;
        [SerializeField]
        Image   gaugeImage;
        [SerializeField]
        Util.TableText   scoreTableText;
        [SerializeField]
        Text    scoreText;
        [SerializeField]
        Text    nextScoreText;
        [SerializeField]
        Text    dDayText;

        /// <summary>
        /// Grade metadata for the current score, set by RefreshColosseumInfoUI.
        /// </summary>
        Metadata.Colosseum colosseumMeta = null;

        [SerializeField]
        Transform coinPivot;

        [SerializeField]
        GameObject[] DeckSlots;
        /// <summary>
        /// Created on the first RefreshPresetUI call that finds captain data, then reused.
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
        /// Limits RefreshTicket requests to one every three seconds. It starts at zero, so the
        /// first overdue frame sends a request at once.
        /// </summary>
        float ticketRefreshTimer = 0;

        /// <summary>
        /// The tip's visibility comes from the saved option. Any start selection panel is hidden
        /// while this panel is open.
        /// </summary>
        void Awake()
        {
            autoTip.SetActive(!ClientOption.Instance.AutoTip);

            AwakePresetUI();

            UIManager.Instance.TryGetPanel(out startSelectPanel);
            if (startSelectPanel != null)
            {
                startSelectPanel.gameObject.SetActive(false);
            }
        }

        public void OnClickCloseAutoTip()
        {
            autoTip.SetActive(false);
            ClientOption.Instance.AutoTip = true;
            ClientOption.Instance.Save();
        }

		/// <summary>
		/// Static entry point for personal-info updates. It does nothing unless the panel currently
		/// exists.
		/// </summary>
		public static void ReciveMessege()
		{
			ColosseumInfoPanel panel = null;
			if (UIManager.Instance.TryGetPanel<ColosseumInfoPanel>(out panel) == false)
			{
				return;
			}

			panel.RefreshColosseumInfoUI();
		}

        /// <summary>
        /// Call this after the panel is shown. Cached personal info is replayed first, so the last
        /// known values appear at once. A PersnalInfo request is then written for fresh values.
        /// </summary>
        public void Init()
        {
            RefreshUI();

            UIManager.Instance.Show<CommunicationPanel>().Init(CommunicationPanel.Initer.Colosseum, OnClickCloseButton);

            #region Load Prev
            if (UserDataManager.Instance.ColosseumPersnalInfo != null)
            {
                CommunicationPanel.OnReceiveServerMessege(UserDataManager.Instance.ColosseumPersnalInfo);

                ColosseumInfoPanel.ReciveMessege();
            }
            #endregion

            #region Server Reference
            Message.Module.Colosseum.PersnalInfo sendData = new Message.Module.Colosseum.PersnalInfo();
            Galrolio.Network.Write(sendData);

            #endregion

            // Saved auto play resumes only with at least one ticket. Otherwise it is turned off
            // and a popup is shown, and the toggle objects are left unchanged.
            if (GlobalSave.Instance.SuperAutoPlay == true)
            {
                if (UserDataManager.Instance.Ticket < 1)
                {
                    GlobalSave.Instance.SuperAutoPlay = false;
                    UIPopup popup = UIManager.Instance.Create<UIPopup>();
                    popup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 595);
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

		/// <summary>
		/// Grade and score are not redrawn here; only ReciveMessege redraws them.
		/// </summary>
		public override void RefreshUI()
		{
            RefreshBoostInfo();
            RefreshPresetUI();
		}

        void Update()
        {
            UpdateTicket();
            // Season
            UpdateInfoUI();

            // Auto 
            UpdateAutoPlay();
        }

        /// <summary>
        /// The same two-second loop as the arena panel, but it stops when no ticket is left. While
        /// running, it calls OnClickStart, which writes a Search request every two seconds as long
        /// as its checks pass.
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
                if (UserDataManager.Instance.Ticket < 1)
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

        // Start Battle
        public void OnClickStart()
        {
            // Checks run in this order. A missing or empty ColosseumAutoBattle preset opens the
            // preset order panel. No ticket shows a popup. Only after both checks pass is a Search
            // message written. The new Preset instance is replaced by TryGetValue's out value.
            Schema.Data.Preset preset = new Schema.Data.Preset();
            if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ColosseumAutoBattle, out preset) == false)
            {
                OnClickPresetButton();
                return;
            }
            if(preset.Characters.Count < 1)
            {
                OnClickPresetButton();
                return;
            }

            if (UserDataManager.Instance.Ticket < 1)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                popup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 595);
                return;
            }

            Message.Module.Colosseum.Search data = new Message.Module.Colosseum.Search();

            Galrolio.Network.Write(data);
        }

		/// <summary>
		/// Shows the start selection panel again, which Awake hid, then hides this panel and the
		/// communication panel.
		/// </summary>
		public void OnClickCloseButton()
		{
            if (startSelectPanel != null)
            {
                startSelectPanel.gameObject.SetActive(true);
            }

			UIManager.Instance.Hide<ColosseumInfoPanel > ();
            UIManager.Instance.Hide<CommunicationPanel>();
		}

        /// <summary>
        /// With no ticket, or without a usable ColosseumAutoBattle preset, auto play is forced off
        /// and the toggle objects are reset. Otherwise SuperAutoPlay flips, and the toggle objects
        /// and AutoPlayPanel follow it.
        /// </summary>
        public void OnAutoPlay()
        {
            if (UserDataManager.Instance.Ticket < 1)
            {
                GlobalSave.Instance.SuperAutoPlay = false;
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                // 595 번 메세지 추가
                popup.Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 595);

                AutoPlayOn.SetActive(true);
                AutoPlayOff.SetActive(false);
                return;
            }

            Schema.Data.Preset preset = new Schema.Data.Preset();
            if (UserDataManager.Instance.ShipPresets.TryGetValue(Enums.PresetType.ColosseumAutoBattle, out preset) == false || preset.Characters.Count < 1)
            {
                GlobalSave.Instance.SuperAutoPlay = false;
                this.AutoPlayOn.SetActive(true);
                this.AutoPlayOff.SetActive(false);
                OnClickPresetButton();
                return;
            }

            // Stored in GlobalSave, so Init restores this state the next time the panel opens.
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
        /// The honor cost of one unit is the first boost's honor price divided by its amount, and
        /// the count shown is how many whole units the player's honor buys. Example: a boost
        /// costing 100 honor for 5 units gives 20 per unit. With 70 honor the count is 3 and the
        /// gauge is full. With 15 honor the count is 0 and the gauge fills to 15 / 20 = 0.75. Each
        /// button label puts that boost's Amount into system text 405.
        /// </summary>
        public void RefreshBoostInfo()
        {
            Metadata.Boost boostData1 = TableDataManager.GetMetadata<Metadata.Boost>(Config.Colosseum.HonorBoost1);
            Metadata.Text textData = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 405));

            int hornerBoost1CostHorner = boostData1.Honor / boostData1.Amount;

            int curValue = (int)UserDataManager.Instance.Honor / hornerBoost1CostHorner;
            boostCountText.text = curValue.ToString();
            if (curValue > 0)
            {
                boostGaugeImage.fillAmount = 1;
            }
            else
            {
                // The integer remainder is taken before the float division, so the gauge shows
                // progress toward the first unit.
                boostGaugeImage.fillAmount = (int)UserDataManager.Instance.Honor % hornerBoost1CostHorner / (float)hornerBoost1CostHorner;
            }
            int amount = boostData1.Amount;
            boostButtonTexts[0].text = textData.GetSubstituteText(amount);

            amount = TableDataManager.GetMetadata<Metadata.Boost>(Config.Colosseum.HonorBoost2).Amount;
            boostButtonTexts[1].text = textData.GetSubstituteText(amount);
        }

        /// <summary>
        /// number 0 selects HonorBoost1 and 1 selects HonorBoost2. Any other value, or missing
        /// metadata, returns without doing anything. If honor is below the boost's full price, a
        /// popup is shown and nothing is sent. Otherwise a Boost message carrying the metadata Id
        /// is written and NetworkPreWaitPanel is shown.
        /// </summary>
        public void OnClickBoostOpenButton(int number)
        {
            Metadata.Boost boostData = null;
            if (number == 0)
            {
                boostData = TableDataManager.GetMetadata<Metadata.Boost>(Config.Colosseum.HonorBoost1);
            }
            else if(number == 1)
            {
                boostData = TableDataManager.GetMetadata<Metadata.Boost>(Config.Colosseum.HonorBoost2);
            }
            if(boostData == null)
            {
                return;
            }

            if ((int)UserDataManager.Instance.Honor < boostData.Honor)
            {
                Popup.DefualtPopupStyle boardStyle = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
                boardStyle.SetText(0, Enums.TextCategory.System, 533);
                return;
            }

            Message.Module.Shop.Boost sendData = new Message.Module.Shop.Boost();
            sendData.Id = boostData.Id;

            Galrolio.Network.Write(sendData);

            UIManager.Instance.Show<NetworkPreWaitPanel>();
        }

        /// <summary>
        /// Static entry point to redraw boost info after a boost. It does nothing when the panel is
        /// not open.
        /// </summary>
        public static void OnRecieveBoostMessege()
        {
            ColosseumInfoPanel panel = null;
            if (UIManager.Instance.TryGetPanel(out panel) == false)
            {
                return;
            }

            panel.RefreshBoostInfo();
        }

        /// <summary>
        /// Finds the grade for the current score, then the Promotion score of the next grade. At
        /// the last table row, or when the next row's metadata is missing, maxScore is set to 1.
        /// </summary>
        void RefreshColosseumInfoUI()
        {
            int curScore = UserDataManager.Instance.ColosseumScore;

            colosseumMeta = Metadata.Colosseum.GetGradeByScore(curScore);
            int curGrade = colosseumMeta.Id;
            int maxScore = colosseumMeta.Promotion;


            System.Collections.ArrayList gradeMetaList = TableDataManager.GetMetadatas<Metadata.Colosseum>();
            if (colosseumMeta.Id >= gradeMetaList.Count - 1)
            {
                maxScore = 1;
            }
            else
            {
                Metadata.Colosseum nextGradeMeta = TableDataManager.GetMetadata<Metadata.Colosseum>(curGrade + 1);
                if (nextGradeMeta == null)
                {
                    maxScore = 1;
                }
                else
                {
                    maxScore = nextGradeMeta.Promotion;
                }
            }

            gradeTextImage.sprite = gradeTextSprites[curGrade];
            curGradeIconImage.sprite = gradeIconSprites[curGrade];

            // This branch is chosen by the length of the icon sprite array, not by the table. When
            // a next icon exists, the gauge shows progress between the two Promotion scores.
            // Example: current 1000, next 1500 and a score of 1200 give (1200 - 1000) / (1500 -
            // 1000) = 0.4. In the last branch the gauge is full and ColosseumRate is shown as a
            // percentage with text 417.
            if( (curGrade+1) <= (gradeIconSprites.Length-1))
            {
                nextGradeIconImage.sprite = gradeIconSprites[curGrade+1];
                gaugeImage.fillAmount = (curScore - colosseumMeta.Promotion) / ((float)maxScore - (float)colosseumMeta.Promotion);
                nextScoreText.text = maxScore.ToString();
                scoreTableText.Init(Enums.TextCategory.System, 401);
            }
            else
            {
                nextGradeIconImage.sprite = gradeIconSprites[gradeIconSprites.Length - 1];
                gaugeImage.fillAmount = 1;
                

                // 상위 N%
                nextScoreText.text = UserDataManager.Instance.ColosseumRate.ToString()+ "%";
                scoreTableText.Init(Enums.TextCategory.System , 417);
            }



            gradeDecoImage.sprite = gradeDecoSprites[curGrade];

            // Every info board image gets the same grade sprite.
            foreach (var item in infoBordImages)
            {
                item.sprite = infoBordSprites[curGrade];
            }

            scoreBordImage.sprite = scoreBordSprites[curGrade];

            gaugeImage.color = gaugeColors[curGrade];
            scoreText.color = fontColors[curGrade];
            nextScoreText.color = fontColors[curGrade];
            dDayText.color = fontColors[curGrade];

            scoreText.text = curScore.ToString();
        }

        /// <summary>
        /// Called every frame from Update. Unlike the arena countdown, this one is rewritten even
        /// after the finish time has passed.
        /// </summary>
        public void UpdateInfoUI()
        {
            dDayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.ColosseumFinishTime, Enums.TimeTextType.D_H_M_S);
        }

        /// <summary>
        /// Opens the season reward panel and lets it build its own content.
        /// </summary>
        public void OnClickSeasonRewardButton()
        {
            var panel = UIManager.Instance.Show<ColosseumRewardPanel>();
            panel.Init();
        }

        /// <summary>
        /// Only logs the selected slot as a zero-based index.
        /// </summary>
        void AwakePresetUI()
        {
            int curPreset = UserDataManager.Instance.SelectedPresetSlot - 1;
            Util.Debug.Log("CurPreset : " + curPreset);
        }

        /// <summary>
        /// Shows the captain card as a coin. The second null check covers Create returning null.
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

        public void OnClickCaptainCoin()
        {
            var panel = UIManager.Instance.Show<PiratesManagePanel>();
            panel.Init(typeof(PirateListState));
        }

        public void OnClickChanegePresetCoin()
        {
            var panel = UIManager.Instance.Show<PiratesManagePanel>();
            panel.Init(typeof(ColoPresetChangeState));
        }

        /// <summary>
        /// presetNum is zero-based; button 0 selects slot 1. If the new slot's deploy data has no
        /// characters, the previous slot is selected again and the popup is shown, so an empty
        /// preset never stays selected.
        /// </summary>
        public void OnClickPresetButton(int presetNum)
        {
            int tempSelectPreset = UserDataManager.Instance.SelectedPresetSlot;
            if (UserDataManager.Instance.SeletPreset(presetNum+1) == false)
            {
                UIPopup popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 446);
                return;
            }
            if ( UserDataManager.Instance.ShipDeployData.AllCharacters.Count <= 0 )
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
        /// Passes this panel as the first argument together with the ColosseumAutoBattle preset
        /// type. This is also the fallback that OnClickStart and OnAutoPlay use.
        /// </summary>
        public void OnClickPresetButton()
        {
            PresetOrderPanel panel = UIManager.Instance.Show<PresetOrderPanel>();
            panel.Init(this, Enums.PresetType.ColosseumAutoBattle);
        }

        /// <summary>
        /// Same flow as the arena rudder timer, using Ticket, MaxTicket and RefreshTicket. Once the
        /// refill time has passed, TicketNeedRefresh is set and a RefreshTicket request is written
        /// at most once every three seconds.
        /// </summary>
        void UpdateTicket()
        {
            ticketRefreshTimer -= UnityEngine.Time.deltaTime;
            if (UserDataManager.Instance.Ticket >= UserDataManager.Instance.MaxTicket)
            {
                ticketTimer.SetActive(false);
                ticketMaxMark.gameObject.SetActive(true);
            }
            else
            {
                ticketTimer.SetActive(true);
                ticketMaxMark.gameObject.SetActive(false);

                TimeSpan time = UserDataManager.Instance.RefreshTicket - DateTime.UtcNow;
                if (time > TimeSpan.Zero)
                {
                    ticketMinuteText.SetNum(time.Minutes);
                    ticketSecondText.SetNum(time.Seconds);

                    UserDataManager.Instance.TicketNeedRefresh = false;
                }
                else
                {
                    UserDataManager.Instance.TicketNeedRefresh = true;

                    ticketMinuteText.SetNum(0);
                    ticketSecondText.SetNum(0);
                }

                if (UserDataManager.Instance.TicketNeedRefresh == true)
                {
                    if (ticketRefreshTimer < 0)
                    {
                        Message.Module.Synchronize.RefreshTicket data = new Message.Module.Synchronize.RefreshTicket();
                        Galrolio.Network.Write(data);
                        ticketRefreshTimer = 3.0f;
                    }
                }
            }

            ticketHaveText.SetNum(UserDataManager.Instance.Ticket);
            ticketMaxText.SetNum(UserDataManager.Instance.MaxTicket);
        }

        /// <summary>
        /// Opens the coin shop on the ticket shop type.
        /// </summary>
        public void OnClickBuyTicket()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop((int)Enums.ShopType.Ticket, (int)Enums.BuyType.Ticket);
        }
	}
}

/*
 * Drives the resource bar: profile name and level, gold, gems, magic beer, the wanted-point rank
 * and gauge, and three regenerating counters (rudder, ticket, plunder rudder) with countdowns.
 * OpenedResource is a bit mask of ResourceType flags that picks which elements show while the bar
 * is collapsed. StateType Opened shows the normal elements, Closed shows only the masked ones, and
 * Locked also hides both toggle buttons. RefreshUI copies values from UserDataManager. Each frame,
 * Update ticks the countdowns and, once a counter's refresh time has passed, sends that counter's
 * refresh message at most once every 3 seconds. It also polls GuildWarsTime every 20 seconds after
 * both plunder times have passed. The click handlers open the rename, wanted-point info and shop
 * panels.
 */
namespace UI
{
    using Message;
    using Message.Module.Guild;
    using Message.Module.Synchronize;
    using Scene;
    using System;
    using System.Runtime.InteropServices;
    using UnityEngine;
    using UnityEngine.UI;

    [UIManager.UIAtt("ResourcePanel")]
    public class ResourcePanel : UI
    {
        /// <summary>
        /// Bit mask of ResourceType flags for the elements visible while the bar is not Opened. A
        /// value of exactly 0x7f makes Init force the Locked state.
        /// </summary>
        public int OpenedResource;
        [SerializeField]
        private GameObject openButton;
        [SerializeField]
        private GameObject closeButton;
        /// <summary>
        /// Indexed by bit position: element 0 matches flag 1 (Profile), element 3 matches 8
        /// (Rudder), and element 7 matches 0x80 (PlunderRubbur). RefreshState walks the flags in
        /// that order.
        /// </summary>
        [SerializeField]
        private GameObject[] resourceElements;
        [SerializeField, Header("Profile")]
        private UIImageText profileLevel;
        [SerializeField]
        private Text profileName;
        [SerializeField]
        private GameObject renameButton;
        [SerializeField, Header("WantedPoint")]
        private Sprite[] wantedPointGradeSprites;
        [SerializeField]
        private Image wantedPointGradeImage;
        [SerializeField]
        private UIImageText wantedPointHaveText;
        [SerializeField]
        private UIImageText wantedPointNextText;
        [SerializeField]
        private Image wantedPointGuageImage;
        [SerializeField]
        private GameObject wantedAsk;
        [SerializeField, Header("Gold")]
        private UIImageText goldText;
        [SerializeField, Header("SkullGem")]
        private UIImageText gemText;
        [SerializeField, Header("Rudder")]
        private GameObject rudderTimer;
        [SerializeField]
        private UIImageText rudderMinuteText;
        [SerializeField]
        private UIImageText rudderSecondText;
        [SerializeField]
        private UIImageText rudderHaveText;
        [SerializeField]
        private UIImageText rudderMaxText;
        [SerializeField]
        private GameObject rudderMaxMark;
        /// <summary>
        /// Seconds until another RefreshRudder may be sent. It drops every frame and is reset to 3
        /// after each send.
        /// </summary>
        private float rudderRefreshTimer;
        [SerializeField, Header("Ticket")]
        private GameObject ticketTimer;
        [SerializeField]
        private UIImageText ticketMinuteText;
        [SerializeField]
        private UIImageText ticketSecondText;
        [SerializeField]
        private UIImageText ticketHaveText;
        [SerializeField]
        private UIImageText ticketMaxText;
        [SerializeField]
        private GameObject ticketMaxMark;
        /// <summary>
        /// Same throttle as the rudder timer, applied to RefreshTicket.
        /// </summary>
        private float ticketRefreshTimer;
        [SerializeField, Header("MagicBeer")]
        private UIImageText magicBeerText;
        [SerializeField, Header("PlunderRubbur")]
        private GameObject plunderRubburTimer;
        [SerializeField]
        private UIImageText plunderRubburMinuteText;
        [SerializeField]
        private UIImageText plunderRubburSecondText;
        [SerializeField]
        private UIImageText plunderRubburHaveText;
        [SerializeField]
        private UIImageText plunderRubburMaxText;
        [SerializeField]
        private GameObject plunderRubburMaxMark;
        /// <summary>
        /// Same throttle as the rudder timer, applied to RefreshBlackRudder.
        /// </summary>
        private float plunderRubburRefreshTimer;
        /// <summary>
        /// Only Lock, Unlock, Init and the two toggle handlers change it, and each of them calls
        /// RefreshState afterwards.
        /// </summary>
        private StateType state = StateType.Closed;
        /// <summary>
        /// Starts at 0, so the first frame that qualifies sends GuildWarsTime at once. After that
        /// the interval is 20 seconds.
        /// </summary>
        private float RefreshColonyTime;

        /// <summary>
        /// Example: with OpenedResource 0x7f, the panel becomes Locked whatever state is passed.
        /// With 0x0A, the passed state is used. Values are refreshed before visibility, so
        /// RefreshState sees the current user level.
        /// </summary>
        public void Init([Optional, DefaultParameterValue(StateType.Closed)] StateType state)
        {
            this.state = (this.OpenedResource == 0x7f) ? StateType.Locked : state;
            this.RefreshUI();
            this.RefreshState();
        }

        public void RemoveResourcePanel(ResourceType type)
        {
            // Changes only the mask, through Util.BitOption. Nothing on screen changes until
            // RefreshState runs, for example through Init, Lock, Unlock or a toggle.
            this.OpenedResource = global::Util.BitOption.RemoveMaskFromMask(this.OpenedResource, (int) type);
        }

        public void AddResourcePanel(ResourceType type)
        {
            this.OpenedResource = global::Util.BitOption.CombineMask(this.OpenedResource, (int) type);
        }

        public void Lock()
        {
            this.state = StateType.Locked;
            this.RefreshState();
        }

        public void Unlock()
        {
            this.state = StateType.Closed;
            this.RefreshState();
        }

        public void OnClickOpenButton()
        {
            this.state = StateType.Opened;
            this.RefreshState();
        }

        public void OnClickCloseButton()
        {
            this.state = StateType.Closed;
            this.RefreshState();
        }

        public void OnClickProfileNameChange()
        {
            UIManager.Instance.Show<RenamePopup>().Init(RenamePopup.RenameType.User);
        }

        public void OnClickProfileLevel()
        {
            // Opens the UIExtensionClear panel and calls its DontDisplayEffect.
            UIManager.Instance.Show<UIExtensionClear>().DontDisplayEffect();
        }

        /// <summary>
        /// The rename button appears only in PortScene. An empty user name is replaced by a system
        /// text from metadata. Money values are cast to int. The three counter updates run here
        /// too, so their displays refresh without waiting for the next frame.
        /// </summary>
        public override void RefreshUI()
        {
            if (SceneManager.Instance.CurrentScene is PortScene)
            {
                this.renameButton.SetActive(true);
            }
            else
            {
                this.renameButton.SetActive(false);
            }
            string userName = UserDataManager.Instance.UserName;
            this.profileName.text = string.IsNullOrEmpty(userName) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 0x141)).GetText() : userName;
            this.profileLevel.SetNum(UserDataManager.Instance.UserLevel);
            this.goldText.SetNum((int) UserDataManager.Instance.GameMoney);
            this.gemText.SetNum((int) UserDataManager.Instance.CashMoney);
            this.magicBeerText.SetNum((int) UserDataManager.Instance.MagicBeer);
            this.RefreshWantedPoint();
            this.UpdateRudder();
            this.UpdateTicket();
            this.UpdatePlunderRudder();
        }

        /// <summary>
        /// Walks every WantedEvent in table order. Each event whose level and wanted-point needs
        /// are met, and whose Id is above the saved WantedEventStep, raises the step and becomes
        /// the event to run. Because the step rises inside the loop, an event with a lower Id
        /// listed later is skipped. Example: with step 1 and met events with Ids 2 then 3, the step
        /// ends at 3 and event 3 runs. ClientOption is saved even when nothing changed.
        /// RunPopStageEvent gets an empty string when no event qualified.
        /// </summary>
        public void OnFameNotice()
        {
            string container = string.Empty;
            System.Collections.ArrayList metadatas = TableDataManager.GetMetadatas<Metadata.WantedEvent>();
            foreach (Metadata.WantedEvent wantedEvent in metadatas)
            {
                if ((wantedEvent.Lv <= UserDataManager.Instance.UserLevel) && ((wantedEvent.WantedPoint <= UserDataManager.Instance.WantedPoint) && (ClientOption.Instance.WantedEventStep < wantedEvent.Id)))
                {
                    ClientOption.Instance.WantedEventStep = wantedEvent.Id;
                    container = wantedEvent.Event;
                }
            }
            ClientOption.Instance.Save();
            UserDataManager.Instance.RunPopStageEvent(container);
            // Only this handler hides the marker. RefreshWantedPoint can only show it.
            this.wantedAsk.SetActive(false);
        }

        private void RefreshWantedPoint()
        {
            System.Collections.ArrayList metadatas = TableDataManager.GetMetadatas<Metadata.WantedEvent>();
            foreach (Metadata.WantedEvent wantedEvent in metadatas)
            {
                if ((wantedEvent.Lv <= UserDataManager.Instance.UserLevel) && ((wantedEvent.WantedPoint <= UserDataManager.Instance.WantedPoint) && (ClientOption.Instance.WantedEventStep < wantedEvent.Id)))
                {
                    this.wantedAsk.SetActive(true);
                    break;
                }
            }
            this.wantedPointHaveText.SetNum(UserDataManager.Instance.WantedPoint);
            Metadata.WantedRank rank = Metadata.WantedRank.CurWantedRank(UserDataManager.Instance.WantedPoint);
            if (rank != null)
            {
                this.wantedPointGradeImage.sprite = rank.IconAsset;
            }
            Metadata.WantedRank nextRank = Metadata.WantedRank.NextWantedRank(UserDataManager.Instance.WantedPoint);
            if (nextRank != null)
            {
                // Fills the gauge by progress from the current rank's threshold to the next one.
                // Example: thresholds 100 and 300 with 250 points give 150 / 200 = 0.75.
                this.wantedPointGuageImage.fillAmount = (((float) (UserDataManager.Instance.WantedPoint - rank.WantedPoint)) / ((float) (nextRank.WantedPoint - rank.WantedPoint)));
                this.wantedPointNextText.SetNum(nextRank.WantedPoint);
                this.wantedPointNextText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                // With no next rank, the gauge is full and the next-threshold label is hidden.
                this.wantedPointGuageImage.fillAmount = 1f;
                this.wantedPointNextText.transform.parent.gameObject.SetActive(false);
            }
        }

        private void RefreshState()
        {
            // i runs 1, 2, 4 … 64: seven passes over elements 0 to 6, ignoring the mask. Element 7
            // (plunder rudder) is not touched in this state and keeps its previous visibility.
            // Wanted point stays hidden below Config.OpenLevel.WantedPoint.
            if (this.state == StateType.Opened)
            {
                int num = 0;
                for (int i = 1; i < 0x7f; i *= 2)
                {
                    if ((i == 0x40) && (UserDataManager.Instance.UserLevel < Config.OpenLevel.WantedPoint))
                    {
                        this.resourceElements[num].SetActive(false);
                    }
                    else
                    {
                        this.resourceElements[num].SetActive(true);
                    }
                    num++;
                }
                this.openButton.SetActive(false);
                this.closeButton.SetActive(true);
            }
            else
            {
                if (this.state == StateType.Closed)
                {
                    this.openButton.SetActive(true);
                    this.closeButton.SetActive(false);
                }
                else if (this.state == StateType.Locked)
                {
                    this.openButton.SetActive(false);
                    this.closeButton.SetActive(false);
                }
                int index = 0;
                // j runs 1, 2, 4 … 128: eight passes over elements 0 to 7, each shown only if its
                // flag is in the mask. Example: mask 0x0A shows elements 1 and 3.
                for (int j = 1; j < 0xff; j *= 2)
                {
                    if ((j == 0x40) && (UserDataManager.Instance.UserLevel < Config.OpenLevel.WantedPoint))
                    {
                        this.resourceElements[index].SetActive(false);
                    }
                    else if (global::Util.BitOption.CheckMask(this.OpenedResource, j))
                    {
                        this.resourceElements[index].SetActive(true);
                    }
                    else
                    {
                        this.resourceElements[index].SetActive(false);
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Unity calls this every frame while the panel is active. Each counter method checks its
        /// own visibility.
        /// </summary>
        private void Update()
        {
            this.UpdateRudder();
            this.UpdateTicket();
            this.UpdatePlunderRudder();
            this.UpdateColonyTime();
        }

        private void UpdateColonyTime()
        {
            TimeSpan span = DateTime.UtcNow - UserDataManager.Instance.PlunderStart;
            // GuildWarsTime is polled only when both PlunderEnd and PlunderNext are in the past.
            // Otherwise the timer stays frozen.
            if ((UserDataManager.Instance.PlunderEnd - DateTime.UtcNow).TotalSeconds < 0.0)
            {
                if ((UserDataManager.Instance.PlunderNext - DateTime.UtcNow).TotalSeconds < 0.0)
                {
                    this.RefreshColonyTime -= Time.deltaTime;
                    if (this.RefreshColonyTime < 0f)
                    {
                        this.RefreshColonyTime = 20f;
                        GuildWarsTime st = new GuildWarsTime();
                        Galrolio.Network.Write<GuildWarsTime>(st, true);
                    }
                }
            }
        }

        /// <summary>
        /// The timer drops even while the element is hidden, so the first request after it becomes
        /// visible can go out at once. The element counts as visible when the mask has flag 8 or
        /// the bar is Opened.
        /// </summary>
        private void UpdateRudder()
        {
            this.rudderRefreshTimer -= Time.deltaTime;
            if (global::Util.BitOption.CheckMask(this.OpenedResource, 8) || (this.state == StateType.Opened))
            {
                if (UserDataManager.Instance.Rudder >= UserDataManager.Instance.MaxRudder)
                {
                    this.rudderTimer.SetActive(false);
                    this.rudderMaxMark.gameObject.SetActive(true);
                }
                else
                {
                    this.rudderTimer.SetActive(true);
                    this.rudderMaxMark.gameObject.SetActive(false);
                    // Minutes and Seconds are TimeSpan components, not totals: 1:05:30 remaining
                    // shows 05 and 30.
                    TimeSpan span = UserDataManager.Instance.RefreshRudder - DateTime.UtcNow;
                    if (span > TimeSpan.Zero)
                    {
                        this.rudderMinuteText.SetNum(span.Minutes);
                        this.rudderSecondText.SetNum(span.Seconds);
                        UserDataManager.Instance.RudderNeedRefresh = false;
                    }
                    else
                    {
                        this.rudderMinuteText.SetNum(0);
                        this.rudderSecondText.SetNum(0);
                        // The need-refresh flag is written to UserDataManager on every frame, so
                        // it also reflects the time left while the counter is below its maximum.
                        UserDataManager.Instance.RudderNeedRefresh = true;
                    }
                    // While the refresh time stays in the past, a RefreshRudder request goes out
                    // at most once every 3 seconds.
                    if (UserDataManager.Instance.RudderNeedRefresh && (this.rudderRefreshTimer < 0f))
                    {
                        RefreshRudder st = new RefreshRudder();
                        Galrolio.Network.Write<RefreshRudder>(st, true);
                        this.rudderRefreshTimer = 3f;
                    }
                }
                this.rudderHaveText.SetNum(UserDataManager.Instance.Rudder);
                this.rudderMaxText.SetNum(UserDataManager.Instance.MaxRudder);
            }
        }

        /// <summary>
        /// Same flow as UpdateRudder, driven by flag 0x10, the ticket fields and RefreshTicket.
        /// </summary>
        private void UpdateTicket()
        {
            this.ticketRefreshTimer -= Time.deltaTime;
            if (global::Util.BitOption.CheckMask(this.OpenedResource, 0x10) || (this.state == StateType.Opened))
            {
                if (UserDataManager.Instance.Ticket >= UserDataManager.Instance.MaxTicket)
                {
                    this.ticketTimer.SetActive(false);
                    this.ticketMaxMark.gameObject.SetActive(true);
                }
                else
                {
                    this.ticketTimer.SetActive(true);
                    this.ticketMaxMark.gameObject.SetActive(false);
                    TimeSpan span = UserDataManager.Instance.RefreshTicket - DateTime.UtcNow;
                    if (span > TimeSpan.Zero)
                    {
                        this.ticketMinuteText.SetNum(span.Minutes);
                        this.ticketSecondText.SetNum(span.Seconds);
                        UserDataManager.Instance.TicketNeedRefresh = false;
                    }
                    else
                    {
                        UserDataManager.Instance.TicketNeedRefresh = true;
                        this.ticketMinuteText.SetNum(0);
                        this.ticketSecondText.SetNum(0);
                    }
                    if (UserDataManager.Instance.TicketNeedRefresh && (this.ticketRefreshTimer < 0f))
                    {
                        RefreshTicket st = new RefreshTicket();
                        Galrolio.Network.Write<RefreshTicket>(st, true);
                        this.ticketRefreshTimer = 3f;
                    }
                }
                this.ticketHaveText.SetNum(UserDataManager.Instance.Ticket);
                this.ticketMaxText.SetNum(UserDataManager.Instance.MaxTicket);
            }
        }

        /// <summary>
        /// Same flow as UpdateRudder, driven by flag 0x80, the plunder rudder fields and a
        /// RefreshBlackRudder request.
        /// </summary>
        private void UpdatePlunderRudder()
        {
            this.plunderRubburRefreshTimer -= Time.deltaTime;
            if (global::Util.BitOption.CheckMask(this.OpenedResource, 0x80) || (this.state == StateType.Opened))
            {
                if (UserDataManager.Instance.PlunderRudder >= UserDataManager.Instance.MaxPlunderRudder)
                {
                    this.plunderRubburTimer.SetActive(false);
                    this.plunderRubburMaxMark.gameObject.SetActive(true);
                }
                else
                {
                    this.plunderRubburTimer.SetActive(true);
                    this.plunderRubburMaxMark.gameObject.SetActive(false);
                    TimeSpan span = UserDataManager.Instance.RefreshPlunderRudder - DateTime.UtcNow;
                    if (span > TimeSpan.Zero)
                    {
                        this.plunderRubburMinuteText.SetNum(span.Minutes);
                        this.plunderRubburSecondText.SetNum(span.Seconds);
                        UserDataManager.Instance.PlunderRudderNeedRefresh = false;
                    }
                    else
                    {
                        UserDataManager.Instance.PlunderRudderNeedRefresh = true;
                        this.plunderRubburMinuteText.SetNum(0);
                        this.plunderRubburSecondText.SetNum(0);
                    }
                    if (UserDataManager.Instance.PlunderRudderNeedRefresh && (this.plunderRubburRefreshTimer < 0f))
                    {
                        RefreshBlackRudder st = new RefreshBlackRudder();
                        Galrolio.Network.Write<RefreshBlackRudder>(st, true);
                        this.plunderRubburRefreshTimer = 3f;
                    }
                }
                this.plunderRubburHaveText.SetNum(UserDataManager.Instance.PlunderRudder);
                this.plunderRubburMaxText.SetNum(UserDataManager.Instance.MaxPlunderRudder);
            }
        }

        public void OnClickWantedPointInfoButton()
        {
            UIManager.Instance.Show<WantedPointInfoPanel>().Init();
        }

        public void CashPlusClick()
        {
            // Every plus button opens the shop through InitNormalShop with 1 as the second
            // argument. The first argument is 0 here, 1 for gold, 2 for magic beer, 3 for rudder
            // and 4 for ticket.
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(0, 1);
        }

        public void GoldPlusClick()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(1, 1);
        }

        public void RudderPlusClick()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(3, 1);
        }

        public void TicketPlusClick()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(4, 1);
        }

        public void MagicBeerPlusClick()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(2, 1);
        }

        /// <summary>
        /// Single-bit flags combined into OpenedResource. AllNomals is 1+2+4+8+16+32+64 = 127
        /// (0x7f), the first seven flags. All (0xff) adds PlunderRubbur.
        /// </summary>
        public enum ResourceType
        {
            Profile = 1,
            Gold = 2,
            Gem = 4,
            Rudder = 8,
            Ticket = 0x10,
            MagicBeer = 0x20,
            WantedPoint = 0x40,
            AllNomals = 0x7f,
            PlunderRubbur = 0x80,
            All = 0xff
        }

        /// <summary>
        /// Opened shows the normal elements and the close button. Closed shows the masked elements
        /// and the open button. Locked shows the masked elements with neither button.
        /// </summary>
        public enum StateType
        {
            Opened,
            Closed,
            Locked
        }
    }
}

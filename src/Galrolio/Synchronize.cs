/*
 * Handles synchronize messages from the server. Each protected override receives one decoded
 * message and copies its contents into the game's singletons (UserDataManager, GlobalSave,
 * AdsManager, AuthenticationManager), then opens a result popup or refreshes a panel. Popups share
 * one pattern: create a UIPopup, Init it with CommonOk, and put a system string in text slot 0.
 * Panels are refreshed only when TryGetPanel finds them. Server times arrive as tick counts, are
 * turned into DateTime and are compared with DateTime.UtcNow.
 */
using Scene;
using System;
using UnityEngine;

namespace Galrolio
{
    public class Synchronize : Schema.Module.Synchronize
    {
        /// <summary>
        /// Builds one object of each achievement class and drops the reference, so any effect lies
        /// in those constructors. OnUpdateAchievement later reaches these classes only through
        /// their static Instance, and its switch has no case for MapObjectUp, Training or
        /// TrainingSlotUp.
        /// </summary>
        public Synchronize()
        {
            new Override.Achievements.CoinMode();
            new Override.Achievements.GoldMining();
            new Override.Achievements.CashMining();
            new Override.Achievements.Collection();
            new Override.Achievements.Compose();
            new Override.Achievements.DrunkenPirate();
            new Override.Achievements.ClearRegion();
            new Override.Achievements.AcquireCard();
            new Override.Achievements.CardLv();
            new Override.Achievements.Employ();
            new Override.Achievements.EmployPremium();
            new Override.Achievements.EquipedMapObjectCnt();
            new Override.Achievements.EquipItem();
            new Override.Achievements.Evolution();
            new Override.Achievements.MapObjectUp();
            new Override.Achievements.Training();
            new Override.Achievements.TrainingSlotUp();
            new Override.Achievements.UserLv();
            new Override.Achievements.TotalStars();
        }
        /// <summary>
        /// A null replay shows the NoReplay popup; otherwise the data goes to ReplayManager.
        /// </summary>
        protected override void OnLoadReplay(Engine.Framework.Notifier notifier, Message.Module.Synchronize.LoadReplay msg)
        {
            if(msg.Replay == null)
            {
                UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                _style.SetText(0, global::Enums.TextCategory.System, (int)Enums.SystemString.NoReplay);
            }
            else
            {
                ReplayManager.Instance.LoadReplayData(msg.Replay);
            }
        }
        /// <summary>
        /// A zero result marks this package as "1" in PlayerPrefs. The loop then checks every
        /// PackageReward row and returns early, leaving CheckPackage as it was, on the first
        /// package with no stored string. Because the "2" and "1" branches both continue, any
        /// non-empty value counts as settled. With stored values "1", "" and "2", the method
        /// returns at the second row. With no rows at all, CheckPackage is cleared.
        /// </summary>
        protected override void OnPackageReward(Engine.Framework.Notifier notifier, Message.Module.Synchronize.PackageReward msg)
        {
            if (msg.Result == 0)
            {
                PlayerPrefs.SetString(msg.Package, "1");
            }
            var data = TableDataManager.GetMetadatas<Metadata.PackageReward>();
            foreach (Metadata.PackageReward iter in data)
            {
                string str = PlayerPrefs.GetString(iter.PackageName);
                if (string.IsNullOrEmpty(str))
                { return; }

                if (str == "2")
                { continue; }
                else if (str == "1")
                { continue; }
            }
            PortScene.CheckPackage = false;
        }
        /// <summary>
        /// Each listed result code opens the popup with its own message; a code not listed here
        /// opens nothing.
        /// </summary>
        protected override void OnRewardCoupon(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RewardCoupon msg)
        {
            switch (msg.Result)
            {
                case Message.Module.Synchronize.RewardCoupon.ErrorCode.Success:
                    {
                        UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                        _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.BuyConfirm);
                        break;
                    }
                case Message.Module.Synchronize.RewardCoupon.ErrorCode.Duplicated:
                    {
                        UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                        _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.CouponDuplicated);
                        break;
                    }
                case Message.Module.Synchronize.RewardCoupon.ErrorCode.AlreadyUsed:
                    {
                        UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                        _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.AlreadUseCoupon);
                        break;
                    }
                case Message.Module.Synchronize.RewardCoupon.ErrorCode.expired:
                    {
                        UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                        _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.CouponExpired);
                        break;
                    }
                case Message.Module.Synchronize.RewardCoupon.ErrorCode.OverCount:
                    {
                        UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                        UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                        _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.ExceedCouponAcceptCount);
                        break;
                    }
            }
        }
        /// <summary>
        /// Both flags are cleared first, so a boon missing from this message switches its flag off.
        /// Only unexpired boons set them again. Boost boons are skipped. If two boons share a type,
        /// the later one's expiry wins.
        /// </summary>
        protected override void OnBoon(Engine.Framework.Notifier notifier, Message.Module.Synchronize.Boon msg)
        {
            GlobalSave.Instance.FirstPurchase = false;
            GlobalSave.Instance.Region2X = false;
            for (var i = 0; i < msg.Boons.Count; i++)
            {
                Schema.Data.Boon boon = msg.Boons[i];
                // Expire is a tick count; DateTime comparison ignores Kind, so these ticks are
                // checked against UtcNow as UTC.
                var expireTime = new DateTime(boon.Expire);

                if (expireTime < DateTime.UtcNow)
                { continue; }

                var TimeSpanToExpire = (expireTime - DateTime.UtcNow);

                switch (boon.Type)
                {
                    case Schema.Enums.Boon.Type.Boost:
                        {
                            break;
                        }
                    case Schema.Enums.Boon.Type.FirstCostPurchase:
                        {
                            GlobalSave.Instance.FirstPurchase = true;
                            GlobalSave.Instance.FirstPurchaseExpire = expireTime;
                            break;
                        }
                    case Schema.Enums.Boon.Type.Region2X:
                        {
                            GlobalSave.Instance.Region2X = true;
                            GlobalSave.Instance.Region2XExpire = expireTime;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// A failed result returns before touching cards or currency. On success the reward card is
        /// added first. The confirmation popup shows only when the reward has UID 0 and its card
        /// type is none of Cash, Gold, MagicBeer, Ticket, Skin or Rudder. Currency is set last for
        /// every successful ad type.
        /// </summary>
        protected override void OnRewardAds(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RewardAds msg)
        {
            if (msg.Result != Message.Module.Synchronize.RewardAds.ErrorCode.Success)
            { return; }

            // 보상
            if (msg.Reward != null)
            {
                Schema.Data.Character _reward = msg.Reward;

                var obj = UserDataManager.Instance.AddCard(_reward);
                if (_reward.UID == 0)
                {
                    Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(_reward.Id);
                    if (card != null)
                    {
                        // Resource-like card types get no popup; every other type found in the
                        // table shows BuyConfirm.
                        if (card.CharType == Enums.CardMeta.CardType.Cash || card.CharType == Enums.CardMeta.CardType.Gold || card.CharType == Enums.CardMeta.CardType.MagicBeer || card.CharType == Enums.CardMeta.CardType.Ticket||card.CharType== Enums.CardMeta.CardType.Skin || card.CharType == Enums.CardMeta.CardType.Rudder)
                        {
                        }
                        else
                        {
                            UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                            UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                            _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.BuyConfirm);
                        }
                    }
                }
            }

            switch (msg.Type)
            {
                case Schema.Enums.Ads.Type.FreeCashCoin:
                    {
                        UI.FreeAwardPanel awardPanel;
                        if (UIManager.Instance.TryGetPanel(out awardPanel)) { awardPanel.Refresh(); }
                        break;
                    }
                case Schema.Enums.Ads.Type.MagicBeerStep:
                    {
                        break;
                    }
            }
            UserDataManager.Instance.SetCurrency(msg.Currency);
        }
        /// <summary>
        /// Each entry sets the next allowed time for its ad type from its tick Timestamp.
        /// InstantStep entries also keep Value1 as the ad id. MagicBeerStep entries are ignored.
        /// </summary>
        protected override void OnAds(Engine.Framework.Notifier notifier, Message.Module.Synchronize.Ads msg)
        {
            for (var i = 0; i < msg.Infos.Count; i++)
            {
                Schema.Data.Ads ads = msg.Infos[i];

                switch (ads.Type)
                {
                    case Schema.Enums.Ads.Type.MagicBeerStep:
                        {
                            break;
                        }
                    case Schema.Enums.Ads.Type.BoonStep:
                        {
                            AdsManager.Instance.NextBoonAdsTime = new DateTime(ads.Timestamp);
                            break;
                        }
                    case Schema.Enums.Ads.Type.InstantStep:
                        {
                            AdsManager.Instance.NextInstantStepAdsTime = new DateTime(ads.Timestamp);
                            AdsManager.Instance.InstantStepAdsId = ads.Value1;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// A nonzero Idx means a linked account. Facebook saves the Facebook platform, GPG saves
        /// nothing, and any other platform saves the main one.
        /// </summary>
        protected override void OnLinkAccount(Engine.Framework.Notifier notifier, Message.Module.Synchronize.LinkAccount msg)
        {
            if (msg.Idx != 0)
            {
                if (msg.Platform == Schema.Enums.Platform.Type.Facebook)
                    AuthenticationManager.Instance.SaveFacebookPlatform();              
                else if (msg.Platform != Schema.Enums.Platform.Type.GPG)
                    AuthenticationManager.Instance.SaveMainPlatform();
            }

            // When the linked account differs from the signed-in UserNo, local login state is
            // cleared before the title scene is loaded: UserNo is zeroed, OnLogin is turned off
            // and user data is cleared.
            if (msg.Idx != 0 && AuthenticationManager.Instance.UserNo != msg.Idx)
            {
                AuthenticationManager.Instance.UserNo = 0;
                UserDataManager.Instance.OnLogin = false;                                                             
                UserDataManager.Instance.DataClear();
                AuthenticationManager.Instance.ToTitleScene();

            }
        }
        /// <summary>
        /// Only NotAchieved is treated as failure; any other result code takes the reward path.
        /// That path shows a popup, refreshes an open world map, clears the new-achievement flag,
        /// applies currency and adds each reward card in order.
        /// </summary>
        protected override void OnRewardAchievement(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RewardAchievement msg)
        {
            if (msg.Result == Message.Module.Synchronize.RewardAchievement.ErrorCode.NotAchieved)
            {
                UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.NotAchievement);
                return;
            }
            UI.UIPopup _uiPopup2 = UIManager.Instance.Create<UI.UIPopup>();
            UI.Popup.DefualtPopupStyle _style2 = _uiPopup2.Init(UI.UIPopup.PopupStyle.CommonOk);
            _style2.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.RecievReward);
            UI.WorldMapPanel _worldMapPanel;
            if (UIManager.Instance.TryGetPanel(out _worldMapPanel))
            { _worldMapPanel.Refresh(); }
            GlobalSave.Instance.newAchievement = false;
            UserDataManager.Instance.SetCurrency(msg.Currency);

            for (int i = 0; i < msg.Rewards.Count; i++)
            {
                Schema.Data.Character character = msg.Rewards[i];

                var obj= UserDataManager.Instance.AddCard(character);
            }
        }

        /// <summary>
        /// Stores the rudder count and turns the tick count into the time of the next refresh; the
        /// ticket and black-rudder handlers below follow the same pattern.
        /// </summary>
        protected override void OnRefreshRudder(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RefreshRudder msg)
        {
            UserDataManager.Instance.Rudder = msg.Rudder;
            UserDataManager.Instance.RefreshRudder = new DateTime(msg.RefreshKeyTime);

        }
        protected override void OnRefreshTicket(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RefreshTicket msg)
        {
            UserDataManager.Instance.Ticket = msg.Ticket;
            UserDataManager.Instance.RefreshTicket = new DateTime(msg.RefreshTicketTime);

        }
        protected override void OnRefreshBlackRudder(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RefreshBlackRudder msg)
        {
            UserDataManager.Instance.PlunderRudder = msg.BlackRudder;
            UserDataManager.Instance.RefreshPlunderRudder = new DateTime(msg.RefreshBlackRudderTime);

        }
        /// <summary>
        /// msg.Type is cast to the achievement enum and handed to the matching singleton's SetData.
        /// Types without a case are ignored, but the panel refresh below still runs for them.
        /// </summary>
        protected override void OnUpdateAchievement(Engine.Framework.Notifier notifier, Message.Module.Synchronize.UpdateAchievement msg)
        {
            switch (((Schema.Enums.Achievement.Type)msg.Type))
            {
                case Schema.Enums.Achievement.Type.CashMining:
                    {
                        global::Override.Achievements.CashMining.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.ClearRegion:
                    {
                        global::Override.Achievements.ClearRegion.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.CoinMode:
                    {
                        global::Override.Achievements.CoinMode.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.Collection:
                    {
                        global::Override.Achievements.Collection.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.Compose:
                    {
                        global::Override.Achievements.Compose.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.DrunkenPirate:
                    {
                        global::Override.Achievements.DrunkenPirate.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.GoldMining:
                    {
                        global::Override.Achievements.GoldMining.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.AcquireCard:
                    {
                        global::Override.Achievements.AcquireCard.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.CardLv:
                    {
                        global::Override.Achievements.CardLv.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.Employ:
                    {
                        global::Override.Achievements.Employ.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.EmployPremium:
                    {
                        global::Override.Achievements.EmployPremium.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.EquipedMapObjectCnt:
                    {
                        global::Override.Achievements.EquipedMapObjectCnt.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.EquipItem:
                    {
                        global::Override.Achievements.EquipItem.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.Evolution:
                    {
                        global::Override.Achievements.Evolution.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.UserLv:
                    {
                        global::Override.Achievements.UserLv.Instance.SetData(msg);
                        break;
                    }
                case Schema.Enums.Achievement.Type.TotalStars:
                    {
                        global::Override.Achievements.TotalStars.Instance.SetData(msg);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // Only this handler checks UIManager.Instance for null before using it. The
            // achievements panel gets its torch refresh flag set, and the guide and star panels
            // refresh at once.
            if (UIManager.Instance != null)
            {
                UI.AchievementsPanel ch;
                if(UIManager.Instance.TryGetPanel(out ch))
                {
                    ch.RefreshTourch = true;
                }
                UI.GuidePanel gp;
                if(UIManager.Instance.TryGetPanel(out gp))
                {
                    gp.RefreshUI();
                }

                UI.StarTotalPanel st;
                if(UIManager.Instance.TryGetPanel(out st))
                {
                    st.RefreshUI();
                }
            }
        }
        /// <summary>
        /// For Daily, currency, day and id are stored and each reward card is added.
        /// isDailyRewardOn becomes true only if Rewards is not empty. For Cash, cards are not added
        /// here; only the cash-reward state and currency change.
        /// </summary>
        protected override void OnRewardDaily(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RewardDaily msg)
        {
            if(msg.Type == Schema.Enums.RewardDaily.Type.Daily)
            {
                UserDataManager.Instance.SetCurrency(msg.Currency);
                Util.Debug.Log(msg.Day.ToString() + "," + msg.Id.ToString());
                GlobalSave.Instance.DailyDay =msg.Day;
                GlobalSave.Instance.DailyId = msg.Id;
                foreach (var item in msg.Rewards)
                {
                    GlobalSave.Instance.isDailyRewardOn = true;
                    var obj = UserDataManager.Instance.AddCard(item);
                }
            }
            else if(msg.Type == Schema.Enums.RewardDaily.Type.Cash)
            {
                // Id -1 together with Day 0 means the cash reward can be bought: Id -1 with Day 3,
                // or Id 5 with Day 0, both set it to false.
                if (msg.Id == -1&&msg.Day==0)
                {
                    GlobalSave.Instance.isCashRewardBuyPossible = true;
                }
                else
                {
                    GlobalSave.Instance.isCashRewardBuyPossible = false;
                }
                GlobalSave.Instance.CashDay = msg.Day;
                // The flag turns true when at least one reward is present and is never cleared
                // here.
                foreach (var item in msg.Rewards)
                { 
                    GlobalSave.Instance.isCashRewardOn =true;
                }
                UserDataManager.Instance.SetCurrency(msg.Currency);
                UI.PirateCoinShopPanel panel;
                if (UIManager.Instance.TryGetPanel<UI.PirateCoinShopPanel>(out panel))
                {
                    panel.Refresh();
                }
               
            }
        }
        /// <summary>
        /// The message is used only when PlayerInfoPanel is open. Its existing Data is reused and
        /// refilled, or a new User is made when it has none, and then handed back through
        /// panel.Init.
        /// </summary>
        protected override void OnGetUserInfo(Engine.Framework.Notifier notifier, Message.Module.Synchronize.GetUserInfo msg)
        {
            UI.PlayerInfoPanel panel = null;
            if (UIManager.Instance.TryGetPanel(out panel))
            {

                Data.User data = null;
                if (panel.Data != null)
                {
                    data = panel.Data;
                }
                else
                {
                    data = new Data.User();
                }
                data.Init(msg);

                panel.Init(data);

            }
        }
        /// <summary>
        /// The whole message is kept in a static field so the coin shop can read purchase counts
        /// when it refreshes.
        /// </summary>
        protected override void OnPurchaseCount(Engine.Framework.Notifier notifier, Message.Module.Synchronize.PurchaseCount msg)
        {
            UserDataManager.PurchaseCountMsg = msg;

            UI.PirateCoinShopPanel panel;
            if (UIManager.Instance.TryGetPanel(out panel))
            {
                panel.Refresh();
            }

        }
        /// <summary>
        /// The network is reset before the popup appears. Its button 0 calls logOut, which loads
        /// the title scene.
        /// </summary>
        protected override void OnLogout(Engine.Framework.Notifier notifier, Message.Module.Synchronize.Logout msg)
        {
            Network.Reset();

            UI.Popup.DefualtPopupStyle style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);


            style.AddButtonEvent(0, logOut, true);
            style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.SomeProblem);
        }
        void logOut()
        {
            AuthenticationManager.Instance.ToTitleScene();
        }
        protected override void OnBoostCandidate(Engine.Framework.Notifier notifier, Message.Module.Synchronize.BoostCandidate msg)
        {
            GlobalSave.Instance.listPremiumPack = msg.Ids;
        }
        protected override void OnAddBoon(Engine.Framework.Notifier notifier, Message.Module.Synchronize.AddBoon msg)
        {
        }
        protected override void OnGuildChat(Engine.Framework.Notifier notifier, Message.Module.Synchronize.GuildChat msg)
        {
            UI.ChattingPanel.OnChatList(msg);
        }

        /// <summary>
        /// A timestamp already in the past is stored as DateTime.MinValue; otherwise the ticks
        /// become the next update time. Win, lose and score are stored before the panel is
        /// notified.
        /// </summary>
        protected override void OnUpdateWantedPoint(Engine.Framework.Notifier notifier, Message.Module.Synchronize.UpdateWantedPoint msg)
        {
            long currentTicks = DateTime.UtcNow.Ticks;
            if (currentTicks > msg.Timestamp)
                UserDataManager.Instance.UpdateWantedPointTime = DateTime.MinValue;
            else
                UserDataManager.Instance.UpdateWantedPointTime = new DateTime(msg.Timestamp);


            UserDataManager.Instance.UpdateWantedPointWin = msg.Win;
            UserDataManager.Instance.UpdateWantedPointLose = msg.Lose;
            UserDataManager.Instance.UpdateWantedPointScore = msg.Score;
            UI.WantedPointInfoPanel.ReciveMessege();
        }
        /// <summary>
        /// Parse unpacks the packed score into point, win and lose; only point is kept, together
        /// with the season end time, before the resource panel is redrawn.
        /// </summary>
        protected override void OnWantedPoint(Engine.Framework.Notifier notifier, Message.Module.Synchronize.WantedPoint msg)
        {
            int point;
            ushort win, lose;
            UserDataManager.ScoreInfo.Parse(msg.Point, out point, out win, out lose);

            UserDataManager.Instance.wantedPointFinishTime = new DateTime(msg.EndSeason);
            UserDataManager.Instance.WantedPoint = point;
            UIManager.Instance.RefreshUI<UI.ResourcePanel>();
        }
        /// <summary>
        /// The arena total is unpacked the same way; rank, point and season end are stored before
        /// the message goes on to the communication panel.
        /// </summary>
        protected override void OnAreanaRanking(Engine.Framework.Notifier notifier, Message.Module.Synchronize.AreanaRanking msg)
        {

            int point;
            ushort win, lose;
            UserDataManager.ScoreInfo.Parse(msg.MyTotal, out point, out win, out lose);
            UserDataManager.Instance.ArenaRankRanking = msg.MyRank;
            UserDataManager.Instance.ArenaRankScore = point;
            UserDataManager.Instance.arenaFinishTime = new DateTime(msg.EndSeason);
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        /// <summary>
        /// Only the personal rank and rate are stored here before the message goes to the
        /// communication panel.
        /// </summary>
        protected override void OnPersnalWantedRanking(Engine.Framework.Notifier notifier, Message.Module.Synchronize.PersnalWantedRanking msg)
        {
            int point;
            ushort win, lose;
            UserDataManager.ScoreInfo.Parse(msg.MyTotal, out point, out win, out lose);
            UserDataManager.Instance.WantedPointRanking = msg.MyRank;
            UserDataManager.Instance.WantedPointRate = msg.MyRate;
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        protected override void OnPlanetArcadeScore(Engine.Framework.Notifier notifier, Message.Module.Synchronize.PlanetArcadeScore msg)
        {
            if(Config.Event.PlanetArcade==0)
            {
                return;
            }
        }
        /// <summary>
        /// The mission list is replaced wholesale. Any mission that CheckMisson reports sets the
        /// new-achievement flag, which is never cleared here. current and max are passed by ref and
        /// not reset, so values left by one mission carry into the next call.
        /// </summary>
        protected override void OnMission(Engine.Framework.Notifier notifier, Message.Module.Synchronize.Mission msg)
        {
            UserDataManager.Instance.Missions = msg.Missions;
            int current = 0;
            int max = 0;
            for (int i = 0; i < UserDataManager.Instance.Missions.Count; i++)
            {
                if (Metadata.Mission.CheckMisson(UserDataManager.Instance.Missions[i], ref current, ref max))
                {
                    GlobalSave.Instance.newAchievement = true;
                }
            }

            UI.AchievementsPanel ch;
            if (UIManager.Instance.TryGetPanel(out ch))
            {
                ch.RefreshTourch = true;
            }
        }
        /// <summary>
        /// Any non-success result shows NotAchievement and stops. Success mirrors
        /// OnRewardAchievement but adds a single reward card before setting currency.
        /// </summary>
        protected override void OnRewardMission(Engine.Framework.Notifier notifier, Message.Module.Synchronize.RewardMission msg)
        {
            if(msg.Result != Message.Module.Synchronize.RewardMission.ErrorCode.Success)
            {
                UI.UIPopup _uiPopup = UIManager.Instance.Create<UI.UIPopup>();
                UI.Popup.DefualtPopupStyle _style = _uiPopup.Init(UI.UIPopup.PopupStyle.CommonOk);
                _style.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.NotAchievement);
                return;
            }
            UI.UIPopup _uiPopup2 = UIManager.Instance.Create<UI.UIPopup>();
            UI.Popup.DefualtPopupStyle _style2 = _uiPopup2.Init(UI.UIPopup.PopupStyle.CommonOk);
            _style2.SetText(0, Enums.TextCategory.System, (int)Enums.SystemString.RecievReward);
            UI.WorldMapPanel _worldMapPanel;
            if (UIManager.Instance.TryGetPanel(out _worldMapPanel))
            { _worldMapPanel.Refresh(); }

            GlobalSave.Instance.newAchievement = false;
            var obj = UserDataManager.Instance.AddCard(msg.Reward);
            UserDataManager.Instance.SetCurrency(msg.Currency);
        }
    }
}

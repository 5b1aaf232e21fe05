using System;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop, pirate coins and ads, from the port: buying with jewels and gold, a package's
    /// contents, a purchase with money (never paid here), a day's ad and a premium coin's retry.
    /// </summary>
    public class ShopTests
    {
        const string ToShop = PortTests.ToPort + "click InPortPanel/OnShopButtonClick\nwait 1\n";
        const string ToCoins = PortTests.ToPort + "click InPortPanel/OnEmployButtonClick\nwait 1\n";
        const string Buy = "click UIPopup/CommonOkCancel/Ok\nwait 1\n";

        [Fact]
        public void TheShopSellsGoldForJewelsAndRefusesWhenJewelsAreShort()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 15);
                // Buy1 costs 10 jewels for 1000 gold. The second try has only 5 jewels left and is
                // refused.
                string output = run.Play(ToShop + "dump\nclick BuyButtons/Buy1\n" + Buy + "click BuyButtons/Buy1\n" + Buy + "dump");
                Assert.Contains("priceText \"10\"", output);
                Assert.Contains("NameText \"x1000\"", output);
                Assert.Equal(2000, account.Currency.Gold);
                Assert.Equal(5, account.Currency.Cash);
                Assert.Equal("5", PortTests.Number(output, "JemText"));
            }
        }

        [Fact]
        public void APirateCoinIsBoughtWithGoldAndOpened()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1500, 0);
                // The coin costs 1000 of the 1500 gold and adds a third card to the two the
                // account starts with.
                string output = run.Play(ToCoins + "click BuyButtons/Buy0\n" + Buy + "wait 2\nclick CoinBord/One/Coin0\nwait 1\ndump");
                Assert.Equal(500, account.Currency.Gold);
                Assert.Equal(3, account.Cards.Count);
                string skeleton = (string)Tables.Row("Card", account.Cards[2].Id).Attribute("Skeleton");
                // Searched from the open panel on, so the image must be the new card's.
                Assert.Contains("characterImage <" + skeleton + ">", output.Substring(output.IndexOf("    PirateCoinOpenPanel")));
                Assert.Contains("OpenBtnText \"OK\"", output);
            }
        }

        [Fact]
        public void APackagesInfoShowsWhatItHolds()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(3, 1000, 100);
                string output = run.Play(ToShop + "click AskBtn[1]\nwait 1\ndump");
                Assert.Contains("text \"What the package holds\"", output);
                Assert.Contains("Name \"Gold\"", output);
                Assert.Contains("Name \"Jewel\"", output);
                Assert.Contains("Name \"Cutlass\"", output);
            }
        }

        [Fact]
        public void ASoldPirateIsBroughtBackFromTheCollectionForItsRanksPrice()
        {
            using (GameRun run = new GameRun())
            {
                // A pirate first held in this sign-in (Bart, from the mail) is in the collection at once.
                Account account = PortTests.Player(3, 3000, 0);
                account.AddMail(Schema.Enums.Mail.Type.General, "1|", 1003, 1);
                // The pirate is sold and then revived from the collection card at index 2.
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnClickMail\nwait 1\nclick Normal/List/Mail(Clone)/OnClickConfirm\nwait 1\nback\nwait 1\nclick InPortPanel/OnManageButtonClick\nwait 2\nclick PirateCoin0\nwait 2\nclick OnClickPirateSell\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nwait 2\nback\nwait 1\nback\nwait 1\nclick InPortPanel/OnClickCollectionButton\nwait 2\nclick Card(Clone)[2]\nwait 1\nclick SimpleCardInfoPanel/OnClickCollectionRevive\nwait 1\ndump\nclick UIPopup/CommonOkCancelResource/Ok\nwait 2");
                Assert.Contains("Text \"Bring this pirate back for 3000 gold?\"", output);
                Assert.Contains(account.Cards, card => card.Id == 1003);
                // 3200 is the gold after the mail and the sale; the revival takes 3000 of it.
                Assert.Equal(3200 - 3000, account.Currency.Gold);
            }
        }

        [Fact]
        public void APurchaseWithMoneyIsLeftUnpaidAndGrantsNothing()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 100);
                string output = run.Play(ToShop + "click Tabs/Tab1\nwait 1\ndump\nclick BuyButtons/Buy2\nwait 2\nclick Tabs/Tab2\nwait 1\nclick ResourcePanel/RudderPlusClick\nwait 1\ndump");
                Assert.DoesNotContain("[Exception]", output);
                Assert.Contains("NameTapTitle_Shop \"Rudders\"", output.Substring(output.LastIndexOf("> dump")));
                Assert.Contains("priceText \"T-$0.99\"", output);
                Assert.Contains("[Billing] cash_100_g not paid", output);
                Assert.Contains("[PURCHASE] Fail", output);
                // Nothing is paid, so the jewels stay at 100 and the card count at 2.
                Assert.Equal(100, account.Currency.Cash);
                Assert.Equal(2, account.Cards.Count);
            }
        }

        [Fact]
        public void AnAdIsRewardedOnceADay()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 100);
                string watch = "click FreeAwardPanel/OnClickInstantStep\nwait 2\n";
                string output = run.Play(PortTests.ToPort + "click InPortPanel/OnFreeAwardPanel\nwait 1\n" + watch + watch + "click FreeAwardPanel/OnClickBoon\nwait 2\ndump");
                // Both watches play an ad, but only the first is rewarded; the next is allowed at
                // tomorrow's UTC midnight.
                Assert.Equal(2, Regex.Matches(output, "\\[Ads\\] rewardedVideo").Count);
                Assert.Equal(DateTime.UtcNow.Date.AddDays(1).Ticks, account.NextAds[Schema.Enums.Ads.Type.InstantStep]);
                // The reward is either 100 gold or 10 jewels, never both and never neither.
                Assert.True(account.Currency.Gold == 1100 ^ account.Currency.Cash == 110);
                // The boon timer has just started, so it shows 29:5x.
                Assert.Matches("OnClickBoon <m_Sprite> \\[disabled\\] \\[button\\]\n +Time \"29:5\\d\"", output);
                Assert.Matches("OnClickInstantStep <m_Sprite> \\[disabled\\] \\[button\\]\n +Time \"\\d+:\\d\\d\"", output);
            }
        }

        [Fact]
        public void APremiumCoinsLastPirateIsDrawnAgainForJewels()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 200);
                // Opens the premium list, buys the coin, draws and then redraws once.
                string output = run.Play(ToCoins + "click Packs/Pack1\nclick PirateCoinShopPanel/OnPremiumPackList\nwait 1\ndump\nclick RetryBoostPanel/OnClickClose\nwait 1\nclick BuyButtons/Buy0\n" + Buy + "wait 2\nclick CoinBord/Premium/Coin0\nwait 1\n"
                    + "click RefreshBtn\nwait 1\ndump\nclick PremiumRetryBoostPanel/OnRetryBoost\nwait 2\ndump");
                Assert.Contains("Text \"Pirates a premium coin may hold\"", output);
                Assert.Contains("text \"2 draws left\"", output);
                Assert.Contains("priceText \"30\"", output);
                Assert.Contains("text \"1 draws left\"", output);
                // Coin and redraw together take 130 of the 200 jewels.
                Assert.Equal(70, account.Currency.Cash);
                Assert.Equal(3, account.Cards.Count);
                Schema.Data.RetryBoost used = account.RetryBoosts.Find(r => r.UID != 0);
                // The retry record keeps the redrawn card's UID with its new card id.
                Assert.Equal(account.Cards[2].UID, used.UID);
                Assert.Equal(used.Card, account.Cards[2].Id);
            }
        }

        [Fact]
        public void ALimitedItemIsSoldOncePerAccountEvenAfterARestartAndAWantedItemFromItsRank()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 200);
                string select = "click Shop/shopInfoPrefab(Clone)[3]\nwait 1\n";
                // Buys the limited item, then tries again in the same sign-in. The next Play is a
                // restart that tries a third time.
                string first = run.Play(ToShop + select + "dump\nclick BuyButtons/Buy2\n" + Buy + "wait 1\nclick PirateCoinOpenPanel/OnClose\nwait 1\n" + select + "click BuyButtons/Buy2\nwait 1\ndump");
                string again = run.Play(ToShop + select + "click BuyButtons/Buy2\nwait 1\ndump");
                Assert.Contains("bord2_Pack \"0 / 1\"", first);
                Assert.Contains("bord2_Pack \"1 / 1\"", first.Substring(first.LastIndexOf("> dump")));
                Assert.Contains("bord2_Pack \"1 / 1\"", again);
                // Only the first purchase is paid: 200 - 50 = 150 jewels.
                Assert.Equal(150, account.Currency.Cash);
                Assert.Single(account.Cards.FindAll(c => c.Id == 9001));

                // The Flintlock needs the second wanted rank (200 points): a rookie is refused.
                string wanted = ToShop + "click Tabs/Tab2\nwait 1\nclick BuyButtonsWanted/Buy2\n" + Buy + "wait 1\ndump";
                string rookie = run.Play(wanted);
                // 200 points reach the second wanted rank.
                account.WantedPoint = 200;
                string ranked = run.Play(wanted);
                Assert.Contains("WantedName \"Rookie Pirate\"", rookie);
                Assert.DoesNotContain("PirateCoinOpenPanel", rookie);
                Assert.Contains("PirateCoinOpenPanel", ranked);
                // The Flintlock costs 40 jewels: 150 to 110.
                Assert.Equal(110, account.Currency.Cash);
                Assert.Single(account.Cards.FindAll(c => c.Id == 2002));

                // Storage bought below the cap grows at once, on the server and in the port.
                account.Inventory.Pirate = 195;
                string storage = run.Play(ToShop + "click Tabs/Tab1\nwait 1\nclick Shop/shopInfoPrefab(Clone)[5]\nwait 1\nclick BuyButtons/Buy2\n" + Buy + "wait 1\nback\nwait 1\ndump");
                Assert.Equal(200, account.Inventory.Pirate);
                Assert.Equal("200", PortTests.Number(storage, "piratesStorageSizeText"));

                // Pirate storage already at Config Inventory PirateMax (200): the shop offers it no more and it is not enlarged.
                run.Play(ToShop + "click Tabs/Tab1\nwait 1\nclick Shop/shopInfoPrefab(Clone)[5]\nwait 1\nclick BuyButtons/Buy2\n" + Buy + "wait 1");
                // Already at the cap, a further buy leaves the storage at 200.
                Assert.Equal(200, account.Inventory.Pirate);
            }
        }
    }
}

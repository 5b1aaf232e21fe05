using System.IO;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The option panel and the player's account, from the port: sound, music, push and language,
    /// linked sign-ins, the community page, the player's name, coupons, quitting and starting over
    /// (or keeping an account withdrawn within its grace time).
    /// </summary>
    public class OptionTests
    {
        const string ToOptions = PortTests.ToPort + "click InPortPanel/OnClickOption\nwait 1\n";

        [Fact]
        public void SoundMusicPushAndLanguageChangeAndAreKeptForTheNextStart()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(3, 1000, 100);
                string changed = run.Play(ToOptions + "click Sound/OnTogglEffectSound\nclick Music/OnTogglBackgroundSound\nclick Push/OnTogglPushAlram\nclick OnLangugeClick\nclick langugeListParent/Korean\nwait 1\nclick OnClickQnA\nwait 1\ndump");
                Assert.Contains("langugeButton \"한국어\"", changed);
                Assert.Contains("Text \"고객 센터 페이지로 이동하시겠습니까?\"", changed);
                Assert.True(File.Exists(Path.Combine(run.DataPath, "Optio.dt")));
                Assert.Contains("GooglePush\tFalse", File.ReadAllText(Path.Combine(run.DataPath, "playerprefs.txt")));

                string next = run.Play(ToOptions + "dump");
                Assert.Contains("OnTogglEffectSound <m_Sprite> [off]", next);
                Assert.Contains("OnTogglBackgroundSound <m_Sprite> [off]", next);
                Assert.Contains("OnTogglPushAlram <m_Sprite> [off]", next);
                Assert.Contains("OnTogglInfoPublic <m_Sprite> [on]", next);
                Assert.Contains("langugeButton \"한국어\"", next);

                // A file holding anything but options is not read back as them.
                string other = Path.Combine(run.DataPath, "other.dt");
                Util.BinaryFile.Save(other, new System.Collections.Generic.List<string> { "sail" });
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Util.BinaryFile.TempFileLoad<ClientOption>(other));
            }
        }

        [Fact]
        public void FacebookAndInstagramAreLinkedAndTheCommunityPageOpens()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 100);
                string output = run.Play(ToOptions + "click Facebook/OnTogleFacebookPlatformSignIn\nwait 1\nclick Instagram/OnTogleInstagramPlatformSignIn\nwait 1\n"
                    + "click Instagram/OnTogleInstagramPlatformSignIn\nclick OnClickQnA\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.Same(account, Accounts.Find(Schema.Enums.Platform.Type.Facebook, "Flocal-facebook-player"));
                Assert.Same(account, Accounts.Find(Schema.Enums.Platform.Type.Instagram, "local-instagram-player"));
                Assert.Contains("OnTogleInstagramPlatformSignIn <m_Sprite> [off]", output);
                Assert.Contains("[Application] OpenURL http://community.example/support", output);
            }
        }

        [Fact]
        public void AnInstagramLinkThatFailsLeavesThePlayerWhereHeIs()
        {
            using (GameRun run = new GameRun())
            {
                PortTests.Player(3, 1000, 100);
                string output = run.Play(ToOptions + "click Instagram/OnTogleInstagramPlatformSignIn\nwait 2\ndump",
                    new System.Collections.Generic.Dictionary<string, string>() { { "GAME_INSTAGRAM_ID", "" } });
                Assert.DoesNotContain("loaded AuthenticationScene", output.Substring(output.LastIndexOf("> click Instagram")));
                Assert.Contains("OptionPanel", output.Substring(output.LastIndexOf("> dump")));
            }
        }

        [Fact]
        public void ThePlayerReadsTheirNameAndRenamesForJewelsButNotToAnEmptyOrTakenName()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 150);
                Accounts.SignIn(Schema.Enums.Platform.Type.Google, "someone-else").Name = "Redbeard";
                string open = "click ResourcePanel/OnClickProfileNameChange\nwait 1\n";
                string rename = "type RenamePopup/nameInfupField {0}\nclick RenamePopup/OnClickOK\nwait 1\n";
                string output = run.Play(ToOptions + "dump\nclick OptionPanel/OnClickClose\nwait 1\n"
                    + open + string.Format(rename, "Redbeard") + "click UIPopup/CommonOkCancel/Ok\nwait 1\n"
                    + string.Format(rename, "   Q") + "click UIPopup/CommonOkCancel/Ok\nwait 1\n"
                    + string.Format(rename, "Blackbeard") + "click UIPopup/CommonOkCancel/Ok\nwait 1\ndump\n"
                    + open + string.Format(rename, "Greybeard") + "dump\nclick UIPopup/CommonOk/Ok\nwait 1\n"
                    + string.Format(rename, "") + "dump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("userID \"" + account.UserNo + "\"", dumps[1]);
                Assert.Contains("profileName \"Blackbeard\"", dumps[2]);
                Assert.Contains("gemText\n        TransformParent\n          Image(Clone) <5>\n          Image(Clone) <0>\n        fonts", dumps[2]);
                Assert.Contains("Text \"Not enough gems.\"", dumps[3]);
                Assert.Contains("Text \"A name has 2 to 12 letters.\"", dumps[4]);
                // A name of one letter once its spaces are trimmed is refused as one shorter than Config MinUserName.
                Assert.DoesNotContain("profileName \"Q\"", output);
                Assert.Equal("Blackbeard", account.Name);
                Assert.Equal(50, account.Currency.Cash);
            }
        }

        [Fact]
        public void ACouponIsTakenOnceAndItsRewardComesByMail()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 100);
                GameServer.Modules.Synchronize.AddCoupons("WELCOME=5002:50,OLDSALT=5001:500@2020-01-01");
                string coupon = "click OnCouponClick\ntype CouponInput {0}\nclick OnCouponConfirmClick\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\n";
                string[] dumps = run.Play(ToOptions + string.Format(coupon, "NOSUCH") + string.Format(coupon, "WELCOME") + string.Format(coupon, "WELCOME") + string.Format(coupon, "OLDSALT")).Split("> dump");
                Assert.Contains("Text \"This coupon is not valid or has expired.\"", dumps[1]);
                Assert.Contains("Text \"Received! Look in your storage or your mailbox.\"", dumps[2]);
                Assert.Contains("Text \"This coupon has already been used.\"", dumps[3]);
                Assert.Contains("Text \"This coupon is not valid or has expired.\"", dumps[4]);

                run.Play(PortTests.ToPort + "click InPortPanel/OnClickMail\nwait 1\nclick Normal/List/Mail(Clone)/OnClickConfirm\nwait 1");
                Assert.Equal(150, account.Currency.Cash);
            }
        }

        [Fact]
        public void TheGameQuitsAndAnAccountStartsOver()
        {
            using (GameRun run = new GameRun())
            {
                Account account = PortTests.Player(3, 1000, 100);
                string quit = run.Play(ToOptions + "click OnQuitClick\nwait 1\nclick QuitPopup/OnClickQuit\nwait 1");
                Assert.Contains("[Application] Quit", quit);

                string restart = run.Play(ToOptions + "click OnRestart\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump\nclick UIPopup/CommonOkCancel/Ok\nwait 1\nuntil InPortPanel\nwait 1\ndump");
                Assert.Contains("\"Really start over? Everything so far will be lost.\"", restart);
                Assert.Contains("[SceneManager] loaded AuthenticationScene", restart);
                Assert.Contains("profileName \"Pirate2\"", restart);
                Assert.NotSame(account, Accounts.Find(Schema.Enums.Platform.Type.Google, "local-google-player"));

                Accounts.WithdrawGrace = System.TimeSpan.FromHours(1);
                string kept = run.Play(ToOptions + "click OnRestart\nclick UIPopup/CommonOkCancel/Ok\nwait 1\nclick UIPopup/CommonOkCancel/Ok\nuntil PatchScene\nuntil UIPopup/CommonOk\ndump\nclick UIPopup/CommonOk/Ok\nuntil PatchScene\nuntil InPortPanel\nwait 1\ndump");
                Assert.Contains("Text \"This account is set to be deleted. Tap OK to keep it.\"", kept);
                Assert.Contains("profileName \"Pirate2\"", kept.Substring(kept.LastIndexOf("> dump")));
            }
        }
    }
}

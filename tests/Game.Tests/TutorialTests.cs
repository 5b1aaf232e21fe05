using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial a new account goes through, played as a player plays it.
    /// </summary>
    public class TutorialTests
    {
        const string FirstBattle = @"until InGameScene
wait 3
dump
tap
wait 1
tap
wait 2
tap
wait 3
dump
click DeckCoinSlot0
wait 2
click ControllPanel
wait 4
tap
until PortScene
wait 4
dump
tap
wait 1
click OnClickProfileNameChange
type RenamePopup/nameInfupField Blackbeard
click RenamePopup/OnClickOK
until MapToolScene
wait 2
dump
tap
wait 1
drag ControllPanel -150 75
wait 1
click MaptoolMainPanel/OnCharacterButtonClick
wait 1
click MapToolCharacterListPanel/List/Slot(Clone)
wait 1
click UIObjectMove/OnOkButtonClick
wait 2
tap
wait 1
click MaptoolMainPanel/OnBackButtonClick
until InPortPanel
wait 1
click InPortPanel/OnBackButtonClick
wait 1
click StartSelectPanel/OnClickWorldMap
until WorldMapPanel
wait 3
tap
until HardFingerPanel
wait 1
dump";

        [Fact]
        public void TheFirstBattleLeadsANewAccountToThePortWhereItNamesItselfAndOnToTheFirstSea()
        {
            using (GameRun run = new GameRun())
            {
                string output = run.Play(FirstBattle);
                string[] dumps = output.Split("> dump");

                // The narrator opens the battle; the finger then points at the first deck slot.
                Assert.Contains("Enemy pirates block the way to the treasure!", dumps[1]);
                Assert.Contains("BotFinger", dumps[2]);
                Assert.Contains("DeckCoinSlot0", dumps[2]);
                // Fired onto the enemy's ship, the pirate wins; the port then asks for a name.
                Assert.Contains("[SceneManager] loaded PortScene", output);
                Assert.Contains("Tell your crew the name of their captain.", dumps[3]);
                // The port shows no cheat buttons, below the hire level neither hire nor shop, and out of a guild no chat.
                Assert.Contains("InPortPanel\n", dumps[3]);
                Assert.DoesNotContain("OnCheckKeyOk", dumps[3]);
                Assert.DoesNotContain("OnShopButtonClick", dumps[3]);
                Assert.DoesNotContain("OnChatting", dumps[3]);
                Assert.Contains("profileName \"Blackbeard\"", dumps[4]);
                Assert.Contains("Put two pirates aboard your ship.", dumps[4]);
                // With the ship crewed, the world map opens on the first sea; past the narrator the finger points at its first ship.
                Assert.Contains("Dialog \"East Sea\"", dumps[5]);
                Assert.Matches("\n    WorldMapShip\n      Name \"Small Fishing Boat\"\n(      .*\n)*      HardFingerPanel\n", dumps[5]);

                GameServer.Account account = GameServer.Accounts.All[0];
                Assert.Equal("Blackbeard", account.Name);
                Assert.Equal(4, account.TutorialStep);
            }
        }

        [Fact]
        public void ATakenNameIsRefusedAndAStepAlreadyPassedIsSkipped()
        {
            using (GameRun run = new GameRun())
            {
                GameServer.Accounts.NewAccountTutorialStep = 1;
                GameServer.Accounts.All.Add(new GameServer.Account() { Name = "Blackbeard" });
                string output = run.Play(@"until PortScene
wait 4
tap
wait 1
click OnClickProfileNameChange
type RenamePopup/nameInfupField blackbeard
click RenamePopup/OnClickOK
wait 3
dump
type RenamePopup/nameInfupField Q
click RenamePopup/OnClickOK
wait 3
dump
type RenamePopup/nameInfupField Quinn
click RenamePopup/OnClickOK
until MapToolScene");
                string[] dumps = output.Split("> dump");
                GameServer.Account account = GameServer.Accounts.All[1];
                Assert.DoesNotContain("loaded MapToolScene", output.Remove(output.IndexOf("Quinn")));
                Assert.Contains("RenamePopup", dumps[1]);
                // A name shorter than Config MinUserName is refused as well; one of its length is kept.
                Assert.Contains("RenamePopup", dumps[2]);
                Assert.DoesNotContain("profileName \"Q\"", output);
                Assert.Equal("Quinn", account.Name);
                Assert.Equal(2, account.TutorialStep);
            }
            using (GameRun run = new GameRun())
            {
                // An account past the port's and the map tool's steps meets neither tutorial.
                GameServer.Accounts.NewAccountTutorialStep = 4;
                string output = run.Play("until PortScene\nwait 4\ndump");
                Assert.DoesNotContain("NarrationPanel", output.Split("> dump")[1]);
                Assert.DoesNotContain("loaded MapToolScene", output);
            }
        }
    }
}

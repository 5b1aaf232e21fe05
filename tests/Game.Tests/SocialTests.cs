using GameServer;
using GameServer.Modules;
using Xunit;
using Grade = Schema.Enums.GuildGrade.Type;

namespace Game.Tests
{
    /// <summary>
    /// The mail box, guilds (founding, joining, grades, options, leaving, chat), the colosseum tab and
    /// its season rewards, played from the port by two players.
    /// </summary>
    public class SocialTests
    {
        const string ToGuild = "until InPortPanel\nwait 1\nclick InPortPanel/OnClickCommunication\nwait 1\n";
        const string Found = ToGuild + "click Buttons/478\nclick CreateGuildPanel/OpenType/Next\ntype CreateGuildPanel/Name Sea Wolves\nclick CreateGuildPanel/OnClickConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\n";
        const string Deck = "wait 1\ndrag PresetOrderPanel/Inventory/List/Slot(Clone) -144 144\nwait 1\nclick PresetOrderPanel/OnClickClose\nwait 1\n";
        const string OwnGuildInfo = "click InfoSlot/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1\n";

        static GameRun Start(params string[] players)
        {
            GameRun run = PlunderTests.Start();
            foreach (string id in players)
            {
                PlunderTests.Play(run, id, "until InPortPanel");
                PlunderTests.Account(id).Currency.Gold = 60000;
            }
            return run;
        }

        static Guild.Record GuildOf(string id)
        {
            return Guild.Of(PlunderTests.Account(id));
        }

        [Fact]
        public void EachMailTabShowsItsMailsAndAnAttachmentIsTaken()
        {
            using (GameRun run = Start("alice"))
            {
                Account alice = PlunderTests.Account("alice");
                alice.AddMail(Schema.Enums.Mail.Type.General, "1|", Plunder.GoldCard, 300);
                alice.AddMail(Schema.Enums.Mail.Type.PVP, "W|WMPvP|Attack|0|0|3|Bob", 0, 0);
                alice.AddMail(Schema.Enums.Mail.Type.PVP, "L|Plunder|Defence|Carl|4|0|25|100", 0, 0);

                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\ndump\nclick Normal/List/Mail(Clone)/OnClickConfirm\nwait 1\nclick MailPanel/OnClickPVPAttackMailTap\ndump\nclick MailPanel/OnClickPVPDefenceMailTap\ndump\nclick MailPanel/OnClickGetAllButton\nwait 1\ndump");
                string[] tabs = output.Split("> dump");
                Assert.Contains("nameText \"Your reward has arrived.\"", tabs[1]);
                Assert.Contains("infoText \"Gold X 300\"", tabs[1]);
                Assert.Contains("nameText \"Bob\"", tabs[2]);
                Assert.Contains("winText \"Attack won\"", tabs[2]);
                Assert.Contains("nameText \"Carl\"", tabs[3]);
                Assert.DoesNotContain("Bob", tabs[3]);
                Assert.Contains("No mail to take.", tabs[4]);
                Assert.Equal(60300, alice.Currency.Gold);
                Assert.Equal(2, alice.Mails.Count);
            }
        }

        [Fact]
        public void ADefenceMailsRevengeSailsAgainstTheAttackersShip()
        {
            using (GameRun run = Start("bob"))
            {
                PlunderTests.Play(run, "alice", PlunderTests.SaveShip);
                Account alice = PlunderTests.Account("alice");
                Schema.Data.Mail mail = PlunderTests.Account("bob").AddMail(Schema.Enums.Mail.Type.PVP, "L||Defence|" + alice.Name + "|3|0|40|100", alice.UserNo, 0);
                string output = PlunderTests.Play(run, "bob", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPDefenceMailTap\nwait 1\ndump\nclick Mail(Clone)/Receive\nuntil InGameDeckPanel\nwait 3\n"
                    + "click InGameDeckPanel/OnCannonModeClick\nclick InGameDeckPanel/OnMoveClick\nwait 1\nclick DeckCoinSlot0\nwait 2\ndrag ControllPanel -215 -215\nuntil ClearPanel");
                Assert.Contains("Receive <m_Sprite> [button]", output);
                Assert.Contains("[SceneManager] loaded InGameScene", output);
                Assert.DoesNotContain("ClearPanel did not appear", output);
                Assert.Equal(-alice.UserNo, mail.Attach);
                Assert.Equal(100, PlunderTests.Account("bob").WantedPoint);

                output = PlunderTests.Play(run, "bob", "until InPortPanel\nwait 1\nclick InPortPanel/OnClickMail\nwait 1\nclick MailPanel/OnClickPVPAttackMailTap\nwait 1\ndump");
                Assert.Contains("nameText \"" + alice.Name + "\"", output);
                Assert.Contains("perfectText \"Damage 100/100\"", output);
                Assert.Contains(alice.Mails, m => m.Message == "L|WorldPvP|DefenceR|" + PlunderTests.Account("bob").Name + "|1|0|100|100" && m.Attach == 0 && m.Replay != 0);
            }
        }

        [Fact]
        public void AGuildWarAttackLeftBeforeItsBattleIsGivenBack()
        {
            using (GameRun run = Start("alice"))
            {
                PlunderTests.Account("alice").UserLevel = 3;
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", PlunderTests.SaveShip);
                Account bob = PlunderTests.Account("bob");
                Guild.Record sharks = new Guild.Record() { No = 2, Name = "Sharks", Zones = { 1 } };
                sharks.Members.Add(new Guild.Member() { Account = bob, Grade = Grade.Master, OnOff = Schema.Enums.Toggle.Type.On });
                Accounts.Guilds.Add(sharks);
                bob.GuildNo = 2;
                GuildOf("alice").Zones.Add(1);
                string toAttack = "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColony\nuntil WorldMapPanel\nwait 1\nclick WorldMapPanel/OnPrevButton\nwait 3\nclick WorldMapPanel/ShowColonyPanel\nwait 2\n"
                    + "click Content/GuildInfoSlot(Clone)[1]\nwait 1\nclick Member(Clone)/Attack\nwait 3\n";
                string output = PlunderTests.Play(run, "alice", toAttack + "dump\nclick InGameDeckPanel/OnBackButtonClick\nclick UIPopup/CommonOkCancel/Ok\nuntil WorldMapPanel\nwait 2\n"
                    + "click WorldMapPanel/ShowColonyPanel\nwait 2\nclick Content/GuildInfoSlot(Clone)[1]\nwait 1\ndump");
                Assert.Contains("PvpTipText \"The battle begins with your first shot or spell. Leave before it and the attack is not spent.\"", output);
                Assert.Contains("[SceneManager] loaded WorldmapScene", output.Substring(output.IndexOf("[SceneManager] loaded InGameScene")));
                Assert.Equal(0, GuildOf("alice").Attacks[2]);
                Assert.Equal(0, GuildOf("alice").Find(PlunderTests.Account("alice")).Attacks);
                // The colony panel opened again lists the member once.
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.Substring(output.LastIndexOf("> dump")), "rankNameText \"Pirate2\""));
                // A member with no defences left (greyed in the list) is not attacked.
                sharks.Members[0].Defences = Guild.AttacksPerGuild;
                Assert.DoesNotContain("[SceneManager] loaded InGameScene", PlunderTests.Play(run, "alice", toAttack));
            }
        }

        [Fact]
        public void AGuildNeedsANameAndIsFoundedForItsGold()
        {
            using (GameRun run = Start("alice"))
            {
                string output = PlunderTests.Play(run, "alice", ToGuild + "click Buttons/478\nclick CreateGuildPanel/OnClickConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\nwait 1\ntype CreateGuildPanel/Name Sea Wolves\nclick CreateGuildPanel/OnClickConfirm\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.Contains("\"A guild name has 2 to 12 letters.\"", output);
                Assert.Contains("guildNameText \"Sea Wolves\"", output);
                Assert.Contains("Grade \"Master\"", output);
                Assert.DoesNotContain("[Error]", output);
                Assert.Equal("Sea Wolves", GuildOf("alice").Name);
                Assert.Equal(10000, PlunderTests.Account("alice").Currency.Gold);
            }
        }

        [Fact]
        public void APlayerJoinsAndTheMasterReadsTheMembersAndPromotesHim()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                string joined = PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1\ndump");
                Assert.Equal(Grade.Member, Guild.GradeOf(PlunderTests.Account("bob")));
                Assert.Contains("\"You joined the guild.\"", joined);
                Assert.Contains("nameText \"Pirate2\"", joined);

                string output = PlunderTests.Play(run, "alice", ToGuild + "click OnClickArenaTap\nwait 1\nclick OnClickGuildTap\nwait 1\ndump\nclick Content/PlayerInfoSlot(Clone)[1]\nwait 1\nclick PlayerInfoPanel/OnClickGuildGradeUp\nwait 1\ndump");
                Assert.Contains("nameText \"Pirate2\"", output);
                Assert.Contains("Grade \"Member\"", output);
                Assert.Contains("\"The grade was changed.\"", output);
                Assert.Equal(Grade.VipGuildMember, Guild.GradeOf(PlunderTests.Account("bob")));
            }
        }

        [Fact]
        public void AnInvitationIsListedOnceWhenItsListIsOpenedAgain()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                GuildOf("alice").Invites.Add(new Guild.Invite() { Target = PlunderTests.Account("bob"), Inviter = PlunderTests.Account("alice"), Grade = Grade.Master });
                string output = PlunderTests.Play(run, "bob", ToGuild + "click Buttons/365\nwait 1\nclick Buttons/477\nwait 1\nclick Buttons/365\nwait 1\ndump\nclick Content/GuildInfoSlot(Clone)/TwoButtons/Button2\nwait 1\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(dumps[1], "guildNameText \"Sea Wolves\""));

                // Declining the public guild's invitation leaves the player out of it.
                Assert.Contains("\"The invitation was declined.\"", dumps[2]);
                Assert.DoesNotContain("\"You joined the guild.\"", dumps[2]);
            }
        }

        [Fact]
        public void TheMasterChangesTheGuildsOptions()
        {
            using (GameRun run = Start("alice"))
            {
                PlunderTests.Play(run, "alice", Found);
                string output = PlunderTests.Play(run, "alice", ToGuild + OwnGuildInfo + "click GuildInfoPanel/OnClickGuildOptionChange\ntype ChangeGuildOptionPanel/Notice Welcome aboard\nclick ChangeGuildOptionPanel/OpenType/Next\nclick ChangeGuildOptionPanel/JoinLevel/Up\nclick ChangeGuildOptionPanel/OnClickSave\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.Contains("Notice \"Welcome aboard\"", output);
                Assert.Contains("SecurityType \"Private\"", output);
                Assert.Contains("levelLimitText \"2Lv\"", output);
                Assert.Equal("Welcome aboard", GuildOf("alice").Notice);
                Assert.False(GuildOf("alice").Public);
                Assert.Equal(2, GuildOf("alice").JoinLevel);
            }
        }

        [Fact]
        public void AMemberLeavesTheGuild()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                string output = PlunderTests.Play(run, "bob", ToGuild + OwnGuildInfo + "click GuildInfoPanel/OnClickLeaveGuild\nclick UIPopup/CommonOkCancel/Ok\nwait 1\ndump");
                Assert.DoesNotContain("GuildInfoPanel", output.Substring(output.LastIndexOf("> dump")));
                Assert.Null(GuildOf("bob"));
                Assert.Equal(1, GuildOf("alice").Count);
            }
        }

        [Fact]
        public void GuildChatReachesTheMembers()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                string said = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnChatting\ntype ChattingPanel/Enter Ahoy mates\nclick ChattingPanel/SendChatting\nwait 1\ndump");
                Assert.Contains("text \"Ahoy mates\"", said);

                string heard = PlunderTests.Play(run, "bob", "until InPortPanel\nwait 1\nclick InPortPanel/OnChatting\nwait 1\ndump");
                Assert.Contains("GuildName \"Sea Wolves\"", heard);
                Assert.Contains("nickName \"Pirate1 : \"", heard);
                Assert.Contains("text \"Ahoy mates\"", heard);
            }
        }

        [Fact]
        public void TheMasterSendsAMemberToTheGuildWars()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                string output = PlunderTests.Play(run, "alice", ToGuild + "click Content/PlayerInfoSlot(Clone)/War[1]\nwait 1\ndump");
                Assert.Contains("War <m_Sprite> [on]", output);
                Assert.Equal(Schema.Enums.Toggle.Type.On, GuildOf("alice").Members.Find(m => m.Account.Name == "Pirate2").OnOff);
            }
        }

        [Fact]
        public void TheColosseumTabRanksThePlayersAndShowsTheSeasonRewards()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Account("alice").UserLevel = 8;
                PlunderTests.Account("bob").ColosseumScore = 120;
                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColosseum\nwait 2\ndump\nclick ColosseumInfoPanel/OnClickSeasonRewardButton\nwait 1\ndump");
                string list = output.Substring(output.IndexOf("Content"));
                Assert.True(list.IndexOf("\"Pirate2\"") < list.IndexOf("\"Pirate1\""));
                Assert.Contains("scoreText \"120\"", list);
                Assert.Contains("Reward(Clone)", output);
            }
        }

        [Fact]
        public void AColosseumMatchIsFoughtToItsEndAndItsPointsShownAndTheDaysMissionPaid()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                Account alice = PlunderTests.Account("alice"), bob = PlunderTests.Account("bob");
                alice.UserLevel = 8;
                bob.Presets.Add(new Schema.Data.Preset() { Slot = Enums.PresetType.ColosseumAutoBattle, Characters = { new Schema.Data.Preset.ShipChracter() { uid = bob.Cards[0].UID } } });
                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColosseum\nwait 2\nclick ColosseumInfoPanel/OnClickStart\n" + Deck + "click ColosseumInfoPanel/OnClickStart\nuntil ColoClearPanel\nwait 3\ndump\nclick ColoClearPanel/OnClickNext\nuntil ColosseumInfoPanel\nback\nwait 1\nclick InPortPanel/OnAchievement\nwait 1\nclick Slot(Clone)/OnClickReward\nwait 1\ndump");
                Assert.Contains("scoreText \"20\"", output.Substring(output.IndexOf("ColoClearPanel")));
                Assert.Contains("Progress \"1 / 1\"", output);
                Assert.Contains("Text \"You received the reward.\"", output);
                Assert.Equal(100 + 1, alice.Currency.Cash);
                Assert.Equal(20, alice.ColosseumScore);
                Assert.Equal(1, alice.ColosseumWin);
                Assert.Equal(Accounts.TicketMax - 1, alice.Currency.Ticket);
                Assert.Equal(0, alice.Currency.Honor);
                // The honor boosts cost honor: the second (200) is refused with 150, the first (100) gives its pirate.
                alice.Currency.Honor = 150;
                int cards = alice.Cards.Count;
                output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColosseum\nwait 2\nclick ColosseumInfoPanel/OnClickBoostOpenButton1\nwait 1\ndump\nclick UIPopup/CommonOk/Ok\nclick ColosseumInfoPanel/OnClickBoostOpenButton0\nwait 2\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("Text \"Not enough honor.\"", dumps[1]);
                Assert.Contains("PirateCoinOpenPanel", dumps[2]);
                Assert.Equal(50, alice.Currency.Honor);
                Assert.Equal(cards + 1, alice.Cards.Count);
            }
        }

        [Fact]
        public void AMemberIsFoughtInAFriendlyMatchThatCountsNowhere()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                Account alice = PlunderTests.Account("alice");
                PlunderTests.Play(run, "bob", PlunderTests.SaveShip);
                alice.Presets.Add(new Schema.Data.Preset() { Slot = Enums.PresetType.ColosseumAutoBattle, Characters = { new Schema.Data.Preset.ShipChracter() { uid = alice.Cards[0].UID } } });
                string output = PlunderTests.Play(run, "alice", ToGuild + "click Content/PlayerInfoSlot(Clone)[1]\nwait 1\nclick PlayerInfoPanel/OnClickAmity\nclick FriendlyPanel/OnClickPvc\nuntil InGameDeckPanel\nwait 1\ndump\nwait 4\ndump\nuntil ClearPanel\nclick ClearPanel/OnClickNext\nuntil ColosseumInfoPanel");
                Assert.Contains("EnemyNick \"Pirate2\"", output);
                // Bob has no colosseum deck: the pirates of his ship come out against Alice's.
                string fight = output.Substring(output.LastIndexOf("> dump"), output.LastIndexOf("> until ClearPanel") - output.LastIndexOf("> dump"));
                Assert.Contains("Character(Clone)\n        AddedCollider\n        Spine\n        MapOjbectGuageUI(Clone)\n          Red", fight);
                Assert.DoesNotContain("ClearPanel", fight);
                Assert.Contains("ClearPanel", output.Substring(output.LastIndexOf("> until ClearPanel")));
                Assert.Equal(0, alice.ColosseumScore + alice.ColosseumWin + alice.ColosseumLose);
                Assert.Equal(Accounts.TicketMax, alice.Currency.Ticket);
            }
        }

        [Fact]
        public void AnArenaRunIsFoughtToItsEndAndPaysItsGold()
        {
            using (GameRun run = Start("alice"))
            {
                Account alice = PlunderTests.Account("alice");
                alice.UserLevel = 5;
                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickPlunder\nwait 2\nclick ArenaInfoPanel/OnClickStart\n" + Deck + "click ArenaInfoPanel/OnClickStart\nuntil ClearPanel\ndump");
                Assert.Contains("ArenaPanel", output);
                Assert.Equal(100, alice.ArenaScore);
                Assert.Equal(60000 + Play.ArenaGold(100), alice.Currency.Gold);
                Assert.Equal(Accounts.RudderMax - 1, alice.Currency.Rudder);
            }
        }

        [Fact]
        public void ArenaAutoPlayRunsOnTheArenaDeck()
        {
            using (GameRun run = Start("alice"))
            {
                Account alice = PlunderTests.Account("alice");
                alice.UserLevel = 5;
                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickPlunder\nwait 2\nclick ArenaInfoPanel/OnClickStart\n" + Deck + "click ArenaInfoPanel/OnAutoPlay\nuntil ClearPanel");
                Assert.DoesNotContain("ClearPanel did not appear", output);
                Assert.Equal(100, alice.ArenaScore);
            }
        }

        [Fact]
        public void TheArenaTabRanksThePlayersByTheirBestRun()
        {
            using (GameRun run = Start("alice", "bob"))
            {
                PlunderTests.Account("alice").UserLevel = 5;
                PlunderTests.Account("bob").ArenaScore = 300;
                string output = PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickPlunder\nwait 2\ndump");
                Assert.Contains("KeyText \"-1\"", output);
                string list = output.Substring(output.IndexOf("Content"));
                Assert.True(list.IndexOf("\"Pirate2\"") < list.IndexOf("\"Pirate1\""));
                Assert.Contains("scoreText \"300\"", list);
            }
        }

        [Fact]
        public void TheColonyPanelRanksTheGuildsOfItsZoneOnceTheMasterDeclares()
        {
            using (GameRun run = Start("alice"))
            {
                PlunderTests.Account("alice").UserLevel = 3;
                string output = PlunderTests.Play(run, "alice", Found + "back\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickColony\nuntil WorldMapPanel\nwait 1\nclick WorldMapPanel/OnPrevButton\nwait 3\nclick WorldMapPanel/ShowColonyPanel\nwait 2\ndump\nclick ColonyPanel/BeginGuildWar\nclick UIPopup/CommonOkCancel/Ok\nwait 2\ndump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("ColonyPanel", dumps[1]);
                Assert.DoesNotContain("GuildInfoSlot", dumps[1]);
                Assert.Contains("guildNameText \"Sea Wolves\"", dumps[2].Substring(dumps[2].IndexOf("CommunicationPanel")));
                Assert.Equal(new[] { 1 }, GuildOf("alice").Zones);

                // At level 4 the world map opens on the third sea, a zone of its own.
                PlunderTests.Account("alice").UserLevel = 4;
                PlunderTests.Play(run, "alice", "until InPortPanel\nwait 1\nclick InPortPanel/OnBackButtonClick\nwait 1\nclick StartSelectPanel/OnClickWorldMap\nuntil WorldMapPanel\nwait 1\nclick WorldMapPanel/ShowColonyPanel\nwait 2\nclick ColonyPanel/BeginGuildWar\nclick UIPopup/CommonOkCancel/Ok\nwait 2");
                Assert.Equal(new[] { 1, 3 }, GuildOf("alice").Zones);
            }
        }

        [Fact]
        public void OnlyOfficersChangeTheGradesOfMembersBelowThem()
        {
            Assert.True(Guild.MayChangeGrade(Grade.Master, Grade.VipGuildMember, Grade.Employee, 2));
            Assert.True(Guild.MayChangeGrade(Grade.Employee, Grade.Member, Grade.VipGuildMember, 2));
            Assert.True(Guild.MayChangeGrade(Grade.Employee, Grade.Request, Grade.Member, 2));
            Assert.False(Guild.MayChangeGrade(Grade.Employee, Grade.VipGuildMember, Grade.Employee, 2));
            Assert.False(Guild.MayChangeGrade(Grade.Employee, Grade.Employee, Grade.VipGuildMember, 2));
            Assert.False(Guild.MayChangeGrade(Grade.Master, Grade.Employee, Grade.Master, 2));
            Assert.False(Guild.MayChangeGrade(Grade.VipGuildMember, Grade.Member, Grade.NormalGuildMember, 2));
            Assert.False(Guild.MayChangeGrade(Grade.Master, Grade.Member, Grade.Request, 2));
            Assert.False(Guild.MayChangeGrade(Grade.Master, Grade.Request, Grade.Member, 30));
        }

        [Fact]
        public void AMemberGetsNoOfficersButtonsAndCannotChangeTheOptions()
        {
            using (GameRun run = Start("alice", "bob", "carl"))
            {
                PlunderTests.Play(run, "alice", Found);
                PlunderTests.Play(run, "bob", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                PlunderTests.Play(run, "carl", ToGuild + "click Content/GuildInfoSlot(Clone)/OneButton/Button1\nwait 1");
                string output = PlunderTests.Play(run, "bob", ToGuild + "click Content/PlayerInfoSlot(Clone)[2]\nwait 1\ndump\nclick PlayerInfoPanel/OnClickClose\nwait 1\n" + OwnGuildInfo + "dump");
                string[] dumps = output.Split("> dump");
                Assert.Contains("userNameText \"Pirate3\"", dumps[1]);
                Assert.DoesNotContain("OnClickGuildGradeUp", dumps[1]);
                Assert.DoesNotContain("OnClickMemberDropButton", dumps[1]);
                Assert.DoesNotContain("OnClickGuildOptionChange", dumps[2]);
                Assert.Contains("OnClickLeaveGuild", dumps[2]);
            }
        }

        [Fact]
        public void AColosseumWinAddsTheGradesWinPointsAndALossTakesItsLosePoints()
        {
            Assert.Equal(20, Colosseum.Score(0, true));
            Assert.Equal(0, Colosseum.Score(5, false));
            Assert.Equal(90, Colosseum.Score(100, false));
        }
    }
}

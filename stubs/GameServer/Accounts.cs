// Game-server stand-in: the in-memory account store; accounts are found by the platform and id they
// sign in with and hold what the client's replies are computed from.
using System;
using System.Collections.Generic;
using Schema.Data;

namespace GameServer
{
	public class Account
	{
		public int UserNo;
		public string GUID;
		public string Name;
		public int UserLevel = 1;
		public int TutorialStep = 0;
		public int PurchaseCount = 0;
		public int ExtensionCount = 0;
		public Inventory Inventory = new Inventory() { Item = 50, Pirate = 50 };
		public Currency Currency = new Currency() { Gold = 1000, Cash = 100, Ticket = Accounts.TicketMax, Rudder = Accounts.RudderMax, BlackRudder = Accounts.BlackRudderMax };
		public List<Schema.Data.Character> Cards = new List<Schema.Data.Character>();
		public List<Trap> Traps = new List<Trap>();
		public List<Schema.Data.Spell> Spells = new List<Schema.Data.Spell>();
		public List<TrainingSlot> TrainingSlots = new List<TrainingSlot>();
		public int SelectedPresetSlot = 1;
		public List<Preset> Presets = new List<Preset>();
		public List<Decoration> Decorations = new List<Decoration>();
		public List<int> Ships = new List<int>() { 1 };
		public List<int> Cannons = new List<int>();
		public List<int> Themes = new List<int>() { 1 };
		public List<Mail> Mails = new List<Mail>();
		public int CannonAccuracy = 1;
		public int CannonImpact = 1;
		public int CannonPower = 1;
		public int HgihkrudLevel = 0;
		public int HgihkurdPlaying = 0;
		public bool HgihkurdLvPlus = false;
		public int CoinModeRegion = 0;
		public int RegionPlaying = 0;
		public Dictionary<int, int> RegionStars = new Dictionary<int, int>();
		public Dictionary<int, Region> Regions = new Dictionary<int, Region>();
		public int ExtensionPlaying = 0;
		public int WorldPvPPlaying = 0;
		public bool WorldPvPRevenge = false;
		public List<int> Achieved = new List<int>();
		public List<int> Collected = new List<int>();
		public List<Mission> Missions = new List<Mission>();
		public Dictionary<int, long> MissionsBegun = new Dictionary<int, long>();
		public int WantedPoint = 0;
		public ushort WantedWin = 0;
		public ushort WantedLose = 0;
		public int GuildNo = 0;
		public int ColosseumScore = 0;
		public ushort ColosseumWin = 0;
		public ushort ColosseumLose = 0;
		public int ColosseumOpponent = 0;
		public int ArenaScore = 0;
		public bool InArena = false;
		public int LastUID = 0;
		public int Treasure = 0;
		public int MinTreasure = 0;
		public int MaxTreasure = 0;
		public long PlunderBegin = 0;
		public long PlunderEnd = 0;
		public int PlunderScore = 0;
		public ushort PlunderWin = 0;
		public ushort PlunderLose = 0;
		public int PlunderTarget = 0;
		public int PlunderNpc = 0;
		public long LastConnect = 0;
		public Dictionary<int, List<long>> Bought = new Dictionary<int, List<long>>();
		public List<RetryBoost> RetryBoosts = new List<RetryBoost>();
		public Dictionary<Schema.Enums.Ads.Type, long> NextAds = new Dictionary<Schema.Enums.Ads.Type, long>();
		public long BoonExpire = 0;
		public long DailyDate = 0;
		public int DailyCount = 0;
		public List<string> Coupons = new List<string>();
		public long WithdrawUntil = 0;

		public Connection Connection;

		static readonly string[] Stackable = new string[] { "Scroll", "Piece", "Exp", "RandomBox", "SkillBook" };

		/// <summary>
		/// A new card of that kind; a stackable one (a scroll, piece, exp item, random box or skill
		/// book, as the client keeps them) joins the stack of its kind the account holds. A kind
		/// never held before is added to the signed-in client's collection at once.
		/// </summary>
		public Schema.Data.Character AddCard(int id, int count = 1)
		{
			System.Xml.Linq.XElement row = Tables.Row("Card", id);
			Schema.Data.Character card = row != null && Array.IndexOf(Stackable, (string)row.Attribute("CharType")) >= 0 ? Cards.Find(c => c.Id == id) : null;
			if (card != null)
			{
				card.Count += count;
				return card;
			}
			card = new Schema.Data.Character() { UID = ++LastUID, Id = id, Level = 1, Rank = 1, Count = count };
			Cards.Add(card);
			if (!Collected.Contains(id))
			{
				Collected.Add(id);
				if (Connection != null)
					Modules.WorldMap.SendCollection(this, Connection);
			}
			return card;
		}

		/// <summary>
		/// Rudders, tickets and black rudders come back one every Accounts.Refill until their maximum;
		/// each Refresh time is the UTC tick of the next one, 0 when full.
		/// </summary>
		public void Refill()
		{
			long now = DateTime.UtcNow.Ticks;
			Refill(ref Currency.Rudder, ref Currency.RefreshRudder, Accounts.RudderMax, now);
			Refill(ref Currency.Ticket, ref Currency.RefreshTicket, Accounts.TicketMax, now);
			Refill(ref Currency.BlackRudder, ref Currency.RefreshBlackRudder, Accounts.BlackRudderMax, now);
		}

		static void Refill(ref int value, ref long refresh, int max, long now)
		{
			if (value < max && refresh == 0)
			{
				refresh = now + Accounts.RefillTime.Ticks;
			}
			while (value < max && refresh <= now)
			{
				value++;
				refresh += Accounts.RefillTime.Ticks;
			}
			if (value >= max)
			{
				refresh = 0;
			}
		}

		public long ColosseumTotal()
		{
			return Accounts.Total(ColosseumScore, ColosseumWin, ColosseumLose);
		}

		public long PlunderTotal()
		{
			return Accounts.Total(PlunderScore, PlunderWin, PlunderLose);
		}

		public long WantedTotal()
		{
			return Accounts.Total(WantedPoint, WantedWin, WantedLose);
		}

		/// <summary>
		/// The WantedRank row the account's wanted points have reached.
		/// </summary>
		public System.Xml.Linq.XElement WantedRank()
		{
			return Tables.Rows("WantedRank").FindLast(row => Tables.Int(row, "WantedPoint") <= WantedPoint);
		}

		/// <summary>
		/// Whether the account may be named so: Config StringLength MinUserName..MaxUserName letters,
		/// and no other account holds the name.
		/// </summary>
		public bool MayTakeName(string name)
		{
			return name.Length >= Tables.Config("StringLength", "MinUserName") && name.Length <= Tables.Config("StringLength", "MaxUserName")
				&& !Accounts.All.Exists(other => other != this && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A mail in the account's box; the UID comes from the same count as the cards'.
		/// </summary>
		public Mail AddMail(Schema.Enums.Mail.Type type, string message, int attach, int count)
		{
			Mail mail = new Mail() { UID = ++LastUID, Type = type, Message = message, Attach = attach, Count = count, Timestamp = DateTime.UtcNow.Ticks };
			Mails.Add(mail);
			return mail;
		}
	}

	public static class Accounts
	{
		public const int RudderMax = 5;
		public const int TicketMax = 5;
		public const int BlackRudderMax = 5;
		public static readonly TimeSpan RefillTime = TimeSpan.FromMinutes(10);
		public static readonly int[] StartPirates = new int[] { 1001, 1002 };

		/// <summary>
		/// Taken by the connections around every request, so handlers see the store alone.
		/// </summary>
		public static readonly object Lock = new object();

		/// <summary>
		/// Tutorial step of a new account: 0 sends it through the tutorial. A test sets it to start
		/// a player past the tutorial.
		/// </summary>
		public static int NewAccountTutorialStep = 0;

		/// <summary>
		/// Level of a new account.
		/// </summary>
		public static int NewAccountUserLevel = 1;

		/// <summary>
		/// How long a withdrawn account waits, still signed in to by its ids, before it is forgotten;
		/// zero forgets it at once.
		/// </summary>
		public static TimeSpan WithdrawGrace = TimeSpan.Zero;
		public static readonly List<Account> All = new List<Account>();
		public static readonly List<Modules.Guild.Record> Guilds = new List<Modules.Guild.Record>();
		public static readonly Dictionary<string, Modules.Synchronize.Coupon> Coupons = new Dictionary<string, Modules.Synchronize.Coupon>();

		/// <summary>
		/// Kept battles (compressed as the client sends them); a mail's Replay is an index here plus one.
		/// </summary>
		public static readonly List<string> Replays = new List<string>();

		/// <summary>
		/// Keeps a battle the client sent and returns its number for a mail's Replay (0 when none came).
		/// </summary>
		public static int KeepReplay(string replay)
		{
			if (string.IsNullOrEmpty(replay))
				return 0;
			Replays.Add(replay);
			return Replays.Count;
		}

		static readonly Dictionary<string, Account> bySignIn = new Dictionary<string, Account>();

		/// <summary>
		/// Forgets every account, as a fresh server.
		/// </summary>
		public static void Clear()
		{
			lock (Lock)
			{
				All.Clear();
				Guilds.Clear();
				Replays.Clear();
				bySignIn.Clear();
				Coupons.Clear();
				NewAccountTutorialStep = 0;
				NewAccountUserLevel = 1;
				WithdrawGrace = TimeSpan.Zero;
			}
		}

		/// <summary>
		/// The client's ranking value: score in the high 32 bits, wins in bits 16-31, 65535 minus the
		/// losses in the low 16.
		/// </summary>
		public static long Total(int score, int win, int lose)
		{
			return ((long)score << 32) | ((long)(ushort)win << 16) | (long)(65535 - (ushort)lose);
		}

		/// <summary>
		/// The account signed in on the connection that sent the request.
		/// </summary>
		public static Account Of(Engine.Framework.Notifier notifier)
		{
			return ((Connection)notifier.Sender).Account;
		}

		public static Account ByNo(int userNo)
		{
			return userNo > 0 && userNo <= All.Count ? All[userNo - 1] : null;
		}

		public static Account Find(Schema.Enums.Platform.Type platform, string id)
		{
			Account account;
			bySignIn.TryGetValue((int)platform + ":" + id, out account);
			return account;
		}

		public static void Link(Account account, Schema.Enums.Platform.Type platform, string id)
		{
			bySignIn[(int)platform + ":" + id] = account;
		}

		/// <summary>
		/// The account's sign-ins lead nowhere any more.
		/// </summary>
		public static void Unlink(Account account)
		{
			foreach (KeyValuePair<string, Account> pair in new List<KeyValuePair<string, Account>>(bySignIn))
			{
				if (pair.Value == account)
					bySignIn.Remove(pair.Key);
			}
		}

		/// <summary>
		/// A known id signs its account in; a new id makes a new account at NewAccountUserLevel with the first
		/// tutorial step ahead, ship 1, mast theme 1, the starting pirates and full rudders and tickets.
		/// It has no name until it picks one in the tutorial (one started past it has a name).
		/// </summary>
		public static Account SignIn(Schema.Enums.Platform.Type platform, string id)
		{
			Account account = Find(platform, id);
			if (account == null)
			{
				account = new Account();
				All.Add(account);
				account.UserNo = All.Count;
				account.GUID = Guid.NewGuid().ToString();
				account.Name = NewAccountTutorialStep < 2 ? string.Empty : "Pirate" + account.UserNo;
				account.TutorialStep = NewAccountTutorialStep;
				account.UserLevel = NewAccountUserLevel;
				foreach (int pirate in StartPirates)
				{
					account.AddCard(pirate);
				}
				Link(account, platform, id);
			}
			return account;
		}
	}
}

/*
 * Displays one guild member in a guild war list: the captain's coin, the remaining defence and
 * attack marks, the score and rate, and the name. It also gates the attack button. ColonyPanel
 * creates a fresh slot for each member and calls Init, and Battle sends an attack request for this
 * member using the zone of the open ColonyPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Schema.Enums;

namespace UI
{
	public class ColonyInfoSlot : MonoBehaviour
	{
		[SerializeField]
		private Image rankBordImage;
		[SerializeField]
		private Text rankNameText;
		[SerializeField]
		private Text score;
		[SerializeField]
		private Image[] atkCnt;
		[SerializeField]
		private Image[] defCnt;
		[SerializeField]
		private Image AttackBtn;
		[SerializeField]
		private Image BG;
		[SerializeField]
		private GameObject CoinPos;
		[SerializeField]
		private Material gray;

		private GameObject coinObject;
		private int GuildNumber;
		private Message.Module.Guild.GetGuildWarsMemberList.Info myinfo;

		/// <summary>
		/// Destroys the coin built in Init. ColonyPanel calls this before it destroys the slot
		/// itself.
		/// </summary>
		public void OnDestory()
		{
			if (coinObject != null)
			{
				GameObject.Destroy(coinObject);
			}
		}

		public void Init(Message.Module.Guild.GetGuildWarsMemberList.Info info, int guildNum, bool isAtk)
		{
			int id = info.CaptainId;
			int rank = info.CaptainRank;
			// CaptainLv goes through GetLevelByExp, so it is treated as experience.
			int level = Data.Card.GetLevelByExp(info.CaptainLv);
			// Without a captain id or rank, a fixed default card is shown instead.
			if (id == 0 || rank == 0)
			{
				id = 1000;
				rank = 1;
				level = 1;
			}
			else
			{
				var metadata = TableDataManager.GetMetadata<Metadata.Card>(id);
				if (metadata != null)
				{
					// The rank becomes an offset above the table rank, so CaptainRank 5 with table
					// Rank 3 gives 2.
					rank -= metadata.Rank;
				}
			}

			UICoin2D coin = UIManager.Instance.Create<UICoin2D>(CoinPos.transform);
			var tempcard = Data.Card.GenerateDataWithSchemaData(id, level, rank);
			coin.Init(tempcard);
			coin.LoadAsset();
			coinObject = coin.gameObject;

			// Defence marks from index def upward turn black, with def first clamped to 0..length.
			// For example, MaxDefence 3, CurDefence 1 and three images give def 2, so only the
			// last image darkens.
			int def = info.MaxDefence - info.CurDefence;
			if (def > defCnt.Length)
				def = defCnt.Length;
			if (def < 0)
				def = 0;

			for (int i = defCnt.Length - 1; i >= def; i-- )
			{
				defCnt[i].color = Color.black;
			}

			// Attack marks follow the same scheme: CurAttack 1 gives 1, which blackens every mark
			// except the first. Colours are never restored here, so this relies on a freshly
			// created slot.
			int atk = 2 - info.CurAttack;
			if (atk > atkCnt.Length)
				atk = atkCnt.Length;
			if (atk < 0)
				atk = 0;

			for (int i = atkCnt.Length - 1; i >= atk; i--)
			{
				atkCnt[i].color = Color.black;
			}

			score.text = "x " + info.Score.ToString() + " (" + info.Rate.ToString() + "%)";
			GuildNumber = guildNum;
			myinfo = info;

      string strName = info.Name;
      rankNameText.text = string.IsNullOrEmpty(strName) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : strName;

			CheckAtkBtn(def,isAtk);
		}

		/// <summary>
		/// Resets both materials, then grays them in any of these cases: the member has no defence
		/// left, the list is not an attack list, the player has no guild, the player is in this
		/// guild, or the open colony zone is not among the player's war zones.
		/// </summary>
		public void CheckAtkBtn(int def, bool isAtk)
		{
			AttackBtn.material = null;
			BG.material = null;

			bool enable = true;
			if (def <= 0)
				enable = false;
			if (!isAtk)
				enable = false;

			if (UserDataManager.Instance.GuildData == null)
				enable = false;
			else 
			if (GuildNumber == UserDataManager.Instance.GuildData.No)
				enable = false;

			if (UserDataManager.Instance.GuildWarZones == null)
				enable = false;
			else
			{
				ColonyPanel panel;
				if (UIManager.Instance.TryGetPanel<ColonyPanel>(out panel))
				{
					if (!UserDataManager.Instance.GuildWarZones.Contains(panel.GetZoneNumber()))
						enable = false;
				}
			}

			if (!enable)
			{
				AttackBtn.material = gray;
				BG.material = gray;
			}
		}

		/// <summary>
		/// Sends nothing unless info is set, the player has a guild other than this member's, and a
		/// ColonyPanel is open to supply the zone.
		/// </summary>
		public void Battle()
		{
			if (myinfo == null)
				return;

			if (UserDataManager.Instance.GuildData == null)
				return;
			if (GuildNumber == UserDataManager.Instance.GuildData.No)
				return;

			ColonyPanel panel;
			if (UIManager.Instance.TryGetPanel<ColonyPanel>(out panel))
			{
				Galrolio.Network.Write<Message.Module.Guild.GuildWarsAttackBegin>(new Message.Module.Guild.GuildWarsAttackBegin()
				 {
					 Zone = panel.GetZoneNumber(),
					 Target = myinfo.Idx,
					 GuildNo = GuildNumber
				 });
			}
		}
	}
}

/*
 * Fills one battle info slot with a name, a level, the summed attack and HP of a fleet, and a coin
 * for that fleet's captain. Each Init variant gathers cards from a different source: the player's
 * boarding list, a saved preset, or a map ship loaded from the "data_map.unity3d" bundle for
 * region enemies, extensions and plunder targets. It adds the cards' displayed attack and HP into
 * floats and picks a captain. Every path that reaches its end stores the captain in a shared
 * field, asks ResourceManagerNew to load it, then calls OnLoad, which builds or reuses the coin.
 */
using UnityEngine;
using UnityEngine.UI;
using Schema.Enums;

namespace UI
{
	public class BattleInfoPanelSlot : MonoBehaviour
	{
		[SerializeField]
		private Transform coinSlot;
		[SerializeField]
		private UIImageText levelNum;
		[SerializeField]
		private Text idText;
		[SerializeField]
		private UIImageText attNum;
		[SerializeField]
		private UIImageText defNum;

		private Schema.Data.Preset schmadata;
		/// <summary>
		/// Holds the captain chosen by the latest Init call. OnLoad reads it, so it must be set
		/// before OnLoad runs.
		/// </summary>
		private Data.Card captainCharacter = null;
		/// <summary>
		/// Created on the first OnLoad that has a captain and reused by later calls, so a slot owns
		/// at most one coin.
		/// </summary>
		private UICoin2D coin;

		/// <summary>
		/// Uses the local player's current preset and boarding characters. If the boarding list is
		/// null the method returns before touching any text, so the slot keeps whatever it showed
		/// before.
		/// </summary>
		public void InitPlayerData()
		{
			float tempAtk = 0;
			float tempDef = 0;

			schmadata = UserDataManager.Instance.GetCurPreset();

			string userNameStr = UserDataManager.Instance.UserName;

			captainCharacter = UserDataManager.Instance.GetCaptrainData();

			SchemaDataList<int, Schema.Data.Character, Data.Card> boardinCharacterDatas = UserDataManager.Instance.BoardingCharacterDatas;
			if (boardinCharacterDatas == null)
			 return;

			foreach (var item in UserDataManager.Instance.BoardingCharacterDatas)
			{
				Data.Card card = (Data.Card)item.Value.Data;
				if (card == null)
					continue;
				
				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();
			}

      // A null or empty user name falls back to a system text entry instead.
      idText.text = string.IsNullOrEmpty(userNameStr) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : userNameStr;
			levelNum.SetNum(UserDataManager.Instance.UserLevel);
			// The totals are truncated by the cast, so 1234.9 shows as 1234. GetAtk and GetDef
			// later read back these truncated values.
			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Shows a preset's fleet under the given name and level. A null preset or a null character
		/// list returns at once and leaves the slot unchanged.
		/// </summary>
		public void Init(Schema.Data.Preset schmadata, string name, int level)
		{
			if (schmadata == null)
				return;
			if (schmadata.AllCharacters == null)
				return;
			
			this.schmadata = schmadata;
			captainCharacter = null;

			Data.Card card = null;

			float tempAtk = 0;
			float tempDef = 0;

			string userNameStr = name;
      idText.text = string.IsNullOrEmpty(userNameStr) ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 321)).GetText() : userNameStr;
			levelNum.SetNum(level);

			for (int i = 0; i < schmadata.AllCharacters.Count; i++)
			{
				Schema.Data.Character ch = schmadata.AllCharacters[i];
				if (ch == null)
					continue;

				// A fresh card is built for each character. A card whose Init throws is skipped
				// and adds nothing to the totals.
				card = new Data.Card();
				try
				{
					card.Init(ch);
				}
				catch
				{
					continue;
				}

				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();

				// With no captain UID set, the card with the highest attack plus HP wins. The
				// comparison is strict, so on a tie the earlier card stays.
				if (schmadata.CaptainUID==0)
					if (captainCharacter == null || (captainCharacter.GetDisplayAttack() + captainCharacter.GetDisplayHP()) < (card.GetDisplayAttack() + card.GetDisplayHP()))
						captainCharacter = card;

				// A character whose UID equals CaptainUID replaces any captain picked so far, so
				// an explicit captain overrides the strongest-card choice.
				if (ch.UID != schmadata.CaptainUID)
					continue;

				captainCharacter = card;
			}

			// If either total is zero or no captain was found, for example when every card failed
			// Init, both totals are reset. ShipMap then recomputes them through the ref arguments
			// and returns the captain instead.
			if (tempAtk == 0 || tempDef == 0 || captainCharacter == null)
			{
				tempAtk = 0;
				tempDef = 0;
				captainCharacter = ShipMap.GetAtkDefSumNTopCharacterShip(schmadata, ref tempAtk, ref tempDef);
			}

			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			// Without a captain nothing is loaded and no coin is built or updated.
			if (captainCharacter == null)
				return;
			
			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Shows a region enemy fleet. The map asset named by the enemy is deserialized into a
		/// ship, and each ship character becomes a card at its stored level plus LvPlus, with
		/// RankPlus as the rank. For example, level 10 with LvPlus 5 gives 15.
		/// </summary>
		public void Init(Metadata.RegionEnemy regionEnemy)
		{
			TextAsset txtAsset = AssetBundleManager.Load("data_map.unity3d", regionEnemy.Map, typeof(TextAsset)) as TextAsset;

			object obj = Util.BinaryFile.Deserialize(txtAsset);
			SerialData.Ship data = obj as SerialData.Ship;
			float tempAtk = 0;
			float tempDef = 0;

			levelNum.SetNum(regionEnemy.Level);
			idText.text = regionEnemy.mName.GetText();
			captainCharacter = null;

			Data.Card card = null;
			var chList = data.GetShipChracterList();
			for (int i = 0; i < chList.Count; i++)
			{
				SerialData.Ship.ShipChracter ch = chList[i];
				if (ch == null)
					continue;

				card = Data.Card.GenerateDataWithSchemaData(ch.tableID, ch.lv + regionEnemy.LvPlus, regionEnemy.RankPlus);
				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();

				// Captain is the card with the highest attack plus HP; ties keep the earlier one.
				// The field is reset before the loop, so only this fleet's cards are
				// considered.
				captainCharacter = (captainCharacter == null || (card.GetDisplayAttack() + card.GetDisplayHP()) > (captainCharacter.GetDisplayAttack() + captainCharacter.GetDisplayHP())) ? card : captainCharacter;
			}

			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Follows the same path as the region enemy overload, but uses the extension's map, level,
		/// name and level and rank offsets. The captain is again the first card with the highest
		/// attack plus HP.
		/// </summary>
		public void Init(Metadata.Extension extension)
		{
			TextAsset txtAsset = AssetBundleManager.Load("data_map.unity3d", extension.Map, typeof(TextAsset)) as TextAsset;

			object obj = Util.BinaryFile.Deserialize(txtAsset);
			SerialData.Ship data = obj as SerialData.Ship;
			float tempAtk = 0;
			float tempDef = 0;

			levelNum.SetNum(extension.Level);
			idText.text = extension.mName.GetText();
			captainCharacter = null;

			Data.Card card = null;
			var chList = data.GetShipChracterList();
			for (int i = 0; i < chList.Count; i++)
			{
				SerialData.Ship.ShipChracter ch = chList[i];
				if (ch == null)
					continue;

				card = Data.Card.GenerateDataWithSchemaData(ch.tableID, ch.lv + extension.LvPlus, extension.RankPlus);
				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();

				captainCharacter = (captainCharacter == null || (card.GetDisplayAttack() + card.GetDisplayHP()) > (captainCharacter.GetDisplayAttack() + captainCharacter.GetDisplayHP())) ? card : captainCharacter;
			}

			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Follows the same path for a plunder target, except that the shown level comes from
		/// UserLv.
		/// </summary>
		public void Init(Metadata.Plunder plunderMeta)
		{
			TextAsset txtAsset = AssetBundleManager.Load("data_map.unity3d", plunderMeta.Map, typeof(TextAsset)) as TextAsset;

			object obj = Util.BinaryFile.Deserialize(txtAsset);
			SerialData.Ship data = obj as SerialData.Ship;
			float tempAtk = 0;
			float tempDef = 0;

			levelNum.SetNum(plunderMeta.UserLv);
			idText.text = plunderMeta.mName.GetText();
			captainCharacter = null;

			Data.Card card = null;
			var chList = data.GetShipChracterList();
			for (int i = 0; i < chList.Count; i++)
			{
				SerialData.Ship.ShipChracter ch = chList[i];
				if (ch == null)
					continue;

				card = Data.Card.GenerateDataWithSchemaData(ch.tableID, ch.lv + plunderMeta.LvPlus, plunderMeta.RankPlus);
				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();

				captainCharacter = (captainCharacter == null || (card.GetDisplayAttack() + card.GetDisplayHP()) > (captainCharacter.GetDisplayAttack() + captainCharacter.GetDisplayHP())) ? card : captainCharacter;
			}

			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Follows the same path for a plunder NPC, also showing UserLv as the level.
		/// </summary>
		public void Init(Metadata.PlunderNpc plunderNpcMeta)
		{
			TextAsset txtAsset = AssetBundleManager.Load("data_map.unity3d", plunderNpcMeta.Map, typeof(TextAsset)) as TextAsset;

			object obj = Util.BinaryFile.Deserialize(txtAsset);
			SerialData.Ship data = obj as SerialData.Ship;
			float tempAtk = 0;
			float tempDef = 0;
			levelNum.SetNum(plunderNpcMeta.UserLv);
			idText.text = plunderNpcMeta.mName.GetText();
			captainCharacter = null;

			Data.Card card = null;
			var chList = data.GetShipChracterList();
			for (int i = 0; i < chList.Count; i++)
			{
				SerialData.Ship.ShipChracter ch = chList[i];
				if (ch == null)
					continue;

				card = Data.Card.GenerateDataWithSchemaData(ch.tableID, ch.lv + plunderNpcMeta.LvPlus, plunderNpcMeta.RankPlus);
				tempAtk += card.GetDisplayAttack();
				tempDef += card.GetDisplayHP();

				captainCharacter = (captainCharacter == null || (card.GetDisplayAttack() + card.GetDisplayHP() > captainCharacter.GetDisplayAttack() + captainCharacter.GetDisplayHP())) ? card : captainCharacter;
			}

			attNum.SetNum((int)tempAtk);
			defNum.SetNum((int)tempDef);

			ResourceManagerNew.Instance.Load(captainCharacter, true);

			OnLoad();
		}

		/// <summary>
		/// Public so it can run again after the captain's resources are loaded. Each call
		/// re-initialises the single coin with the current captain.
		/// </summary>
		public void OnLoad()
		{
			if (captainCharacter == null)
				return;

			if (coin == null)
			{
				coin = UIManager.Instance.Create<UICoin2D>(coinSlot);
			}
			coin.Init(captainCharacter);
		}

		/// <summary>
		/// Returns the number on the attack display, which is the truncated total from the last
		/// Init.
		/// </summary>
		public int GetAtk()
		{
			return attNum.GetNum();
		}

		public int GetDef()
		{
			return defNum.GetNum();
		}

		public void SetColorAtk(Color c)
		{
			attNum.SetColor(c);
		}

		public void SetColorDef(Color c)
		{
			defNum.SetColor(c);
		}
	}
}

/*
 * Loads the game's XML data tables from the "data_tables.unity3d" bundle into a static registry
 * keyed by metadata type. Each table keeps every parsed row in a list, and rows that have a key
 * also go into a lookup map. Load<T>(byte[]) turns each XML element into a new metadata object by
 * filling its readonly fields from the element's attributes. LinkDatas then fills still-null
 * fields that refer to other metadata types with the rows they name, so it must run after all
 * tables are parsed. LoadCo and Load run the same sequence of steps: LoadCo yields frames and
 * moves a gauge, while Load runs in one call and logs timings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using Metadata;
using System.IO;
using System.Reflection;
using UnityEngine.UI;

public class TableDataManager : MonoBehaviour
{
	/// <summary>
	/// Shared by every load; an entry is created the first time a type is loaded, then reused and
	/// cleared on each reload.
	/// </summary>
	static Dictionary<Type, TableData> tables = new Dictionary<Type, TableData>();
	/// <summary>
	/// Set true after linking and Config.Instance.Load but before fonts and achievement trackers
	/// are initialized; nothing here sets it back to false.
	/// </summary>
	public static bool IsLoaded = false;

	#region TableData Loading
	/// <summary>
	/// The gauge advances one step per group of about three tables, from 30 up to 51, then jumps to
	/// 60 after achievement setup; each frame wait lets the patch scene redraw between groups.
	/// </summary>
	public static IEnumerator LoadCo(Scene.PatchScene scene, UnityEngine.UI.Text progress)
	{
		scene.GuageSetting(30, 100);

		// These clears run before any table is parsed, so whatever they reset is empty when the
		// new rows arrive.
		Extension.ClearExtenstion();
		MapObjectUpgrade.ClearMapObjUpgrade();
		SpellUpgrade.ClearSpellUpgrade();
		Card.ClearCollectionList();
		Achievement.ClearAchievement();
		Metadata.Spell.Clear();

		Load<Metadata.Text>();
		Load<Logbook>();
		Load<LogbookChapter>();

		//Config
		scene.GuageSetting(31, 100);
		yield return new WaitForEndOfFrame();
		Load<MastConfig>();
		Load<MastTheme>();
		Load<Card>();

		//Common 2 Table Value
		scene.GuageSetting(32, 100);
		yield return new WaitForEndOfFrame();
		Load<Exp>();
		Load<Metadata.Skill>();
		Load<Metadata.StatusEffect>();

		//Game Table
		scene.GuageSetting(33, 100);
		yield return new WaitForEndOfFrame();
		Load<Metadata.MapObject>();
		Load<MapObjectUpgradePrice>();
		Load<RegionEnemy>();

		scene.GuageSetting(34, 100);
		yield return new WaitForEndOfFrame();
		Load<Extension>();
		Load<WorldMap>();
		Load<Ship>();

		scene.GuageSetting(35, 100);
		yield return new WaitForEndOfFrame();
		Load<ShipStat>();
		Load<Tutorial>();
		Load<TutorialStep>();

		scene.GuageSetting(36, 100);
		yield return new WaitForEndOfFrame();
		Load<Rank>();
		Load<Training>();
		Load<TrainingSlotOpen>();

		scene.GuageSetting(37, 100);
		yield return new WaitForEndOfFrame();
		Load<Gunpowder>();
		Load<GunpowderRecharge>();
		Load<UserLevel>();

		scene.GuageSetting(38, 100);
		yield return new WaitForEndOfFrame();
		Load<ShipDeco>();
		Load<PirateCoinShop>();
		Load<Boost>();

		scene.GuageSetting(39, 100);
		yield return new WaitForEndOfFrame();
		Load<Evolution>();
		Load<Combine>();
		Load<ExtensionPopup>();
		Load<MailText>();

		scene.GuageSetting(40, 100);
		yield return new WaitForEndOfFrame();
		Load<RewardList>();
		Load<RewardDailyNormal>();
		Load<RewardDailyPurchase>();

		scene.GuageSetting(41, 100);
		yield return new WaitForEndOfFrame();
		Load<HgihkurdLevel>();
		Load<HgihkurdStage>();
		Load<Achievement>();

		scene.GuageSetting(42, 100);
		yield return new WaitForEndOfFrame();
		Load<AccessoryLv>();
		Load<Shop>();
		Load<ShopList>();

		scene.GuageSetting(43, 100);
		yield return new WaitForEndOfFrame();
		Load<Billing>();
		Load<AppearNPC>();
		Load<TalkNPC>();

		scene.GuageSetting(44, 100);
		yield return new WaitForEndOfFrame();
		Load<RelationChar>();
		Load<Colosseum>();
		Load<Plunder>();

		scene.GuageSetting(45, 100);
		yield return new WaitForEndOfFrame();
		Load<PlunderNpc>();
		Load<EquipmentLv>();
		Load<BoxItem>();
		scene.GuageSetting(46, 100);
		yield return new WaitForEndOfFrame();
		Load<Akarolls>();
		Load<Guide>();
		Load<Metadata.Spell>();

		scene.GuageSetting(47, 100);
		yield return new WaitForEndOfFrame();
		Load<WantedRank>();
		Load<MapObjectchange>();
		Load<ShipSkill>();

		scene.GuageSetting(48, 100);
		yield return new WaitForEndOfFrame();
		Load<EquipEvolution>();
		Load<Mission>();
		Load<Sale>();
		
		scene.GuageSetting(49, 100);
		yield return new WaitForEndOfFrame();
		Load<AdReward>();
		Load<PackageReward>();
		Load<PlatinumPack>();

		scene.GuageSetting(50, 100);
		Load<WantedEvent>();
		Load<GroundEnemyGroup>();
		Load<CardGroupName>();

		scene.GuageSetting(51, 100);
		yield return new WaitForEndOfFrame();
		//DB대로 Popup을 구현하기 위해 ObjUpgrade와 Spell, CoolTimeReset, Colony Load 부분 
		//추가함
		Load<MapObjectUpgrade>();
		Load<SpellUpgrade>();
		Load<UpgradeCoolTimeReset>();
		Load<Colony>();

		Achievement.Build();
		Card.CollectionSort();

		// LinkDatas needs every table parsed first because a field can point into any other table;
		// it also drops each table's XML document afterwards.
		LinkDatas();
		Config.Instance.Load();
		IsLoaded = true;
		ClientOption.SetFont();

		Override.Achievements.CoinMode.Instance.Initialize();
		Override.Achievements.GoldMining.Instance.Initialize();
		Override.Achievements.CashMining.Instance.Initialize();
		Override.Achievements.Collection.Instance.Initialize();
		Override.Achievements.Compose.Instance.Initialize();
		Override.Achievements.DrunkenPirate.Instance.Initialize();
		Override.Achievements.ClearRegion.Instance.Initialize();
		Override.Achievements.AcquireCard.Instance.Initialize();
		Override.Achievements.CardLv.Instance.Initialize();
		Override.Achievements.Employ.Instance.Initialize();
		Override.Achievements.EmployPremium.Instance.Initialize();
		Override.Achievements.EquipedMapObjectCnt.Instance.Initialize();
		Override.Achievements.EquipItem.Instance.Initialize();
		Override.Achievements.Evolution.Instance.Initialize();
		Override.Achievements.MapObjectUp.Instance.Initialize();
		Override.Achievements.Training.Instance.Initialize();
		Override.Achievements.TrainingSlotUp.Instance.Initialize();
		Override.Achievements.UserLv.Instance.Initialize();
		Override.Achievements.TotalStars.Instance.Initialize();

		scene.GuageSetting(60, 100);
		yield break;
	}

	#region TableData
	/// <summary>
	/// Same sequence as LoadCo without yielding. A Stopwatch separately times table parsing,
	/// Achievement.Build, CollectionSort, LinkDatas and achievement initialization, and logs each
	/// in milliseconds.
	/// </summary>
	public static void Load()
	{
		System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
		watch.Start();
        Extension.ClearExtenstion();
        MapObjectUpgrade.ClearMapObjUpgrade();
        SpellUpgrade.ClearSpellUpgrade();
        Card.ClearCollectionList();
        Achievement.ClearAchievement();
        Metadata.Spell.Clear();

        Load<Metadata.Text>();
        Load<Logbook>();
        Load<LogbookChapter>();

        //Config
        Load<MastConfig>();
        Load<MastTheme>();
        Load<Card>();

        //Common 2 Table Value
        Load<Exp>();
        Load<Metadata.Skill>();
        Load<Metadata.StatusEffect>();

        //Game Table
        Load<Metadata.MapObject>();
        Load<MapObjectUpgradePrice>();
        Load<RegionEnemy>();

        Load<Extension>();
        Load<WorldMap>();
        Load<Ship>();

        Load<ShipStat>();
        Load<Tutorial>();
        Load<TutorialStep>();

        Load<Rank>();
        Load<Training>();
        Load<TrainingSlotOpen>();

        Load<Gunpowder>();
        Load<GunpowderRecharge>();
        Load<UserLevel>();

        Load<ShipDeco>();
        Load<PirateCoinShop>();
        Load<Boost>();

        Load<Evolution>();
        Load<Combine>();
        Load<ExtensionPopup>();
        Load<MailText>();

        Load<RewardList>();
        Load<RewardDailyNormal>();
        Load<RewardDailyPurchase>();

        Load<HgihkurdLevel>();
        Load<HgihkurdStage>();
        Load<Achievement>();

        Load<AccessoryLv>();
        Load<Shop>();
        Load<ShopList>();

        Load<Billing>();
        Load<AppearNPC>();
        Load<TalkNPC>();

        Load<RelationChar>();
        Load<Colosseum>();
        Load<Plunder>();

        Load<PlunderNpc>();
        Load<EquipmentLv>();
        Load<BoxItem>();
        Load<Akarolls>();
        Load<Guide>();
        Load<Metadata.Spell>();

        Load<WantedRank>();
        Load<MapObjectchange>();
        Load<ShipSkill>();
        Load<EquipEvolution>();
        Load<Mission>();
        Load<Sale>();
		Load<AdReward>();
		Load<PackageReward>();
		Load<PlatinumPack>();

		Load<WantedEvent>();//할로윈 이벤트
		Load<GroundEnemyGroup>();//할로윈 이벤트
		Load<CardGroupName>();//할로윈 이벤트
		Load<MapObjectUpgrade>();
		Load<SpellUpgrade>();
		Load<UpgradeCoolTimeReset>();
		Load<Colony>();
		watch.Stop();

        UnityEngine.Debug.Log("[Load] TableLoad Metadata Elapse = " + watch.ElapsedMilliseconds + "msg");

        watch = new System.Diagnostics.Stopwatch();
        watch.Start();
        Achievement.Build();
        watch.Stop();
        UnityEngine.Debug.Log("[Load] TableLoad Build Elapse = " + watch.ElapsedMilliseconds + "msg");

        watch = new System.Diagnostics.Stopwatch();
        watch.Start();
        Card.CollectionSort();
        watch.Stop();
        UnityEngine.Debug.Log("[Load] TableLoad CollectionSort Elapse = " + watch.ElapsedMilliseconds + "msg");

        watch = new System.Diagnostics.Stopwatch();
        watch.Start();
        LinkDatas();
        watch.Stop();
        UnityEngine.Debug.Log("[Load] TableLoad Link Elapse = " + watch.ElapsedMilliseconds + "msg");
        Config.Instance.Load();
        IsLoaded = true;
        ClientOption.SetFont();

        watch = new System.Diagnostics.Stopwatch();
        watch.Start();
        Override.Achievements.CoinMode.Instance.Initialize();
        Override.Achievements.GoldMining.Instance.Initialize();
        Override.Achievements.CashMining.Instance.Initialize();
        Override.Achievements.Collection.Instance.Initialize();
        Override.Achievements.Compose.Instance.Initialize();
        Override.Achievements.DrunkenPirate.Instance.Initialize();
        Override.Achievements.ClearRegion.Instance.Initialize();
        Override.Achievements.AcquireCard.Instance.Initialize();
        Override.Achievements.CardLv.Instance.Initialize();
        Override.Achievements.Employ.Instance.Initialize();
        Override.Achievements.EmployPremium.Instance.Initialize();
        Override.Achievements.EquipedMapObjectCnt.Instance.Initialize();
        Override.Achievements.EquipItem.Instance.Initialize();
        Override.Achievements.Evolution.Instance.Initialize();
        Override.Achievements.MapObjectUp.Instance.Initialize();
        Override.Achievements.Training.Instance.Initialize();
        Override.Achievements.TrainingSlotUp.Instance.Initialize();
        Override.Achievements.UserLv.Instance.Initialize();
        Override.Achievements.TotalStars.Instance.Initialize();
        watch.Stop();
        UnityEngine.Debug.Log("[Load] TableLoad Achievement Init Elapse = " + watch.ElapsedMilliseconds + "msg");
    }

	/// <summary>
	/// The asset name is the class's short name, so Load&lt;Ship&gt;() reads the TextAsset "Ship"
	/// from "data_tables.unity3d" and parses its bytes.
	/// </summary>
	public static void Load<T>() where T : Metadata.Metadata, new()
	{
		TextAsset textAsset = null;
		
		textAsset = ResourceManagerNew.Instance.Load("data_tables.unity3d", typeof(T).Name) as TextAsset;

		Load<T>(textAsset.bytes);

		Util.Debug.Log("TableLoad -" + typeof(T).Name);
	}
	#endregion
	#endregion

	#region Get Metadata
	/// <summary>
	/// Returns null when the table was never loaded or the key is absent. The map holds the values
	/// returned by GetKey, and LinkDatas converts attribute text to the key field's type before it
	/// looks a row up.
	/// </summary>
	public static T GetMetadata<T>(object key) where T : Metadata.Metadata
	{
		TableData tableData = null;

		if (!tables.TryGetValue(typeof(T), out tableData))
			return null;


		Metadata.Metadata result = null;
		if (!tableData.metadatas.TryGetValue(key, out result))
			return null;

		return result as T;
	}

	/// <summary>
	/// Returns the table's own list object rather than a copy. It holds every parsed row in file
	/// order, including rows with no key or a duplicate key that are missing from the lookup map.
	/// </summary>
	public static System.Collections.ArrayList GetMetadatas<T>() where T : Metadata.Metadata
	{
		TableData tableData = null;

		if (!tables.TryGetValue(typeof(T), out tableData))
			return null;

		return tableData.metadatasToArray;
	}
	
	/// <summary>
	/// Untyped lookup for LinkDatas, where the target type is known only at run time from a field's
	/// type.
	/// </summary>
	private static object GetMetadata(System.Type type, object key)
	{
		TableData tableData = null;

		if (!tables.TryGetValue(type, out tableData))
			return null;


		Metadata.Metadata result = null;
		if (!tableData.metadatas.TryGetValue(key, out result))
			return null;

		return result;
	}

	/// <summary>
	/// Each element's row is found again by converting its key attribute text, e.g. "12" to int 12
	/// when the key field is int, and reading the map. Elements whose key attribute is missing,
	/// empty or "0" are skipped, as are whole tables without a root element or key field.
	/// </summary>
	private static void LinkDatas()
	{
		foreach (KeyValuePair<Type, TableData> _tableData in tables)
		{
			TableData tableData = _tableData.Value;
			XmlDocument doc = tableData.Doc;
			XmlNode root = doc.DocumentElement;

			if (root == null)
				continue;

			if (tableData.Keyfield == null)
				continue;

			FieldInfo[] fields = tableData.MetadataType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (XmlElement el in root.ChildNodes)
			{
				string check = string.Empty;
				try
				{
					if (el.GetAttribute(tableData.Keyfield.Name) == string.Empty)
						continue;
					if (el.Attributes[tableData.Keyfield.Name].Value == "0")
						continue;
					var key = Convert.ChangeType(el.Attributes[tableData.Keyfield.Name].Value, tableData.Keyfield.FieldType);
					var metadata = tableData.metadatas[key];

					// PostLoad receives the element's attributes before any cross-table field on
					// the row is filled.
					metadata.PostLoad(el.Attributes);
					if (metadata == null)
						return;

					foreach (FieldInfo field in fields)
					{
						try
						{
							check = field.FieldType.FullName;
							// Only fields whose type name contains "Metadata." are linked. Types
							// that also contain "Resources", Metadata.Text fields, fields already
							// set during parsing and attribute values of "0" are left alone.
							if (!field.FieldType.FullName.Contains("Metadata.") || field.FieldType.FullName.Contains("Resources"))
								continue;
							if (field.FieldType == typeof(Metadata.Text))
								continue;

							if (field.GetValue(metadata) != null)
								continue;

							// If the element has no attribute named after the field, the indexer
							// returns null and reading Value throws; the catch below logs the
							// field name with all of the element's attributes.
							if (el.Attributes[field.Name].Value == "0")
								continue;

							TableData linkTableData = null;
							if (!tables.TryGetValue(field.FieldType, out linkTableData))
								continue;

							// Text is converted to the linked table's key type; a target row that
							// is not in that table leaves the field null without logging.
							var linkKey = Convert.ChangeType(el.Attributes[field.Name].Value, linkTableData.Keyfield.FieldType);
							var linkMetadata = GetMetadata(field.FieldType, linkKey);

							if (linkMetadata == null)
								continue;

							field.SetValue(metadata, linkMetadata);
						}
						catch
						{
							string attributesStr = string.Empty;
							foreach (XmlAttribute xma in el.Attributes)
								attributesStr += " \"" + xma.Name + " : " + xma.Value + "\" ";
							Util.Debug.LogError("LinkError | Code : " + _tableData.Key.ToString() + "| CodeFeild : " + field.Name + "| NodeInfo :  < " + attributesStr + "/>");
						}
					}
				}
				catch
				{
					// A failure outside the per-field catch, such as key text that
					// Convert.ChangeType cannot convert, logs only this message and moves on to
					// the next element.
					Util.Debug.LogError("LinkError");

				}


			}

			// The XML is released once linking is done, so linking a table again requires Load to
			// parse it first.
			tableData.Doc = null;
		}
	}

	/// <summary>
	/// Each child element of the root becomes one T; an element whose parsing throws is logged and
	/// skipped while the rest of the table still loads.
	/// </summary>
	private static void Load<T>(byte[] buffer) where T : Metadata.Metadata, new()
	{
		TableData tableData;

		if (!tables.TryGetValue(typeof(T), out tableData))
		{
			tableData = new TableData();
			tables.Add(typeof(T), tableData);
		}

		tableData.Clear();

		tableData.MetadataType = typeof(T);

		XmlDocument doc = new XmlDocument();
		// With XmlResolver set to null, the parser does not fetch external resources referenced by
		// the document.
		doc.XmlResolver = null;
		doc.Load(new MemoryStream(buffer, false));

		tableData.Doc = doc;

		XmlNode root = doc.DocumentElement;

		if (root == null)
			return;

		FieldInfo[] fields = tableData.MetadataType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);


		foreach (FieldInfo fi in fields)
		{
			// The first declared public instance field marked Metadata.Key becomes the table's key
			// field, whose type LinkDatas uses to convert key text.
			object[] attributes = fi.GetCustomAttributes(typeof(Metadata.Metadata.Key), false);
			if (attributes != null & attributes.Length > 0)
			{
				tableData.Keyfield = fi;
				break;
			}
		}


		foreach (XmlElement el in root.ChildNodes)
		{
			try
			{
				T obj = Activator.CreateInstance<T>();
				obj.Bind = false;

				FieldInfo keyField = null;
				Metadata.Metadata.BaseAttribute keyAttribute = null;

				foreach (FieldInfo fi in fields)
				{
					try
					{
						// Only readonly fields are filled from XML, set through reflection after
						// construction; when the attribute is absent the field keeps its default,
						// but custom attributes on it still run.
						if (fi.IsInitOnly)
						{
							XmlAttribute attribute = el.Attributes[fi.Name];

							if (attribute != null)
							{
								if (fi.FieldType.IsEnum)
								{
									var enumValue = Enum.Parse(fi.FieldType, attribute.Value);
									fi.SetValue(obj, enumValue);
								}
								else if (fi.FieldType.IsPrimitive)
								{
									var value = Convert.ChangeType(attribute.Value, fi.FieldType);
									fi.SetValue(obj, value);
								}
								else if (fi.FieldType == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt))
								{
									var value = int.Parse(attribute.Value);
									fi.SetValue(obj, (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value);
								}
								else if (fi.FieldType == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat))
								{
									var value = float.Parse(attribute.Value);
									fi.SetValue(obj, (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)value);
								}
								else if (fi.FieldType == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool))
								{
									var value = bool.Parse(attribute.Value);
									fi.SetValue(obj, (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)value);
								}
								else if (fi.FieldType == typeof(DateTime))
								{
									fi.SetValue(obj, DateTime.Parse(attribute.Value));
								}
								else if (fi.FieldType != typeof(Type) && !fi.FieldType.FullName.Contains("Metadata."))
								{
									// Fields typed as metadata classes are left null here for
									// LinkDatas to fill; other remaining types receive the
									// attribute text as is.
									fi.SetValue(obj, attribute.Value);
								}
							}

							// The Key attribute is only remembered here, so its behavior can run
							// after CustomLoad; every other BaseAttribute acts on the row
							// immediately.
							object[] atts = fi.GetCustomAttributes(typeof(Metadata.Metadata.BaseAttribute), false);

							foreach (Metadata.Metadata.BaseAttribute bAtt in atts)
							{
								if (bAtt is Metadata.Metadata.Key)
								{
									keyField = fi;
									keyAttribute = bAtt;
								}
								else
								{
									bAtt.AttributeBehavior(obj, el, fi);
								}
							}
						}
					}
					catch (Exception e)
					{
						// A failing field is logged with its name and rethrown, which abandons the
						// whole element in the outer catch.
						Util.Debug.LogError(fi.Name + "//" + e);
						throw e;
					}
				}

				try
				{
					// CustomLoad sees every field filled above, and the key attribute's behavior
					// runs after it as the last step.
					obj.CustomLoad(el.Attributes);

					if (keyField != null)
						keyAttribute.AttributeBehavior(obj, el, keyField);
				}
				catch (Exception e)
				{
					throw e;
				}

				// 리스트에 추가.
				tableData.metadatasToArray.Add(obj);

				// 키가 값이 있으면 맵에 추가.
				if (obj.GetKey() != null)
				{
					if (!tableData.metadatas.ContainsKey(obj.GetKey()))
					{
						tableData.metadatas.Add(obj.GetKey(), obj);
					}
				}
			}
			catch (Exception e)
			{
				// 단일 게임 테이블에 이상이 생겼을시.
				Util.Debug.LogError(e);
			}
		}
	}
	#endregion
}

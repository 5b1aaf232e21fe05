using UnityEngine;
using System;
using System.Xml;
using System.Reflection;
using System.Globalization;

/// <summary>
/// Game-wide settings. Load fills the static fields from the Config table of the data_tables
/// bundle, one row per value: Group names the nested class, Name the field. An array value lists
/// its elements split by ';', and the fields of one element split by ':' in declared order.
/// </summary>
public class Config
{
	/// <summary>
	/// Load is an instance method, yet it writes only static fields; this instance is there so it
	/// can be called.
	/// </summary>
	public static Config Instance = new Config();

	public static class Version { public static string ServerVersion = ""; }
	public static class OpenLevel { public static int Hire, Guild, Colony, Colosseum, Arena, Hgihkurd, Fever, Multishot, SpeedUp, Awake, Combine, Evolution, WantedPoint; }
	public static class Ground { public static int StartLv, UpLv, StartRudder, Rank1, Rank2, Rank3, Rank4, Rank5, Rank6, Rank7; public static float Gold; }
	public static class BossStar { public static int Region1, Region2, Region3, RegionAll; }
	public static class Auto { public static int OnStar; }
	public static class Awake { public static int Gold, Beer; }
	public static class Enhance { public static int Cash; }
	public static class NameChange { public static int User, Guild; }
	public static class StringLength { public static int MinUserName, MaxUserName, MinGuildName, MaxGuildName, GuildNotice; }
	public static class Guild { public static int CreateGold, MemberLimit; }
	public static class Colony { public static int Zone; }
	public static class Colosseum { public static int HonorBoost1, HonorBoost2; }
	public static class WorldMap { public static int LastRegion, RefreshCash, GoldenCash; }
	public static class WorldmapPvP { public static int Timelimit; }
	public static class Plunder { public static int RefreshGold; }
	public static class Key { public static int StartMax, NPC, Coin, PVP, Special; }
	public static class Ticket { public static int StartMax; }
	public static class PlunderRudder { public static int StartMax; }
	public static class Inventory { public static int PirateMax; }
	public static class Upgrade { public static int ObjectWorkBench, SpellWorkBench; }
	public static class Boost { public static int Retry; }
	public static class Event { public static int PlanetArcade; }
	public static class Fever { public static int FeverStatusEffect, FeverMinusTime, nonFeverMinusTime; public static float keepTime; }
	public static class Cannon { public static float MaxPower; }
	public static class Pirates { public static float ClassAdvantage, ClassDisadvantage; }
	public static class RangeAttack { public static float AtkRange, AtkMelee, DefRange, DefMelee; }
	public static class PirateStatus { public static float MaxWeight, MaxSpeed, MaxPush; }
	public static class ItemStatus { public static float MaxWeight, MaxSpeed, MaxPush; }
	public static class Revival
	{
		public class Rank
		{
			public Enums.Common.Currency Currency;
			public int Price;
		}
		/// <summary>
		/// Starts empty rather than null, so code that reads it before Load sees zero ranks.
		/// </summary>
		public static Rank[] Ranks = new Rank[0];
	}

	public void Load()
	{
		TextAsset textAsset = ResourceManagerNew.Instance.Load("data_tables.unity3d", "Config") as TextAsset;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(textAsset.text);

		// A row that names no known Group or Name is logged and skipped, and the rows after it
		// still load.
		foreach (XmlElement el in doc.DocumentElement.ChildNodes)
		{
			Type group = typeof(Config).GetNestedType(el.GetAttribute("Group"));
			FieldInfo field = group == null ? null : group.GetField(el.GetAttribute("Name"));
			if (field == null)
			{
				Util.Debug.LogError("Config | unknown value " + el.GetAttribute("Group") + "." + el.GetAttribute("Name"));
				continue;
			}
			// A value that fails to parse throws out of Load, which leaves that field and every
			// later row unset.
			field.SetValue(null, Parse(field.FieldType, el.GetAttribute("Value")));
		}
	}

	static object Parse(Type type, string value)
	{
		if (type.IsArray)
		{
			// An empty Value still splits into one empty item, so an array field never comes out
			// with zero elements.
			string[] items = value.Split(';');
			Array array = Array.CreateInstance(type.GetElementType(), items.Length);
			for (int i = 0; i < items.Length; ++i)
				array.SetValue(Parse(type.GetElementType(), items[i]), i);
			return array;
		}
		if (type.IsEnum)
			return Enum.Parse(type, value);
		// Each element class is filled part by part. For example, "X:100;Y:200" gives two Rank
		// elements: Currency is parsed as an enum name from X or Y, and Price becomes 100 or 200.
		if (type.IsClass && type != typeof(string))
		{
			object item = Activator.CreateInstance(type);
			string[] parts = value.Split(':');
			FieldInfo[] fields = type.GetFields();
			// Fields are matched to parts by position, so reordering Rank's fields changes which
			// part lands where. Extra parts are ignored, and fields with no part keep their
			// defaults.
			for (int i = 0; i < fields.Length && i < parts.Length; ++i)
				fields[i].SetValue(item, Parse(fields[i].FieldType, parts[i]));
			return item;
		}
		// The invariant culture makes "1.5" read the same on every device locale.
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}

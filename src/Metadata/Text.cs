/*
 * Holds one localized text row per category and index and turns it into display strings. Rows are
 * found through TableDataManager by a Key of category and id; CustomLoad builds that key from the
 * loaded Category and Index and sets the readonly key field by reflection. TextTableAtt lets other
 * metadata classes fill a Text field from an integer column while loading. Static helpers map
 * currencies, guild grades, colosseum rows and time spans to system text rows, falling back to row
 * 10.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Metadata
{
	public class Text : Metadata
	{
		[Metadata.Key] public readonly Key key;
		public readonly Enums.TextCategory Category;
		public readonly int Index;
		public readonly string KR;
		public readonly string EN;
		public readonly string JP;
		public readonly string CN;
		public readonly string TW;

		public struct Key
		{
			public readonly Enums.TextCategory Category;
			public readonly int Id;

			public Key(Enums.TextCategory category, int id)
			{
				this.Category = category;
				this.Id = id;
			}
		}
		public class TextTableAtt : BaseAttribute
		{
			Enums.TextCategory category;
			string indexFiedName;
			public TextTableAtt(Enums.TextCategory category, string indexFiedName = null)
			{
				this.category = category;
				this.indexFiedName = indexFiedName;
			}

			/// <summary>
			/// Reads the integer column named by indexFiedName, or by the field's own name when
			/// none was given, and stores the matching System or RegionName row in the field.
			/// Example: WantedRank's Name reads its Nametext column.
			/// </summary>
			public override void AttributeBehavior(Metadata metadata, XmlElement node, System.Reflection.FieldInfo field)
			{
				if (indexFiedName == null)
					indexFiedName = field.Name;
				// A missing or non-integer column makes this line throw, stopping the load of that
				// row.
				int index = int.Parse(node.Attributes[indexFiedName].Value);
				Text metaText = TableDataManager.GetMetadata<Text>(new Key(this.category, index));
				field.SetValue(metadata, metaText);
			}
		}
		public override void CustomLoad(XmlAttributeCollection attributes)
		{
			GetType().GetField("key").SetValue(this, new Key(Category, Index));
		}

		internal static void Clear()
		{
		}

		/// <summary>
		/// Uses the client's chosen language, or Korean when no ClientOption instance exists.
		/// </summary>
		public string GetText()
		{
			if (ClientOption.Instance == null)
				return GetText(SystemLanguage.Korean);
			else
				return GetText(ClientOption.Instance.Language);
		}

		/// <summary>
		/// Languages outside the listed ones return an empty string; Chinese and ChineseSimplified
		/// both give CN.
		/// </summary>
		public string GetText(SystemLanguage language)
		{
			string result = string.Empty;
			switch (language)
			{
				case SystemLanguage.Korean:
					result = KR;
					break;
				case SystemLanguage.English:
					result = EN;
					break;
				case SystemLanguage.Japanese:
					result = JP;
					break;
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.Chinese:
					result = CN;
					break;
				case SystemLanguage.ChineseTraditional:
					result = TW;
					break;
			}
			return result;
		}

		/// <summary>
		/// Replaces each {0}, {1} and so on with the list value at that index by plain string
		/// replacement, not string.Format, so other braces stay as they are. Example: [3, 5] turns
		/// "x{0}y{1}" into "x3y5".
		/// </summary>
		public string GetSubstituteText(ref List<int> keyValue)
		{
			string text = null;

			text = GetText();

			for (int i = 0; i < keyValue.Count; ++i)
			{
				string key = "{" + i + "}";
				string value = keyValue[i].ToString();
				text = text.Replace(key, value);
			}

			return text;
		}

		public string GetSubstituteText(object arg0)
		{
			string text = null;

			text = GetText();

			// An empty text skips formatting; string.Format throws FormatException when the text
			// names more arguments than are given.
			if (text != string.Empty)
			{
				text = string.Format(text, arg0);
			}

			return text;
		}

		public string GetSubstituteText(object arg0, object arg1)
		{
			string text = null;

			text = GetText();

			if (text != string.Empty)
			{
				text = string.Format(text, arg0, arg1);
			}

			return text;
		}

		public string GetSubstituteText(object arg0, object arg1, object arg2)
		{
			string text = null;

			text = GetText();

			if (text != string.Empty)
			{
				text = string.Format(text, arg0, arg1, arg2);
			}

			return text;
		}

		public string GetSubstituteText(params object[] args)
		{
			string text = null;

			text = GetText();

			if (text != string.Empty)
			{
				text = string.Format(text, args);
			}

			return text;
		}

		#region Static Method
		/// <summary>
		/// Gold, Cash and Rudder have their own rows; MagicBeer and None fall back to row 10.
		/// </summary>
		public static Text GetEnumMetatext(Enums.Common.Currency value)
		{
			int index = 10;	// GetText_SYSTEM_10
			switch(value)
			{
				case Enums.Common.Currency.Gold:
					index = 127;
					break;
				case Enums.Common.Currency.Cash:
					index = 128;
					break;
				case Enums.Common.Currency.Rudder:
					index = 129;
					break;
			}
			return TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, index));
		}
		/// <summary>
		/// Normal and new members share row 354; any other grade falls back to row 10.
		/// </summary>
		public static Text GetEnumMetatext(Schema.Enums.GuildGrade.Type value)
		{
			int index = 10;	// GetText_SYSTEM_10
			switch (value)
			{
				case Schema.Enums.GuildGrade.Type.Master:
					index = 358;
					break;
				case Schema.Enums.GuildGrade.Type.DeputyMaster:
					index = 359;
					break;
				case Schema.Enums.GuildGrade.Type.VipGuildMember:
					index = 360;
					break;
				case Schema.Enums.GuildGrade.Type.NormalGuildMember:
				case Schema.Enums.GuildGrade.Type.NewGuildMember:
					index = 354;
					break;
			}
			return TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, index));
		}
		/// <summary>
		/// Colosseum ids 0 to 8 map to consecutive rows 447 to 455; a null row or any other id
		/// gives row 10.
		/// </summary>
		public static Text GetMetadataMetatext(Colosseum metadata)
		{
			int index = 10;	// GetText_SYSTEM_10
			if (metadata == null)
				return TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, index));

			switch (metadata.Id)
			{
				case 0: index = 447; break;
				case 1: index = 448; break;
				case 2: index = 449; break;
				case 3: index = 450; break;
				case 4: index = 451; break;
				case 5: index = 452; break;
				case 6: index = 453; break;
				case 7: index = 454; break;
				case 8: index = 455; break;
			}
			return TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, index));
		}

		/// <summary>
		/// Counts down from UTC now to dDayDate and picks a format by size: at least a day shows
		/// days and hours, at least an hour shows hours and minutes, at least a minute shows
		/// minutes and seconds, else seconds alone. Example: 1 day 3 hours left fills row 461 with
		/// 1 and 3. Only Main produces text; other types and missing rows return an empty string.
		/// </summary>
		public static string GetDDayString(System.DateTime dDayDate, Enums.TimeTextType type)
		{
			string countDown = string.Empty;
			// A date already passed gives a negative span, which falls to the seconds branch with
			// a zero or negative value.
			System.TimeSpan timeDiff = dDayDate - System.DateTime.UtcNow;

			switch (type)
			{
				case Enums.TimeTextType.Main:
				{
					Text dateCountText;
					if (timeDiff >= new System.TimeSpan(1, 0, 0, 0)) // 1 day
					{
						dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 461));
						if (dateCountText != null)
							countDown = dateCountText.GetSubstituteText(timeDiff.Days, timeDiff.Hours);
					}
					else if (timeDiff >= new System.TimeSpan(0, 1, 0, 0)) // 1 hour
					{
						dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 468));
						if (dateCountText != null)
							countDown = dateCountText.GetSubstituteText(timeDiff.Hours, timeDiff.Minutes);
					}
					else if (timeDiff >= new System.TimeSpan(0, 0, 1, 0))
					{
						dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 471));
						if (dateCountText != null)
							countDown = dateCountText.GetSubstituteText(timeDiff.Minutes, timeDiff.Seconds);
					}
					else
					{
						dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 460));
						if (dateCountText != null)
							countDown = dateCountText.GetSubstituteText(timeDiff.Seconds);
					}
				}
				break;
			}

			return countDown;
		}

		/// <summary>
		/// Measures time since lastDate: under one day uses row 565, under two days row 564,
		/// otherwise row 552 filled with the whole days, so 5 days 20 hours shows 5.
		/// </summary>
		public static string GetLastTimeString(System.DateTime lastDate)
		{
			string countDown = string.Empty;
			// Both sides are compared in UTC, so lastDate must be a UTC time.
			System.TimeSpan timeDiff = System.DateTime.UtcNow - lastDate;

			// 1일 이내
			if (timeDiff < new System.TimeSpan(1, 0, 0, 0))
			{
				Text dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 565));
				countDown = dateCountText.GetText();
			}
			// 2일 이내
			else if (timeDiff < new System.TimeSpan(2, 0,0,0))
			{
				Text dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 564));
				countDown = dateCountText.GetText();
			}
			// 그 외
			else
			{
				Text dateCountText = TableDataManager.GetMetadata<Text>(new Key(Enums.TextCategory.System, 552));
				countDown = dateCountText.GetSubstituteText(timeDiff.Days);
			}

			return countDown;
		}
		#endregion
	}
}

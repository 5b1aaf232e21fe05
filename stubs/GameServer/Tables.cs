// Game-server stand-in: the rows of the client's data tables (assets/data_tables/*.xml), read as
// the server reads its own copy of them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace GameServer
{
	public static class Tables
	{
		static readonly Dictionary<string, List<XElement>> tables = new Dictionary<string, List<XElement>>();

		static string Folder()
		{
			string set = Environment.GetEnvironmentVariable("GAME_ASSETS");
			if (!string.IsNullOrEmpty(set))
				return Path.Combine(set, "data_tables");
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "assets", "data_tables");
					if (Directory.Exists(candidate))
						return candidate;
				}
			}
			return "data_tables";
		}

		public static List<XElement> Rows(string table)
		{
			lock (tables)
			{
				List<XElement> rows;
				if (!tables.TryGetValue(table, out rows))
				{
					rows = new List<XElement>(XDocument.Load(Path.Combine(Folder(), table + ".xml")).Root.Elements("Row"));
					tables[table] = rows;
				}
				return rows;
			}
		}

		/// <summary>
		/// The row whose Id is id, or null.
		/// </summary>
		public static XElement Row(string table, int id)
		{
			return Row(table, "Id", id);
		}

		/// <summary>
		/// The first row whose column holds value, or null.
		/// </summary>
		public static XElement Row(string table, string column, int value)
		{
			return Rows(table).Find(row => Int(row, column) == value);
		}

		public static int Int(XElement row, string column)
		{
			XAttribute value = row.Attribute(column);
			return value != null ? int.Parse(value.Value) : 0;
		}

		/// <summary>
		/// A value of the Config table, by its group and name.
		/// </summary>
		public static int Config(string group, string name)
		{
			XElement row = Rows("Config").Find(r => (string)r.Attribute("Group") == group && (string)r.Attribute("Name") == name);
			return row != null ? Int(row, "Value") : 0;
		}
	}
}

// Stand-in of the CDR database: an in-memory table per entity, loaded at start from the seed data
// embedded from stubs/Welririx/Data/*.xml (an element per row, an attribute per column; reference columns
// hold the referenced row's key).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Welririx.Core.Data
{
	internal static class MemoryDatabase
	{
		private static readonly object m_Lock = new object();
		private static Dictionary<string, List<Dictionary<string, object>>> m_Tables;

		private static Dictionary<string, List<Dictionary<string, object>>> Tables
		{
			get
			{
				lock (m_Lock)
				{
					if (m_Tables == null)
					{
						m_Tables = new Dictionary<string, List<Dictionary<string, object>>>();
						Assembly assembly = typeof(MemoryDatabase).Assembly;
						foreach (string name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xml")).OrderBy(n => n))
						{
							XmlDocument doc = new XmlDocument();
							using (Stream stream = assembly.GetManifestResourceStream(name))
							{
								doc.Load(stream);
							}
							foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
							{
								Dictionary<string, object> row = new Dictionary<string, object>();
								foreach (XmlAttribute attribute in element.Attributes)
								{
									row[attribute.Name] = attribute.Value;
								}
								Rows(element.Name).Add(row);
							}
						}
					}
					return m_Tables;
				}
			}
		}

		/// <summary>The rows of a table (created empty when the seed data has none).</summary>
		public static List<Dictionary<string, object>> Rows(string table)
		{
			Dictionary<string, List<Dictionary<string, object>>> tables = m_Tables ?? Tables;
			List<Dictionary<string, object>> rows;
			if (!tables.TryGetValue(table, out rows))
			{
				rows = new List<Dictionary<string, object>>();
				tables[table] = rows;
			}
			return rows;
		}

		private static int KeyOf(string keyField, Dictionary<string, object> row)
		{
			object value;
			int key;
			return row.TryGetValue(keyField, out value) && value != null && int.TryParse(value.ToString(), out key) ? key : 0;
		}

		/// <summary>Adds a row under the next free key (keys start at 2: 1 means "none").</summary>
		public static int Insert(string table, string keyField, Dictionary<string, object> row)
		{
			lock (m_Lock)
			{
				List<Dictionary<string, object>> rows = Rows(table);
				int key = Math.Max(1, rows.Select(r => KeyOf(keyField, r)).DefaultIfEmpty(1).Max()) + 1;
				row[keyField] = key;
				rows.Add(row);
				return key;
			}
		}

		public static bool Update(string table, string keyField, int key, Dictionary<string, object> row)
		{
			lock (m_Lock)
			{
				List<Dictionary<string, object>> rows = Rows(table);
				int index = rows.FindIndex(r => KeyOf(keyField, r) == key);
				if (index < 0)
				{
					return false;
				}
				row[keyField] = key;
				rows[index] = row;
				return true;
			}
		}

		public static bool Delete(string table, string keyField, int key)
		{
			lock (m_Lock)
			{
				return Rows(table).RemoveAll(r => KeyOf(keyField, r) == key) > 0;
			}
		}

		/// <summary>True when a row of another table still refers to this row through the given columns.</summary>
		public static bool IsReferenced(int key, IEnumerable<KeyValuePair<string, string>> tableColumns)
		{
			lock (m_Lock)
			{
				return tableColumns.Any(tc => Rows(tc.Key).Any(r =>
				{
					object value;
					return r.TryGetValue(tc.Value, out value) && value != null && value.ToString() == key.ToString();
				}));
			}
		}
	}
}

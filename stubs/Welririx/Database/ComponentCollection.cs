// Stand-in of the CDR business component collections: the rows of one entity, loaded by query
// (Load(wheres)) or, for a collection a parent owns (an inspection's code violations, log, details), by
// the parent's key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public abstract class ComponentCollection<T> : Component, IEnumerable<T>, IReadOnlyComponentCollection where T : class, IComponent
	{
		private readonly List<T> m_Items = new List<T>();

		public override string Table
		{
			get { return ComponentRegistry.ClassOf(typeof(T)).Name; }
		}

		/// <summary>The column of the item rows that holds the parent's key (null: not owned by a parent).</summary>
		public string ParentField { get; set; }
		public int ParentKey { get; set; }

		public override object PrimaryKey
		{
			get { return ParentKey; }
			set { ParentKey = System.Convert.ToInt32(value); }
		}

		public int Count
		{
			get { return m_Items.Count; }
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
		}

		public virtual Result Add(T item)
		{
			m_Items.Add(item);
			return Result.Success;
		}

		public Result Remove(T item)
		{
			m_Items.Remove(item);
			return Result.Success;
		}

		public override Result Clear()
		{
			if (m_Items != null)
			{
				m_Items.Clear();
			}
			IsLoaded = false;
			return Result.Success;
		}

		public override Result LoadByKey()
		{
			return Load();
		}

		public override Result LoadByID()
		{
			return Load();
		}

		/// <summary>The parent's rows (every row when the collection has no parent).</summary>
		public override Result Load()
		{
			return Load(null, null, null);
		}

		public override Result Load(IDBOperativeCollection joins, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder)
		{
			m_Items.Clear();
			foreach (Dictionary<string, object> row in MemoryDatabase.Rows(Table).ToList())
			{
				object parent;
				if (ParentField != null && !(row.TryGetValue(ParentField, out parent) && parent != null && parent.ToString() == ParentKey.ToString()))
				{
					continue;
				}
				Component item = ComponentRegistry.Create(typeof(T), User);
				item.FromRow(row);
				if (Query.Matches(item, wheres))
				{
					m_Items.Add((T)(object)item);
				}
			}
			IsLoaded = true;
			return m_Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public Result FindByKey(object key, ref T item)
		{
			item = m_Items.FirstOrDefault(i => Equals(i.PrimaryKey, key) || (i.PrimaryKey != null && key != null && i.PrimaryKey.ToString() == key.ToString()));
			return item != null ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Adds the items that have no row yet and updates the others.</summary>
		public override Result Update()
		{
			Result result = Result.Success;
			foreach (Component item in m_Items.Cast<Component>())
			{
				result += item.Key > 1 ? item.Update() : item.Add();
			}
			return result;
		}

		public override Result Add()
		{
			return Update();
		}

		public override Result Delete()
		{
			Result result = Result.Success;
			foreach (Component item in m_Items.Cast<Component>().ToList())
			{
				result += item.Delete();
			}
			return result;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

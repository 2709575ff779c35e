// Stand-in of the CDR business components' base: a component is a row of the in-memory CDR database
// (MemoryDatabase). Its scalar properties are the row's columns; a reference property (another component)
// is stored as the referenced row's key and loaded with its parent; a collection property loads the rows
// whose parent key matches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public abstract class Component : IComponent
	{
		private static readonly string[] m_IdFields = { "ApplicationNumber", "EmployeeID", "Code" };
		private Dictionary<string, object> m_Original = new Dictionary<string, object>();
		private Dictionary<string, Component> m_Children = new Dictionary<string, Component>();
		private Dictionary<string, Component> m_References = new Dictionary<string, Component>();
		private Dictionary<string, int> m_ReferenceKeys = new Dictionary<string, int>();

		protected Component()
		{
			Clear();
		}

		/// <summary>The table (entity) the component is a row of: its class name.</summary>
		public virtual string Table
		{
			get { return GetType().Name; }
		}

		/// <summary>The property holding the row's key.</summary>
		protected virtual string KeyField
		{
			get { return Table + "Key"; }
		}

		/// <summary>The property holding the natural id (ApplicationNumber, EmployeeID, Code), or null.</summary>
		protected internal virtual string IdField
		{
			get { return m_IdFields.FirstOrDefault(f => Property(f) != null); }
		}

		/// <summary>The key, in the key property or, for an entity whose interface has none, kept here.</summary>
		public virtual object PrimaryKey
		{
			get { return Property(KeyField) != null ? GetValue(KeyField) : m_Key; }
			set
			{
				if (Property(KeyField) != null)
				{
					SetValue(KeyField, value is Enum ? value.ToString() : value);
				}
				else
				{
					m_Key = System.Convert.ToInt32(value);
				}
			}
		}

		private int m_Key;

		public int Key
		{
			get { object key = PrimaryKey; return key is int ? (int)key : 0; }
		}

		public bool IsLoaded { get; protected set; }
		public DateTime LastModifiedDateTime { get; set; }
		public bool ProcessCollectionsRecursively { get; set; }
		public IAccessUser User { get; set; }

		public UserInfo UserInfo
		{
			get { return User != null ? User.UserInfo : null; }
		}

		public IDBProvider GetProvider()
		{
			return User != null ? User.GetProvider() : null;
		}

		#region Load

		public virtual Result LoadByKey()
		{
			Type keyType = Property(KeyField) != null ? Property(KeyField).PropertyType : typeof(int);
			return LoadRow(Rows().FirstOrDefault(r => Same(Read(r, KeyField, keyType), PrimaryKey)));
		}

		public virtual Result LoadByID()
		{
			string field = IdField;
			if (field == null)
			{
				return LoadByKey();
			}
			object id = GetValue(field);
			return LoadRow(Rows().FirstOrDefault(r => Query.Compare(Read(r, field, typeof(string)), ComparisonOperator.EqualsTo, id)));
		}

		/// <summary>The row matching the fields set (non-blank values, numbers other than 0).</summary>
		public virtual Result Load()
		{
			List<PropertyInfo> set = Scalars().Where(p => !Query.IsBlank(p.GetValue(this)) && !(p.GetValue(this) is bool)
				&& !(p.PropertyType.IsValueType && Equals(p.GetValue(this), Activator.CreateInstance(p.PropertyType)))).ToList();
			List<PropertyInfo> references = References().Where(p => ((Component)p.GetValue(this)).Key > 1).ToList();
			return LoadRow(Rows().FirstOrDefault(r =>
				set.All(p => Same(Read(r, p.Name, p.PropertyType), p.GetValue(this)))
				&& references.All(p => Same(Read(r, p.Name, typeof(int)), ((Component)p.GetValue(this)).Key))));
		}

		public virtual Result Load(IDBOperativeCollection wheres)
		{
			return Load(null, wheres, null);
		}

		public virtual Result Load(IDBOperativeCollection joins, IDBOperativeCollection wheres)
		{
			return Load(joins, wheres, null);
		}

		public virtual Result Load(IDBOperativeCollection joins, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder)
		{
			foreach (Dictionary<string, object> row in Rows())
			{
				Component candidate = ComponentRegistry.Create(GetType(), User);
				candidate.FromRow(row);
				if (Query.Matches(candidate, wheres))
				{
					return LoadRow(row);
				}
			}
			return Result.NoDataFound;
		}

		private Result LoadRow(Dictionary<string, object> row)
		{
			if (row == null)
			{
				return Result.NoDataFound;
			}
			FromRow(row);
			return Result.Success;
		}

		internal void FromRow(Dictionary<string, object> row)
		{
			Clear();
			m_Original = new Dictionary<string, object>(row);
			foreach (PropertyInfo property in Scalars())
			{
				object value = Read(row, property.Name, property.PropertyType);
				if (value != null)
				{
					property.SetValue(this, value);
				}
				m_Original[property.Name] = property.GetValue(this);
			}
			if (Property(KeyField) == null)
			{
				m_Key = (int)(Read(row, KeyField, typeof(int)) ?? 0);
			}
			foreach (PropertyInfo property in References())
			{
				object key = Read(row, property.Name, typeof(int));
				if (key != null)
				{
					m_ReferenceKeys[property.Name] = (int)key;
				}
			}
			IsLoaded = true;
		}

		#endregion

		#region Save

		public virtual Result Add()
		{
			Dictionary<string, object> row = ToRow();
			PrimaryKey = MemoryDatabase.Insert(Table, KeyField, row);
			m_Original = row;
			IsLoaded = true;
			LastModifiedDateTime = DateTime.Now;
			return Result.Success;
		}

		public virtual Result Update()
		{
			Dictionary<string, object> row = ToRow();
			if (!MemoryDatabase.Update(Table, KeyField, Key, row))
			{
				return new Result(0, ResultSeverity.Error, Table + " #" + Key + " does not exist.");
			}
			m_Original = row;
			LastModifiedDateTime = DateTime.Now;
			return Result.Success;
		}

		/// <summary>Deletes the row; refused with code 6012 (foreign key constraint) while another row refers to it.</summary>
		public virtual Result Delete()
		{
			if (MemoryDatabase.IsReferenced(Key, ComponentRegistry.ReferencesTo(GetType())))
			{
				return new Result(6012, ResultSeverity.Error, Table + " #" + Key + " is still referenced.");
			}
			if (!MemoryDatabase.Delete(Table, KeyField, Key))
			{
				return Result.NoDataFound;
			}
			IsLoaded = false;
			return Result.Success;
		}

		/// <summary>The row of the component: a reference given only by its natural id is looked up first.</summary>
		internal Dictionary<string, object> ToRow()
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			foreach (PropertyInfo property in Scalars())
			{
				row[property.Name] = property.GetValue(this);
			}
			foreach (PropertyInfo property in References())
			{
				int key;
				if (!m_References.ContainsKey(property.Name) && m_ReferenceKeys.TryGetValue(property.Name, out key))
				{
					row[property.Name] = key;
					continue;
				}
				Component reference = (Component)property.GetValue(this);
				if (reference == null)
				{
					row[property.Name] = 1;
					continue;
				}
				if (reference.Key <= 1 && reference.IdField != null && !Query.IsBlank(reference.GetValue(reference.IdField)))
				{
					reference.LoadByID();
				}
				row[property.Name] = reference.Key > 1 ? reference.Key : 1;
			}
			return row;
		}

		#endregion

		public virtual Result Clear()
		{
			foreach (PropertyInfo property in Scalars())
			{
				Type type = property.PropertyType;
				property.SetValue(this, type == typeof(string) ? NullDefault.StringDefault
					: type == typeof(DateTime) ? NullDefault.DateTimeDefault
					: type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null);
			}
			m_References = new Dictionary<string, Component>();
			m_ReferenceKeys = new Dictionary<string, int>();
			m_Children = new Dictionary<string, Component>();
			m_Key = 0;
			IsLoaded = false;
			return Result.Success;
		}

		public virtual Result CopyFrom(IComponent source)
		{
			Component from = source as Component;
			if (from == null)
			{
				return new Result(0, ResultSeverity.Error, "Nothing to copy from.");
			}
			foreach (PropertyInfo property in Scalars())
			{
				PropertyInfo other = from.Property(property.Name);
				if (other != null && other.PropertyType == property.PropertyType && property.Name != KeyField)
				{
					property.SetValue(this, other.GetValue(from));
				}
			}
			foreach (PropertyInfo property in References())
			{
				// the same row (by its key, else its id), as a component of its own
				PropertyInfo other = from.Property(property.Name);
				Component reference = other != null && other.PropertyType == property.PropertyType ? (Component)other.GetValue(from) : null;
				if (reference != null)
				{
					Component copy = ComponentRegistry.Create(property.PropertyType, User);
					copy.PrimaryKey = reference.PrimaryKey;
					if (reference.IdField != null)
					{
						copy.SetValue(reference.IdField, reference.GetValue(reference.IdField));
					}
					property.SetValue(this, copy);
				}
			}
			return Result.Success;
		}

		public object GetOriginalDataValue(string field)
		{
			object value;
			return m_Original.TryGetValue(field, out value) ? value : null;
		}

		/// <summary>A reference property's component: loaded by the row's key on first use, a blank one when none.</summary>
		protected T Reference<T>([System.Runtime.CompilerServices.CallerMemberName] string name = null) where T : class
		{
			Component reference;
			if (!m_References.TryGetValue(name, out reference))
			{
				reference = ComponentRegistry.Create(typeof(T), User);
				int key;
				if (m_ReferenceKeys.TryGetValue(name, out key) && key > 1)
				{
					reference.PrimaryKey = key;
					reference.LoadByKey();
				}
				m_References[name] = reference;
			}
			reference.Resolve();
			return reference as T;
		}

		/// <summary>
		/// A reference stands for the row its key names, else the row its natural id names: a key or an id set
		/// since it was loaded (a bound EmployeeID, a typed Code) loads that row; an id that names none, or is blanked, leaves it blank.
		/// </summary>
		private void Resolve()
		{
			object loadedKey = IsLoaded ? GetOriginalDataValue(KeyField) : null;
			if (Key > 1 && !Same(loadedKey, Key))
			{
				LoadByKey();
				return;
			}
			string field = IdField;
			object id = field != null ? GetValue(field) : null;
			if (field != null && Query.IsBlank(id) && IsLoaded && !Query.IsBlank(GetOriginalDataValue(field)))
			{
				Clear();
			}
			if (Query.IsBlank(id) || IsLoaded && Query.Compare(GetOriginalDataValue(field), ComparisonOperator.EqualsTo, id))
			{
				return;
			}
			if (LoadByID().IsNoDataFound && Key > 1)
			{
				Clear();
				SetValue(field, id);
			}
		}

		protected void SetReference(object value, [System.Runtime.CompilerServices.CallerMemberName] string name = null)
		{
			m_References[name] = (Component)value;
		}

		/// <summary>A collection the component owns: its rows whose parentField holds this key, loaded on first use.</summary>
		protected T Children<T>(string parentField, [System.Runtime.CompilerServices.CallerMemberName] string name = null) where T : class
		{
			Component children;
			if (!m_Children.TryGetValue(name, out children))
			{
				children = ComponentRegistry.Create(typeof(T), User);
				children.GetType().GetProperty("ParentField").SetValue(children, parentField);
				children.PrimaryKey = Key;
				if (Key > 1)
				{
					children.Load();
				}
				m_Children[name] = children;
			}
			return children as T;
		}

		#region Properties by reflection

		/// <summary>A public property, or one the class implements explicitly (IApplicationType.ApplicationType).</summary>
		internal PropertyInfo Property(string name)
		{
			return GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
				?? GetType().GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
		}

		internal object GetValue(string name)
		{
			PropertyInfo property = Property(name);
			return property != null ? property.GetValue(this) : null;
		}

		private void SetValue(string name, object value)
		{
			PropertyInfo property = Property(name);
			if (property != null && property.CanWrite)
			{
				property.SetValue(this, Convert(value, property.PropertyType));
			}
		}

		/// <summary>The column properties: the entity's own writable values, not the framework's.</summary>
		internal IEnumerable<PropertyInfo> Scalars()
		{
			return EntityProperties().Where(p => IsScalar(p.PropertyType));
		}

		internal IEnumerable<PropertyInfo> References()
		{
			return EntityProperties().Where(p => typeof(Component).IsAssignableFrom(ComponentRegistry.ClassOf(p.PropertyType) ?? typeof(object))
				&& !typeof(IEnumerable).IsAssignableFrom(p.PropertyType));
		}

		private IEnumerable<PropertyInfo> EntityProperties()
		{
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanWrite && p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component)
					&& p.DeclaringType.IsSubclassOf(typeof(Component)) && !p.DeclaringType.IsGenericType);
		}

		private static bool IsScalar(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
		}

		private static object Read(Dictionary<string, object> row, string column, Type type)
		{
			object value;
			return row.TryGetValue(column, out value) ? Convert(value, type) : null;
		}

		internal static object Convert(object value, Type type)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || target.IsInstanceOfType(value))
			{
				return value;
			}
			string text = value.ToString();
			if (target.IsEnum)
			{
				return Enum.Parse(target, text, true);
			}
			if (target == typeof(DateTime))
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture);
			}
			return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
		}

		private static bool Same(object a, object b)
		{
			return Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());
		}

		private List<Dictionary<string, object>> Rows()
		{
			return MemoryDatabase.Rows(Table);
		}

		#endregion
	}
}

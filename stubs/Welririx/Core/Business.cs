// Stand-in of the Welririx framework (Welririx.Core.Business): what every business component has, the
// applet's list of components (CompList) and the business-object pages of an applet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	// A component that is read from the database.
	public interface IReadOnlyComponent
	{
		object PrimaryKey { get; set; }
		bool IsLoaded { get; }
		UserInfo UserInfo { get; }
		IDBProvider GetProvider();

		// By PrimaryKey (the entity's key property).
		Result LoadByKey();
		// By the entity's natural id (ApplicationNumber, Code, EmployeeID).
		Result LoadByID();
		// The row (or, for a collection, the rows) matching the fields set.
		Result Load();
		Result Load(IDBOperativeCollection wheres);
		Result Load(IDBOperativeCollection joins, IDBOperativeCollection wheres);
		Result Load(IDBOperativeCollection joins, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder);
		Result Clear();
	}

	// A component identified by a code.
	public interface IComponentCode : IComponent
	{
		string Code { get; set; }
	}

	public interface IReadOnlyComponentCollection : IReadOnlyComponent, IEnumerable
	{
	}

	// The components of an applet, by CompList id ("Inspection", "ReInspection", ...), in the order added.
	public class ComponentList : IEnumerable<IComponent>
	{
		private readonly OrderedDictionary m_Components = new OrderedDictionary();

		public int Count
		{
			get { return m_Components.Count; }
		}

		public Result Add(IComponent component, string id)
		{
			m_Components[id] = component;
			return Result.Success;
		}

		// Creates the component behind the moniker for the applet's user.
		public Result Add(string moniker, string id)
		{
			IComponent component = ServerApplication.NewComponent(moniker, null, User);
			if (component == null)
			{
				return new Result(0, ResultSeverity.Error, "No component " + moniker + ".");
			}
			return Add(component, id);
		}

		/// <summary>The user the components of the list work for (the applet's).</summary>
		public IAccessUser User { get; set; }

		// Null when no component has the id.
		public IComponent GetByID(string id)
		{
			return (IComponent)m_Components[id];
		}

		public T GetById<T>(string id) where T : class
		{
			return GetByID(id) as T;
		}

		public Result Clear()
		{
			m_Components.Clear();
			return Result.Success;
		}

		// Id -> component entries.
		public IDictionaryEnumerator GetEnumerator()
		{
			return m_Components.GetEnumerator();
		}

		IEnumerator<IComponent> IEnumerable<IComponent>.GetEnumerator()
		{
			return m_Components.Values.Cast<IComponent>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// A page of an applet that shows a business object.
	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string moniker, string compListID)
		{
			Page = page;
			Moniker = moniker;
			CompListID = compListID;
		}

		public string Page { get; private set; }
		public string Moniker { get; private set; }
		public string CompListID { get; private set; }
	}

	public class BusObjPageCollection : List<BusObjPageItem>
	{
	}

	// A component that is also written to the database.
	public interface IComponent : IReadOnlyComponent
	{
		DateTime LastModifiedDateTime { get; set; }
		// Add/Update also write the component's collections (and theirs).
		bool ProcessCollectionsRecursively { get; set; }

		Result Add();
		Result Update();
		Result Delete();
		Result CopyFrom(IComponent source);
		// The value the field had when the component was loaded.
		object GetOriginalDataValue(string field);
	}
}

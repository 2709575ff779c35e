// Stand-in of the components of other Welririx products that the CDR entities reference
// (Welririx.Resources, Welririx.Property, Welririx.AssetManagement, Welririx.Core.AccessControl).
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	public interface IEmployee : IComponent
	{
		string EmployeeID { get; set; }
		bool IsInspector { get; }
	}
}

namespace Welririx.Property
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }

		// Adds the address fields under the path to the result columns of a search.
		Result GetSearchParams(string appId, string qualifiedCommonID, DBOperativeCollection resultFields, DBOperativeCollection wheres, DBOperativeCollection sortOrder, bool includeParcel, bool includeUnit);
		// Adds the address tables under the path to the schema.
		Result AddTablesToSchema(SchemaLoader loader, string appId, string qualifiedCommonID, ref CDBSchema schema);
	}

	public interface IProperty : IComponent
	{
		int PropertyKey { get; set; }
	}
}

namespace Welririx.Property.Parcel
{
	public interface IParcel : IComponent
	{
		int ParcelKey { get; set; }
	}
}

namespace Welririx.AssetManagement
{
	public interface IAsset : IComponent
	{
		int AssetKey { get; set; }
	}
}

namespace Welririx.Core.AccessControl
{
	// The access item that guards a detail type
	public interface IAccessItem : IComponent
	{
		int AccessId { get; set; }
	}
}

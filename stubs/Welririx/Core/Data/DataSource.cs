// Stand-in of the Welririx framework's data access (Welririx.Core.Data, Welririx.Core.Data.Paging): the
// database provider, schemas and their loader, the data source and SQL builder that select into pagers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	// The database a user's components read and write.
	public interface IDBProvider
	{
		// The int a database value stands for.
		int GetInt(object value);
	}

	// The stand-in CDR database's provider.
	internal class MemoryProvider : IDBProvider
	{
		public static readonly MemoryProvider Instance = new MemoryProvider();

		public int GetInt(object value)
		{
			return value == null || value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}

	// The tables a DataSource selects from: the entity at the root of the common ids given; the tables
	// joined below it are reached through the entity's references.
	public class CDBSchema
	{
		internal string Root { get; set; }
	}

	// Builds a CDBSchema from common ids (entity paths); given by ServerApplication.GetSchemaLoader.
	public class SchemaLoader
	{
		public Result GenerateSchemaByCommonID(string appId, string qualifiedCommonID, ref CDBSchema schema)
		{
			schema = new CDBSchema { Root = qualifiedCommonID.Split('.')[0] };
			return Result.Success;
		}

		public Result AddToSchemaByCommonID(string appId, string qualifiedCommonID, ref CDBSchema schema)
		{
			if (schema == null)
			{
				return GenerateSchemaByCommonID(appId, qualifiedCommonID, ref schema);
			}
			return Result.Success;
		}
	}

	public class DataSource
	{
		// The database column names the module reads result rows by.
		private static readonly Dictionary<string, string> m_ColumnNames = new Dictionary<string, string>
		{
			{ "InspectionDetailType.InspectionDetailTypeKey", "APPLANINSPDTLTYPEKEY" },
			{ "InspectionDetailType.AccessItem", "ACCESSID" }
		};

		private CDBSchema m_Schema;

		public Result Init(CDBSchema schema, IDBProvider provider)
		{
			m_Schema = schema;
			return schema != null ? Result.Success : new Result(0, ResultSeverity.Error, "No schema.");
		}

		// One table with a column per column operative, the rows matching the where operatives (NoDataFound: none).
		public Result Select_AsSingleTable(IDBOperativeCollection columns, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder, ref DataSetPager pager)
		{
			pager = new DataSetPager();
			pager.Tables.Add(Select(m_Schema.Root, columns, wheres, sortOrder));
			return pager.Tables[0].Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		internal static DataTablePager Select(string root, IDBOperativeCollection columns, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder)
		{
			List<string> paths = columns.OfType<IDOperativeByCommonID>().Select(c => c.QualifiedCommonID).ToList();
			DataTablePager table = new DataTablePager();
			foreach (string path in paths)
			{
				string name;
				table.Columns.Add(m_ColumnNames.TryGetValue(path, out name) ? name : path, typeof(object));
			}
			IEnumerable<Component> rows = MemoryDatabase.Rows(root).ToList().Select(row =>
			{
				Component component = ComponentRegistry.CreateForTable(root, null);
				component.FromRow(row);
				return component;
			}).Where(c => Query.Matches(c, wheres));
			foreach (IDOperativeByCommonID sort in (sortOrder ?? new DBOperativeCollection()).OfType<IDOperativeByCommonID>().Reverse())
			{
				rows = rows.OrderBy(c => Query.Evaluate(c, sort.QualifiedCommonID) as IComparable);
			}
			foreach (Component component in rows)
			{
				table.Rows.Add(paths.Select(path => Value(Query.Evaluate(component, path))).ToArray());
			}
			return table;
		}

		private static object Value(object value)
		{
			Component component = value as Component;
			return component != null ? component.PrimaryKey : value ?? DBNull.Value;
		}
	}

	public class SqlBuilder
	{
		private readonly IDBProvider m_Provider;
		private string m_Root;
		private DBOperativeCollection m_Columns = new DBOperativeCollection();
		private DBOperativeCollection m_Order = new DBOperativeCollection();
		private IDBOperativeCollection m_Wheres;

		public SqlBuilder(IDBProvider provider)
		{
			m_Provider = provider;
		}

		public Result InitializeQuery()
		{
			m_Root = null;
			m_Columns = new DBOperativeCollection();
			m_Order = new DBOperativeCollection();
			m_Wheres = null;
			return Result.Success;
		}

		public Result AddTableToQuery(string appId, string qualifiedCommonID)
		{
			m_Root = m_Root ?? qualifiedCommonID.Split('.')[0];
			return Result.Success;
		}

		public Result AddSelectColumn(string appId, string qualifiedCommonID)
		{
			m_Columns.Add(new IDOperativeByCommonID(appId, qualifiedCommonID));
			return Result.Success;
		}

		public Result AddOrderBy(string appId, string qualifiedCommonID)
		{
			m_Order.Add(new IDOperativeByCommonID(appId, qualifiedCommonID));
			return Result.Success;
		}

		public Result SetAllWhereOperatives(IDBOperativeCollection wheres)
		{
			m_Wheres = wheres;
			return Result.Success;
		}

		public Result ExecuteSql(out DataSetPager pager)
		{
			pager = new DataSetPager();
			pager.Tables.Add(DataSource.Select(m_Root, m_Columns, m_Wheres, m_Order));
			return Result.Success;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	// A result table.
	public class DataTablePager : DataTable
	{
	}

	// The result tables of a query.
	public class DataSetPager
	{
		public DataSetPager()
		{
			Tables = new List<DataTablePager>();
		}

		public List<DataTablePager> Tables { get; private set; }
	}
}

// Stand-in of the Welririx framework's data access (Welririx.Core.Data, Welririx.Core.Data.Paging): the
// database provider, schemas and their loader, the data source and SQL builder that select into pagers.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	// The database a user's components read and write.
	public interface IDBProvider
	{
		// The int a database value stands for.
		int GetInt(object value);
	}

	// The tables and joins a DataSource selects from.
	public class CDBSchema
	{
	}

	// Builds a CDBSchema from common ids (entity paths); given by ServerApplication.GetSchemaLoader.
	public class SchemaLoader
	{
		public Result GenerateSchemaByCommonID(string appId, string qualifiedCommonID, ref CDBSchema schema)
		{
			throw new NotImplementedException();
		}

		public Result AddToSchemaByCommonID(string appId, string qualifiedCommonID, ref CDBSchema schema)
		{
			throw new NotImplementedException();
		}
	}

	public class DataSource
	{
		public Result Init(CDBSchema schema, IDBProvider provider)
		{
			throw new NotImplementedException();
		}

		// One table with a column per column operative, the rows matching the where operatives.
		public Result Select_AsSingleTable(IDBOperativeCollection columns, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder, ref DataSetPager pager)
		{
			throw new NotImplementedException();
		}
	}

	public class SqlBuilder
	{
		private readonly IDBProvider m_Provider;

		public SqlBuilder(IDBProvider provider)
		{
			m_Provider = provider;
		}

		public Result InitializeQuery()
		{
			throw new NotImplementedException();
		}

		public Result AddTableToQuery(string appId, string qualifiedCommonID)
		{
			throw new NotImplementedException();
		}

		public Result AddSelectColumn(string appId, string qualifiedCommonID)
		{
			throw new NotImplementedException();
		}

		public Result AddOrderBy(string appId, string qualifiedCommonID)
		{
			throw new NotImplementedException();
		}

		public Result SetAllWhereOperatives(IDBOperativeCollection wheres)
		{
			throw new NotImplementedException();
		}

		public Result ExecuteSql(out DataSetPager pager)
		{
			throw new NotImplementedException();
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

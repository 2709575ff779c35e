// Stand-in of the Welririx framework's query objects (Welririx.Core.Data).
using System;

namespace Welririx.Core.Data
{
	public class DBOperativeCollection
	{
	}
}

namespace Welririx.Core.Data.Paging
{
	public class DataTablePager
	{
	}
}

// Stand-in of the Welririx framework (Welririx.Core.Business): business component lists and pages.
using System;

namespace Welririx.Core.Business
{
	public class ComponentList
	{
	}

	public class BusObjPageCollection
	{
	}
}

namespace Welririx.Core.Business
{
	public interface IComponent
	{
	}
}

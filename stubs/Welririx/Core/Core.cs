// Stand-in of the Welririx framework (Welririx.Core): conversions, null defaults, the server application.
using System;

namespace Welririx.Core
{
	public static class Converter
	{
	}
}

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
	}
}

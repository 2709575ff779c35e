// Stand-in of the Welririx framework's view context (Welririx.Core.Context): what the applet runtime
// sets for each request to a view.
using System;

namespace Welririx.Core
{
	public class Context
	{
	}
}

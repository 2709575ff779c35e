// Stand-in of the Welririx framework's view context (Welririx.Core.Context): what the applet runtime
// sets for each request to a view.
using System;
using System.Collections;
using System.Web.SessionState;
using Welririx.Core.AccessControl;

namespace Welririx.Core
{
	public class Context
	{
		public int InstanceId { get; set; }
		public Welririx.UI.Web.Controls.Page Page { get; set; }
		// Id of the control that raised the event.
		public string SourceID { get; set; }
		// Control id -> posted value (a grid's id -> its GridState).
		public Hashtable ControlValues { get; set; }
		public HttpSessionState Session { get; set; }
		public IAccessUser CurrentUser { get; set; }
	}
}

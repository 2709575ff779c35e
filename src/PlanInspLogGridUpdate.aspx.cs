/*
 * Code-behind for a page that shows a log entry's type, from and to dates, total time, and who
 * started and stopped it, with a comments box and a navigation bar. ASP.NET binds each protected
 * field to the markup control that has the same ID. Any behaviour comes from the base Page class.
 */
#region Using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;


using Welririx.CDR;

#endregion

namespace Welririx.CDR.Planning
{
	public class PlanInspLogGridUpdate : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.EditBox ebLogType;
		protected Welririx.UI.Web.Controls.EditBox ebLogFromDate;
		protected Welririx.UI.Web.Controls.EditBox ebLogToDate;
		protected Welririx.UI.Web.Controls.EditBox ebTotalTime;
		protected Welririx.UI.Web.Controls.EditBox ebStartedBy;
		protected Welririx.UI.Web.Controls.EditBox ebStoppedBy;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// The load handler is empty, so nothing here fills or reads the log fields.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//Put user code to initialize the page here
		}

	}
}

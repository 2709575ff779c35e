using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Core;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
	{
	/// <summary>
	/// Summary description for PlanInspectionViewerDetailsTab.
	/// </summary>
	public class PlanInspectionViewerDetailsTab : System.Web.UI.UserControl
		{
		/// <summary>
		/// Nothing is set up here; the applet fills this tab by loading this control into tbDetail.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
			{
			// Put user code to initialize the page here
			}
		}
	}

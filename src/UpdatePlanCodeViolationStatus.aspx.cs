/*
 * Code-behind for the page that the code-violation status applet opens. It declares a status box,
 * a status date and time box, and a comments editor inside group controls. The controls are bound
 * from matching markup IDs, and saving goes through the applet's OnClickSaveUpdateStatus.
 */
#region Using directives

using System;
using System.Xml.XPath;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;

#endregion

namespace Welririx.CDR.Planning
{
	public class UpdatePlanCodeViolationStatus : Welririx.UI.Web.Controls.Page 
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupArea gbViolatedCode;
		protected Welririx.UI.Web.Controls.EditBox ebStatus;
		protected Welririx.UI.Web.Controls.EditBox ebViolatedStatusDateTime;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments ebCVComments;

		/// <summary>
		/// The load handler is empty, so the controls start as the markup defines them.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

	}
}

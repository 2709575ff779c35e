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
	/// <summary>
	/// Page for rescheduling an inspection. The header title is set twice, in InitializeComponent
	/// and again in Page_Load, with the same text; changing only one copy leaves the other in
	/// effect at its stage of the page life cycle.
	/// </summary>
	public class PlanReInspection : Welririx.UI.Web.Controls.Page 
	{
		protected Welririx.UI.Web.Controls.NavigationBar NBBldgReInspection;
		protected Welririx.UI.Web.Controls.TextTemplate ttNextSchedInfo;
		protected Welririx.UI.Web.Controls.EditBox EBScheduledDateTime;
		protected Welririx.UI.Web.Controls.EditBox EBTimePreference;
		protected Welririx.UI.Web.Controls.EditBox EBAssignedTo;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox5;
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler and header title are in place
			// before the base page raises Init.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			this.HeaderTitle = "Reschedule Inspection";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// This repeats the title given in InitializeComponent, so both assignments must be edited
		/// together.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			// Set the title
			this.HeaderTitle = "Reschedule Inspection";
		}
	}
}

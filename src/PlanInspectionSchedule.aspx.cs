/*
 * Code-behind for the planning inspection schedule page that PlanInspectionScheduleApplet opens.
 * ASP.NET binds its protected fields to the markup's server controls: edit boxes for call and
 * scheduled date-time, time preference and assignee, a comments editor, checkboxes, group boxes
 * and a navigation bar. Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.CDR.Planning
{
	// Inherit from Page class 
	public class PlanInspectionSchedule : Welririx.UI.Web.Controls.Page
	{
		#region Visual Objects

		#region EditBox

		protected Welririx.UI.Web.Controls.EditBox ebCallDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebScheduledDateTime;
		protected Welririx.UI.Web.Controls.EditBox ebTimePreference;
		protected Welririx.UI.Web.Controls.EditBox ebAssignedTo;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;

		#endregion EditBox


		#region GroupBox

		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox5;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox1;

		#endregion GroupBox


		#region Checkbox

		/// <summary>
		/// Each checkbox name matches one of the editable fields above.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbComments;
		protected Welririx.UI.Web.Controls.CheckBox cbAssignedTo;
		protected Welririx.UI.Web.Controls.CheckBox cbTimePref;
		protected Welririx.UI.Web.Controls.CheckBox cbScheduleDate;
		protected Welririx.UI.Web.Controls.CheckBox cbCallDate;

		#endregion Checkbox

		
		#region NavigationBar

		protected Welririx.UI.Web.Controls.NavigationBar nbPlanInspSchedule;

		#endregion NavigationBar


		#endregion Visual Objects


		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs, so the handler is in
		/// place for the page's Load event.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new EventHandler(Page_Load);
		}
		
		#endregion


	}
}

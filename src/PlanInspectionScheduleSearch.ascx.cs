namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Code-behind for the standard search control, which the search applet loads when the planning
	/// template's PropertyOption is not PARCEL.
	/// </summary>
	public abstract class PlanInspectionScheduleSearch : System.Web.UI.UserControl
	{
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent precedes base.OnInit so the Load handler is attached first.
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

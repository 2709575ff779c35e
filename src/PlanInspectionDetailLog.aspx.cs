using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.CDR.Planning
{

	/// <summary>
	/// This page is dummy, since Details Log is a 'Non Persistent' component the Applet
	/// will take the responsibility of loading life cycle of this component
	/// </summary>
	public class PlanInspectionDetailLog : Welririx.UI.Web.Controls.Page
	{

		#region web page controls
		#region GUI Controls
		/// <summary>
		/// ASP.NET binds these fields to the markup controls with matching IDs. Renaming one
		/// without changing the markup leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		#endregion

		#region Navigation Bars
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		#endregion

		#region GroupBoxes
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        #endregion

		#region Grids
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Grid gDetailsLog;
		#endregion

		#endregion

		#region Webcontrol_Events

		/// <summary>
		/// Empty; PlanInspectionDetailLogApplet loads the detail and its log before opening this
		/// page.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
    }

}

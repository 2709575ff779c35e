using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.Property;
namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Confirmation page with no code of its own. ASP.NET binds the fields below to the markup
	/// controls with the same IDs, so renaming a field breaks that binding.
	/// </summary>
	public class PlanInspectionDeleteConfirm : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.TextButton tbPlanDeleteConfirm;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}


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
		/// 		Required method for Designer support - do not modify
		/// 		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.ID = "PlanInspectionDeleteConfirm";

			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}

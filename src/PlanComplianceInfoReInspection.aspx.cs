using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Page whose only shown behaviour is setting the header title to "Reschedule Inspection".
	/// </summary>
	public class PlanComplianceInfoReInspection : Welririx.UI.Web.Controls.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			base.HeaderTitle = "Reschedule Inspection";
		}

		#region Web Form Designer generated code
		
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so Page_Load is attached before base initialization
			// and before Load fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{     
			base.HeaderTitle = "Reschedule Inspection";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}

using System;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	///		Summary description for PlanInspectionDetailBlankPage.
	/// </summary>
	public class PlanInspectionDetailBlankPage : System.Web.UI.UserControl
	{

		#region Webcontrol_Events
		/// <summary>
		/// Empty handler; the control has no server-side behaviour beyond the Load wiring of the
		/// designer pattern.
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

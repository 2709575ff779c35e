using System;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
	{
	/// <summary>
	/// Summary description for PlanInspLogGrid.
	/// </summary>
	public abstract class PlanInspLogGrid : System.Web.UI.UserControl
		{
		#region Web Controls
		/// <summary>
		/// The field names must match the control IDs in the markup for ASP.NET to bind them. The
		/// applet looks up this grid by the ID "gEventLog".
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gdTotalTime;
		protected Welririx.UI.Web.Controls.Grid gEventLog;
		#endregion
	  
		#region ASP.NET generated code
		
		private void Page_Load(object sender, System.EventArgs e)
			{
			// Put user code to initialize the page here
			}
	#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before base
		/// initialisation runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
			{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
			}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
			{
			this.Load += new System.EventHandler(this.Page_Load);
			}
	#endregion

		#endregion
		}
	}

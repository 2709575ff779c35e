using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
	{
	/// <summary>
	/// Summary description for InspectionViewerDetail.
	/// </summary>
	public class PlanInspectionViewerDetail : Welririx.UI.Web.Controls.InfoViewerPage
		{
		///////////////////////////////////////////////////////////
		#region Web Control Declarations
		///////////////////////////////////////////////////////////
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		/// <summary>
		/// Field names must match the control IDs in the page markup; ASP.NET assigns these fields
		/// by ID, so renaming one leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.TabPane tpApplicationDetail;
		#endregion
		///////////////////////////////////////////////////////////
		#region ASP.NET generated code
		private void Page_Load(object sender, System.EventArgs e)
			{
			// Put user code to initialize the page here
			}
		#region Web Form Designer generated code
		/// <summary>
		/// Page_Load is wired here, before base.OnInit raises Init, so the handler is attached
		/// before the Load event fires.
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
		///////////////////////////////////////////////////////////
		}
	}

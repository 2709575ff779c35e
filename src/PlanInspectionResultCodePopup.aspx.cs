/*
 * Code-behind for a popup page that searches inspection result codes, using edit boxes for the
 * code and description, an effective-only check box and a result grid. It sets the page's header
 * title first during initialization and again on load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Search;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary><b>Class PlanInspectionResultCodePopup</b></summary>
	public class PlanInspectionResultCodePopup : UI.Web.Controls.Page {
		/// <summary>EditBox ebResultCode definition</summary>
		protected Welririx.UI.Web.Controls.EditBox ebResultCode;

		/// <summary>EditBox ebCodeDesc definition</summary>
		protected Welririx.UI.Web.Controls.EditBox ebCodeDesc;

		/// <summary>CheckBox ckEffectiveOnly definition</summary>
		protected Welririx.UI.Web.Controls.CheckBox ckEffectiveOnly;

		/// <summary>Grid gInspResult definition</summary>
		protected Welririx.UI.Web.Controls.Grid gInspResult;

		/// <summary>NavigationBar NBPlanInspectionResultCodePopup definition</summary>
		protected Welririx.UI.Web.Controls.NavigationBar NBPlanInspectionResultCodePopup;



        /// <summary>
        /// Handler for the page's Load event, attached in InitializeComponent.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
            // Sets the same title again at load time, after it was already set during
            // initialization.
            HeaderTitle = "PlanningApplicationInspectionApplet";
        }

		/// <summary>See ASP.NET 2.0 documentation for details</summary>
		protected override void OnInit(EventArgs e) {
			// Attaches the Load handler and sets the title before the base initialization runs.
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>See ASP.NET 2.0 documentation for details</summary>
		private void InitializeComponent() {							
			HeaderTitle = "PlanningApplicationInspectionApplet";
			this.Load += new System.EventHandler(Page_Load);
		}
	}
}

using System;
using Welririx.Core.Data;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Search;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Code-behind for the search control. The protected fields are filled by ASP.NET from controls
    /// with matching IDs in the .ascx markup, so renaming one here or there alone leaves the field
    /// null.
    /// </summary>
    public abstract class PlanInspectionRecordResultSearch : System.Web.UI.UserControl {
        /// <summary>Button button2 definition</summary>
        protected Welririx.UI.Web.Controls.Button button2;

        /// <summary>Button button3 definition</summary>
        protected Welririx.UI.Web.Controls.Button button3;

        /// <summary>Button button4 definition</summary>
        protected Welririx.UI.Web.Controls.Button button4;

        /// <summary>Button button5 definition</summary>
        protected Welririx.UI.Web.Controls.Button button5;

        /// <summary>GroupBox gbSearchCriteria definition</summary>
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;

        /// <summary>NavigationBar NavigationBar1 definition</summary>
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        /// <summary>GridColumn gcReviewDueDate definition</summary>
        protected Welririx.UI.Web.Controls.GridColumn gcReviewDueDate;

        /// <summary>EditBox ebInspector definition</summary>
        protected Welririx.UI.Web.Controls.EditBox ebInspector;

        /// <summary>Grid gPlanInspections definition</summary>
        protected Welririx.UI.Web.Controls.Grid gPlanInspections;

        /// <summary>GridColumn gcInspTypeNo definition</summary>
        protected Welririx.UI.Web.Controls.GridColumn gcInspTypeNo;

        /// <summary>SearchGridLayout RG definition</summary>
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;

        /// <summary>EditBox ebGroupName definition</summary>
        protected Welririx.UI.Web.Controls.EditBox ebGroupName;

        /// <summary>Button button1 definition</summary>
        protected Welririx.UI.Web.Controls.Button button1;



        /// <summary>
        /// Empty on purpose of this class; it only exists because InitializeComponent subscribes it
        /// to Load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
        }

        /// <summary>See ASP.NET 2.0 documentation for details</summary>
        protected override void OnInit(EventArgs e) {
            // Wiring Load before base.OnInit puts the handler in place well before the Load phase
            // is raised.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>See ASP.NET 2.0 documentation for details</summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(Page_Load);
        }
    }
}

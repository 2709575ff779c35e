/*
 * Code-behind for a popup page that declares a navigation bar, buttons and an inspection detail
 * type grid with its columns, and does no work of its own beyond wiring an empty Page_Load.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Planning
{
    public class PlanInspectionDetailsPopup : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.GridColumn intName;
        protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.Grid InspectionDetailTypeGrid;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        private void Page_Load(object sender, EventArgs e)
        {
        }
        protected override void OnInit(EventArgs e)
        {
            // Attaches the Load handler before base.OnInit raises the Init event, so it is in
            // place before the page reaches its Load stage.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}

/*
 * Code-behind for an abstract user control that lays out a search popup. It has a search criteria
 * group box with an inspection number range and an address container, a search grid layout, and a
 * result grid that includes an application key column. Its only behavior is wiring an empty
 * Page_Load.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Planning
{

    public abstract class PlanInspectionPopup : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gcApplKey;
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        protected Welririx.UI.Web.Controls.UserControlContainer uccAddress;
        protected Welririx.UI.Web.Controls.GroupBox gbSearchCriteria;
        protected Welririx.UI.Web.Controls.SearchRange srInspNo;
        protected Welririx.UI.Web.Controls.SearchGridLayout RG;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // The Load handler is attached before base.OnInit raises Init, which keeps the same
            // order as the other pages here.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}

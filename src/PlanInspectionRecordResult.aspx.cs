/*
 * Code-behind for an InfoViewer page that records an inspection result. It declares edit boxes for
 * review, application, inspection type, inspection number and location, and a tab pane with
 * problems, attachments and inspection details tabs. It also declares a navigation bar and
 * buttons. Its only behavior is setting the header title and wiring an empty Page_Load.
 */
using System;


namespace Welririx.CDR.Planning
{

    public class PlanInspectionRecordResult : Welririx.UI.Web.Controls.InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.EditBox ebReviewNo;
        protected Welririx.UI.Web.Controls.EditBox ebApplicationNumber;
        protected Welririx.UI.Web.Controls.EditBox ebInspectionType;
        protected Welririx.UI.Web.Controls.TabPane tpResultInfo;
        protected Welririx.UI.Web.Controls.TabPage tpgProblems;
        protected Welririx.UI.Web.Controls.EditBox ebInspectionNo;
        protected Welririx.UI.Web.Controls.TabPage tpgAttachments;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.TabPage tpgInspectionDetailsPage;
        protected Welririx.UI.Web.Controls.NavigationBar nbPlanInspectionRecordResult;

        private void Page_Load(object sender, EventArgs e)
        {
        }
        protected override void OnInit(EventArgs e)
        {

            // HeaderTitle is set inside InitializeComponent, so it is already assigned when
            // base.OnInit runs.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.HeaderTitle = "Planning Inspection - Record Result InfoViewer";

            this.Load += new System.EventHandler(this.Page_Load);
        }



    }
}

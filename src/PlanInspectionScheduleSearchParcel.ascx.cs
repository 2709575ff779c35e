using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
    /// <summary>
    ///		Summary description for PlanInspectionScheduleSearchParcel.
    /// </summary>
    public abstract class PlanInspectionScheduleSearchParcel : System.Web.UI.UserControl
    {

        /// <summary>
        /// Code-behind for the parcel search control, loaded when the planning template's
        /// PropertyOption is PARCEL. The fields bind to the markup by ID. The search applet finds
        /// cbUnscheduledOnly, cbUnassignedOnly, gPlanInspections and ebInspType by ID suffix or
        /// substring, so renaming them silently disables those filters and the grid selection.
        /// </summary>
        protected UI.Web.Controls.NavigationBar nbSearchPlanAppl;
        protected UI.Web.Controls.EditBox ebApNumber;
        protected UI.Web.Controls.EditBox ebApplType;
        protected UI.Web.Controls.EditBox ebPriority;
        protected UI.Web.Controls.EditBox ebParcel;
        protected UI.Web.Controls.EditBox ebParcelArea;
        protected UI.Web.Controls.GroupBox gbAPSearchCriteria;
        protected UI.Web.Controls.EditBox ebInspType;
        protected UI.Web.Controls.EditBox ebAssignedTo;
        protected UI.Web.Controls.EditBox ebSupervisor;
        protected UI.Web.Controls.SearchRange srScheduleDate;
        protected UI.Web.Controls.EditBox ebInspResult;
        protected UI.Web.Controls.CheckBox cbUnscheduledOnly;
        protected UI.Web.Controls.CheckBox cbUnassignedOnly;
        protected UI.Web.Controls.GroupBox gbInspSearchCriteria;
        protected UI.Web.Controls.Button button1;
        protected UI.Web.Controls.SearchGridLayout RG;
        protected UI.Web.Controls.Grid gPlanInspections;

        #region Web Form Designer generated code
        /// Raises OnInit event.
        /// An EventArgs that contains the event data.
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs first so Page_Load is attached before Load fires.
            base.OnInit(e);
        }
        
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}

/*
 * Code-behind for a user control that declares an inspection history grid and a label for
 * recording results. The grid has columns for type, result, scheduling, call, assignment,
 * inspection times, location and comments. The class has no logic of its own, since its Page_Load
 * is empty.
 */
using Welririx.UI.Web.Controls;
using System;

namespace PlanningApplicationInspectionApplet
{

    public class PlanInspectionHistory : System.Web.UI.UserControl
    {
        /// <summary>
        /// Nothing in this class sets or reads the label; its content comes from markup or the code
        /// that hosts the control.
        /// </summary>
        protected Welririx.UI.Web.Controls.Label recordResultsLink;
        protected Welririx.UI.Web.Controls.Grid historyGrid;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gcType;
        protected Welririx.UI.Web.Controls.GridColumn gcTypeNo;
        protected Welririx.UI.Web.Controls.GridColumn gcPartial;
        protected Welririx.UI.Web.Controls.GridColumn gcResult;
        protected Welririx.UI.Web.Controls.GridColumn gcResultDate;
        protected Welririx.UI.Web.Controls.GridColumn gcResultBy;
        protected Welririx.UI.Web.Controls.GridColumn gdAssignedTo;
        protected Welririx.UI.Web.Controls.GridColumn gcCallDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcCallBy;
        protected Welririx.UI.Web.Controls.GridColumn gcScheduleDate;
        protected Welririx.UI.Web.Controls.GridColumn gcScheduledBy;
        protected Welririx.UI.Web.Controls.GridColumn gcTimePreference;
        protected Welririx.UI.Web.Controls.GridColumn gcInspectedBy;
        protected Welririx.UI.Web.Controls.GridColumn gcStartDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcCompletedDateTime;
        protected Welririx.UI.Web.Controls.GridColumn gcLocation;
        protected Welririx.UI.Web.Controls.GridColumn gcComments;

        /// <summary>
        /// Empty, so loading adds nothing to what the base UserControl already does.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

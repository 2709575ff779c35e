/*
 * Supplies a calendar with planning inspections for a set of employees. The summary view gets one
 * item per day with that day's count, and the detail view gets one item per inspection. Both
 * builders load inspections with the same filter: the assignee is in the given list, plus a
 * single-space employee id when unassigned work is wanted. The scheduled time must fall between
 * midnight of the first range day and 23:59:59 of the last, and unless completed work is wanted
 * the result code must be a single space. Zooming opens a viewer applet, and rescheduling checks
 * the inspection type's schedule condition before saving and adding a fresh calendar item.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Data;
using Welririx.Core.Calendar;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	public class PlanInspectionCalendarApplet : Welririx.UI.Web.ContainedVisualApplet, Welririx.Core.Calendar.ICalendarPopulator
	{

        #region IContainedApplet Members

        /// <summary>
        /// No view setup is done here, so the applet always reports success.
        /// </summary>
        public override Result InitView()
        {
            return Result.Success;
        }

        #endregion

        #region ICalendarPopulator Members

        /// <summary>
        /// Loads the matching inspections once, then walks the range a day at a time and counts the
        /// inspections on each date. With an empty employee array it returns the new Result without
        /// querying or adding items.
        /// </summary>
        public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result oResult = new Result();

            if (oEmployeeIds.Length > 0)
            {
                string sCountLabel = "InspectionMonthAssignedDisplay";

                // The array is copied into an ArrayList so the single-space id can be appended for
                // unassigned inspections.
                ArrayList oEmployeeIdList = new ArrayList();
                foreach (string employeeId in oEmployeeIds)
                {
                    oEmployeeIdList.Add(employeeId);
                }
                if (showUnassigned)
                {
                    // blank employeid for anything unassigned
                    oEmployeeIdList.Add(" ");
                }

                IInspectionCollection oInspections = (IInspectionCollection)this.NewComponent("Welririx.CDR.Planning.InspectionCollection");
                oInspections.Clear();

                DBOperativeCollection oOperative = new DBOperativeCollection();
                oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.EqualToArray, oEmployeeIdList));
                // Both range ends are widened to whole days, so a BeginRange of 3 March 14:30
                // becomes 3 March 00:00 and an EndRange of 5 March 09:00 becomes 5 March 23:59:59.
                oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.ScheduledDateTime", ComparisonOperator.GreaterThanOrEqualTo, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.ScheduledDateTime", ComparisonOperator.LessThanOrEqualTo, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                if (!showCompleted)
                {
                    // Without completed work, only inspections whose result code is a single space
                    // are loaded.
                    oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equals, " "));
                }

                // Results are combined with += so a load failure carries into the returned Result
                // and stops the counting below.
                oResult += oInspections.Load(oOperative);

                if (oResult.IsSuccess && oInspections.Count > 0)
                {
                    // calDate keeps the time of day of BeginRange and stops once it passes
                    // EndRange. Matching uses only the date parts, so two inspections on 5 March
                    // at 09:00 and 15:00 give count 2 for that day.
                    for (DateTime calDate = oItems.BeginRange; calDate <= oItems.EndRange; calDate = calDate.AddDays(1))
                    {
                        int count = 0;
                        foreach (IInspection oInspection in oInspections)
                        {
                            if (oInspection.ScheduledDateTime.Date == calDate.Date)
                            {
                                count++;
                            }
                        }
                        if (count > 0)
                        {
                            // The key is restored each day because LoadLocalString overwrites the
                            // ref argument with the formatted text, here filled in with the count.
                            sCountLabel = "InspectionMonthAssignedDisplay";
                            oResult += this.LoadLocalString(ref sCountLabel, sCountLabel, count.ToString());
                            oItems.Add(new SummaryCalendarItem(calDate, sCountLabel));
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Adds one detail item per loaded inspection, using the same filter as the summary. Adds
        /// nothing when no employee ids are given or the component cannot be created.
        /// </summary>
        public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result oResult = new Result();

            if (oEmployeeIds.Length > 0)
            {
                string sTitle = "InspectionAssignedDailyType";
                string sDescription = "InspectionAssignedDailyDesc";

                ArrayList oEmployeeIdList = new ArrayList();
                foreach (string employeeId in oEmployeeIds)
                {
                    oEmployeeIdList.Add(employeeId);
                }
                if (showUnassigned)
                {
                    // blank employeid for anything unassigned
                    oEmployeeIdList.Add(" ");
                }

                IInspectionCollection oInspections = (IInspectionCollection)this.NewComponent("Welririx.CDR.Planning.InspectionCollection");
                if (oInspections != null)
                {
                    oInspections.Clear();

                    DBOperativeCollection oOperative = new DBOperativeCollection();
                    oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.ScheduledDateTime", ComparisonOperator.GreaterThanOrEqualTo, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                    oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.ScheduledDateTime", ComparisonOperator.LessThanOrEqualTo, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                    oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.EqualToArray, oEmployeeIdList));
                    if (!showCompleted)
                    {
                        oOperative.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equals, " "));
                    }

                    oResult += oInspections.Load(oOperative);

                    if (oResult.IsSuccess && oInspections.Count > 0)
                    {
                        // The title and description keys are reset for each inspection because the
                        // previous pass replaced them with localized text. The description is
                        // formatted with the inspection type code.
                        foreach (IInspection oInspection in oInspections)
                        {
                            sTitle = "InspectionAssignedDailyType";
                            sDescription = "InspectionAssignedDailyDesc";
                            this.LoadLocalString(ref sTitle, sTitle);
                            this.LoadLocalString(ref sDescription, sDescription, oInspection.InspectionType.Code);
                            // The item key is the inspection key as text, start and end are both
                            // the scheduled time, and the owner is the assignee's employee id. The
                            // inspection itself is attached as the item's data.
                            DetailCalendarItem oItem = new DetailCalendarItem(oInspection.InspectionKey.ToString(), oInspection.ScheduledDateTime, oInspection.ScheduledDateTime, sTitle, oInspection.AssignedTo.EmployeeID, sDescription, oInspection);
                            oItems.Add(oItem);
                        }
                        // This runs only when at least one inspection was loaded, and it passes
                        // the title of the last item built.
                        oItems.SetCanReschedule(true, sTitle);
                    }
                }
            }

            return oResult;
        }

        public Result OnZoom(string sKey)
        {
            Result oResult = new Result();

            // The key comes back as text and is converted to an int for the viewer. ViewerClosed
            // is registered to run when the child applet closes.
            oResult += this.CallChildApplet("Welririx.CDR.Planning.PlanInspectionViewerApplet", new EventDelegate(ViewerClosed), Converter.CastToInt(sKey), true);

            return oResult;
        }

        public Result ViewerClosed(params object[] returnValues)
        {
            // Asks the parent applet to refresh so changes made in the viewer show on the
            // calendar.
            return CallParentDelegate("RefreshForChild", new object[] { });
        }

        /// <summary>
        /// Reloads the inspection by key, checks the proposed slot against its type's schedule
        /// condition, then saves the new assignee, time and scheduler. On success the updated item
        /// is added to items; on failure the failing Result is returned and items is left
        /// unchanged.
        /// </summary>
        public Result OnRescheduleItem(string key, string empid, System.DateTime startDate, IDetailCalendarItemCollection items)
        {
            Result oResult = new Result();
            object oResultValue;

            IInspection oInspection = (IInspection)this.NewComponent("Welririx.CDR.Planning.Inspection");
            // int.Parse throws if the key is not numeric.
            oInspection.InspectionKey = int.Parse(key);
            oResult = oInspection.LoadByKey();

            if (oResult.IsSuccess)
            {
                // Evaluate the schedule condition of the inspection type
                oInspection.ScheduledDateTime = startDate;
                // The proposed date is set before this call so the condition formula evaluates the
                // new slot. The formula's handler receives the user, the planning application and
                // the inspection, and its output comes back in oResultValue.
                oResult = ServerApplication.InvokeSpecificEvent(oInspection.InspectionType.ScheduleConditionFormula.HandlerKey, this.CurrentUser.UserInfo, out oResultValue, oInspection.PlanningApplication, oInspection);
                // Only an output that is a bool false blocks the move. A null or non-bool output
                // leaves the invoke Result as it is.
                if (oResult.IsSuccess && oResultValue != null && oResultValue.GetType() == typeof(bool) && !((bool)oResultValue))
                    // Set error if the inspection cannot be scheduled
                    oResult = new Result(4730992, ResultSeverity.Severe, oInspection.InspectionType.Code + " cannot be scheduled.");

                if (oResult.IsSuccess)
                {
                    oInspection.AssignedTo.EmployeeID = empid;
                    oInspection.ScheduledDateTime = startDate;
                    // The scheduler is recorded as the current user's employee, not the assignee.
                    oInspection.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                    oResult = oInspection.Update();
                    if (oResult.IsSuccess)
                    {
                        string title = "InspectionAssignedDailyType";
                        string desc = "InspectionAssignedDailyDesc";
                        this.LoadLocalString(ref title, title);
                        this.LoadLocalString(ref desc, desc, oInspection.InspectionType.Code);
                        DetailCalendarItem item = new DetailCalendarItem(oInspection.InspectionKey.ToString(), oInspection.ScheduledDateTime, oInspection.ScheduledDateTime, title, oInspection.AssignedTo.EmployeeID, desc, oInspection);
                        // The new item is marked reschedulable so it can be dragged again without
                        // reloading the calendar.
                        item.CanReschedule = true;
                        items.Add(item);
                    }
                }
            }
            return oResult;
        }

        #endregion

    }
}

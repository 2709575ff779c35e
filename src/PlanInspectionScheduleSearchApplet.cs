/*
 * Drives the planning inspection scheduling search. It loads the planning template setup to choose
 * between a parcel-based and a standard search control, and it limits every search to inspections
 * whose result code is null or blank. Grid rows the current user has no scheduling right for are
 * dropped. Selected inspection keys, taken from the grid or from a component list, go to a
 * scheduling child applet; its close callback clears the grid selection and searches again. Two
 * lookup popups fill controls when they close: the application popup uses a per-instance session
 * entry to remember which control opened it.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.CDR;
using Welririx.CDR.Planning;
using Welririx.Search;

namespace Welririx.CDR.Planning {
    /// <summary>
    /// Description of PlanInspectionScheduleSearchApplet.
    /// </summary>
    public class PlanInspectionScheduleSearchApplet : SearchApplet
    {
        /// <summary>
        /// Key under which SetDefaultValues stores the template setup component in CompList, and
        /// under which both InitView overloads read it back.
        /// </summary>
        private const string m_TMPL         = "TemplateSetup";
        /// <summary>
        /// Session key unique to this applet instance. PlanApplicationsPopup sets it to the ID of
        /// the control that opened the popup, PopupClosed reads and removes it, and
        /// CleanUpStateSettings removes it.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        #region Initial Setup
        /// <summary>
        /// Runs only after the base defaults succeed. CompList is emptied first, so the template
        /// setup is the only component registered under m_TMPL afterwards.
        /// </summary>
        protected override Result SetDefaultValues() 
        {
            Result oResult = base.SetDefaultValues();
            if (oResult.IsSuccess) 
            {
                if (CompList != null) 
                {
                    CompList.Clear();
                }
                // If the component cannot be created, nothing is added. Both InitView overloads
                // then find no template and return Success without opening any view.
                ITemplateSetup tmpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", CurrentUser);
                if (tmpl != null) 
                {
                    tmpl.PrimaryKey = CDRProductFamily.PLANNING;
                    tmpl.LoadByKey();
                    CompList.Add(tmpl, m_TMPL);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Opens the search pre-filtered to one planning application. The filters are: the
        /// application key equals iKey, the inspection result code equals a single space, and, when
        /// the user has an employee ID, the inspection is assigned to that employee.
        /// </summary>
        public Result InitView(int iKey, bool bOpenInWindow)
        {
            Result oResult = Result.Success;
            
            ITemplateSetup ots = (ITemplateSetup)CompList.GetByID(m_TMPL);
            if (ots != null) 
            {
                DBOperativeCollection wheres = new DBOperativeCollection();
                wheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.PlanningApplication.PlanningApplicationKey", ComparisonOperator.Equals, iKey));
                wheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equals, " "));
                // The assignee filter is skipped when the employee ID is a single space.
                if (CurrentUser.Employee.EmployeeID != " ")
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equals, CurrentUser.Employee.EmployeeID.ToString()));

                // The template's property option picks the control. PARCEL loads the parcel search
                // control; any other value loads the standard one.
                if (ots.PropertyOption == ApplicationSiteOption.PARCEL) 
                
                    oResult = InitView(bOpenInWindow, true, this.PagePath + "/PlanInspectionScheduleSearchParcel.ascx", wheres);
                
                else
                
                    oResult = InitView(bOpenInWindow, true, this.PagePath + "/PlanInspectionScheduleSearch.ascx", wheres);
                
            }
            return oResult;
        }

        /// <summary>
        /// Opens the search without extra filters, in the page rather than a window, using the same
        /// parcel-or-standard choice as the overload above.
        /// </summary>
        public override Result InitView()
        {
            Result oResult = Result.Success;
                        
           ITemplateSetup tmpl = (ITemplateSetup)CompList.GetByID(m_TMPL);

           if (tmpl != null)
           {
               if (tmpl.PropertyOption == ApplicationSiteOption.PARCEL)
               {
                   oResult = InitView(false ,PagePath + "/PlanInspectionScheduleSearchParcel.ascx");
               }
               else
               {
                   oResult = InitView(false, PagePath + "/PlanInspectionScheduleSearch.ascx");
               }
           }           
           
           return oResult;
        }
        #endregion

        /// <summary>
        /// Replaces the base search with a filtered one. The base where list always starts with the
        /// blank-result group, and each checked checkbox adds one more condition.
        /// </summary>
        public override Result PerformSearch()
        {
            // we need to replace the basic functionality by the user and the default settings.
            Result oResult = Result.Success;


            string sControlID = null;

            bool bChecked;

            DBOperativeCollection wheres = new DBOperativeCollection();
            DBOperativeCollection ORwheres = new DBOperativeCollection();

            // These four checks on the result code cover null, empty and single-space values. They
            // are grouped in one nested collection, so they act as a single unit beside the
            // checkbox filters.
            ORwheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull));
            ORwheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull, "null"));
            ORwheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equals, ""));
            ORwheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equals, " "));
            wheres.Add(new IDOpNestCollection(ORwheres));

            // Control keys are decorated names, so the checkboxes are found by suffix. Each value
            // is cast to bool, so these controls must hold booleans.
            IDictionaryEnumerator enumParams = VContext.ControlValues.GetEnumerator();
            if (enumParams != null)
            {
                while (enumParams.MoveNext())
                {
                    sControlID = enumParams.Key.ToString();

                    // For example, a checked control whose key ends in cbUnscheduledOnly adds
                    // IsScheduled = "N". A checked cbUnassignedOnly adds IsAssigned = "N".
                    // Unchecked boxes add nothing.
                    if (sControlID.EndsWith("cbUnscheduledOnly")) { bChecked = (bool)enumParams.Value; if (bChecked) wheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.IsScheduled", ComparisonOperator.Equals, "N")); }
                    else if (sControlID.EndsWith("cbUnassignedOnly")) { bChecked = (bool)enumParams.Value; if (bChecked) wheres.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.IsAssigned", ComparisonOperator.Equals, "N")); }
                }
            }
            if (wheres.Count > 0)
                oResult = base.PerformSearchAddingWhereOps(wheres);
            else
                oResult = base.PerformSearch();

            return oResult;
        }

        /// <summary>
        /// Access filtering runs before the base load, so rows the user may not schedule never
        /// reach the grid.
        /// </summary>
        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result oResult = Result.Success;

            oResult += RemoveTypesWithoutAccess(ref table);

            oResult += base.LoadGridData(table, gridState);

            return oResult;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Drops the popup source entry so that a later PopupClosed in this instance finds no
            // stale control ID.
            VContext.Session.Remove(SessionPopupSource);
        }

        /// <summary>
        /// This method will be called when the window Plan Inspection Schedule (Applet) is closed.
        /// Uncheck the selected lines of the Grid because they're already scheduled
        /// and perform the query again.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result PlanInspectionScheduleClosed(params object[] info)
        {
            // The grid is found by partial control name, because its full key is decorated.
            GridState gridState = GetControlValueContaining("gPlanInspections") as GridState;
            if (gridState != null)
                gridState.ClearSelections();

            // Runs the search again so the grid reflects the inspections the child applet has just
            // scheduled.
            return PerformSearch();
        }

        /// <summary>
        /// Hands the grid's selected inspection keys to the scheduling child applet, with
        /// PlanInspectionScheduleClosed as its close callback.
        /// </summary>
        public Result OnScheduleInspection()
        {
            Result result = Result.Success;
            ArrayList listInspKeys = null;

            listInspKeys = GetSelectedInspections();
            
            if (listInspKeys !=null && listInspKeys.Count>0)
            {
                // Call Plan Inspection Schedule Applet
                CallChildApplet(
                "Welririx.CDR.Planning.PlanInspectionScheduleApplet",
                new EventDelegate(this.PlanInspectionScheduleClosed),
                listInspKeys);
            }
            else
            {
                // Reached when nothing is selected, because GetSelectedInspections returns null in
                // that case.
                string strWarnMessage = LoadLocalString("GridEntryMustBeSelected");
                OpenMessageBox(strWarnMessage);
            }

            return result;
        }


        /// <summary>
        /// Method to Schedule Inspection from Map Drawer.
        /// </summary>
        /// <param name="complist">List of Inspections selected on the Map Drawer.</param>
        /// <returns></returns>
        public Result OnScheduleInspectionFromMapDrawer(ComponentList complist)
        {
            // Unlike OnScheduleInspection, this opens the child even when the component list is
            // empty. The close callback still refreshes the search.
            Result result = Result.Success;
            ArrayList listInspKeys = null;

            listInspKeys = GetInspectionKeys(complist);

            // Call Plan Inspection Schedule with the components of 
            CallChildApplet(
                "Welririx.CDR.Planning.PlanInspectionScheduleApplet",
                new EventDelegate(this.PlanInspectionScheduleClosed),
                listInspKeys);
            
            return result;
        }

        /// <summary>
        /// Passes a null callback, so closing the child triggers no refresh here. The child call's
        /// own result is returned.
        /// </summary>
        public Result OnScheduleInspectionFromGIS(ComponentList complist)
        {
            ArrayList listInspKeys = GetInspectionKeys(complist);

            // Call Plan Inspection Schedule with the components of 
            return CallChildApplet(
                "Welririx.CDR.Planning.PlanInspectionScheduleApplet",
                null,
                listInspKeys);
        }

        /// <summary>
        /// Returns null when the grid has no selection. Otherwise it returns one int key per
        /// selected row that has a cell bound to Inspection.InspectionKey; rows without that cell
        /// add nothing.
        /// </summary>
        private ArrayList GetSelectedInspections()
        {
            ArrayList listInspKeys = null;

            #region Find the Grid Control
            string gridControl = "";
            // Uses the first control value whose key ends in gPlanInspections. If none matches,
            // the name stays empty.
            foreach(DictionaryEntry entry in VContext.ControlValues)
            {
                if (entry.Key.ToString().EndsWith("gPlanInspections"))
                {
                    gridControl = entry.Key.ToString();
                    break;
                }
            }
            #endregion

            if (gridControl != null)
            {
                GridState gridState = GetControlValue(gridControl) as GridState;

                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    listInspKeys = new ArrayList(gridState.SelectedRows.Count);
                    foreach(GridState.GridRow gridRow in gridState.SelectedRows)
                    {
                        foreach(GridState.GridCell gridCell in gridRow.Cells)
                        {
                            // Only the first matching cell in each row is parsed. int.Parse throws
                            // if the cell value is not an integer string.
                            if (gridCell.Column.ID != null &&
                                gridCell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                            {
                                listInspKeys.Add( int.Parse( gridCell.Value.ToString() ) );
                                break;
                            }
                        }
                    }
                }
            }

            return listInspKeys;
        }


        /// <summary>
        /// Collects each entry's PrimaryKey in enumeration order. Every entry value must implement
        /// IComponent, or the cast throws.
        /// </summary>
        private ArrayList GetInspectionKeys(ComponentList complist)
        {
            ArrayList listInspKeys = new ArrayList(complist.Count);
            
            foreach (DictionaryEntry entry in complist)
            {
                IComponent inspComponent = (IComponent)entry.Value;
                listInspKeys.Add(inspComponent.PrimaryKey);
            }

            return listInspKeys;
        }

        /// <summary>
        /// The child applet receives true as its only argument.
        /// </summary>
        public Result PlanApplicationsPopup()
        {
            Result result = Result.Success;

            object[] info = new object[1];
            info[0] = true;
            // Stores the ID of the control that raised this event, so PopupClosed can write the
            // chosen key back into that control.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet",
                new EventDelegate(this.PopupClosed), info);

            return result;
        }

        /// <summary>
        /// Acts only when the popup returns a GridState and a source control was recorded.
        /// Otherwise it returns Success and changes nothing.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string source = (string)VContext.Session[SessionPopupSource];
                // The entry is removed before the value is written, so each popup opening fills
                // its source control at most once.
                VContext.Session.Remove(SessionPopupSource);

                GridState gridState = info[0] as GridState;

                if (gridState.SelectedKey != null)
                {
                    // Writes the popup's selected key, converted to a string, into the control
                    // that opened the popup.
                    return SetControlValue(source, Converter.CastToString(gridState.SelectedKey));
                }
            }

            return Result.Success;
        }



        /// <summary>
        /// Opens the inspection type popup in a custom search window and routes its close to
        /// InspectionAppTypePopupClosed.
        /// </summary>
        public Result ShowInspectionAppTypePopup()
        {
            return base.OpenCustomSearchWindow(new EventDelegate(this.InspectionAppTypePopupClosed),
                true, true, this.PagePath + "/PlanInspectionAppTypePopup.ascx");
        }

        public Result InspectionAppTypePopupClosed(params object[] info)
        {
            const string INSP_TYPE = "InspectionType.Code";
            
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                int nIndex = 0;

                GridState gridState = info[0] as GridState;

                if (gridState.SelectedKey != null && INSP_TYPE != null && gridState.SelectedRows.Count > 0)
                {
                    // Finds the index of the column bound to InspectionType.Code, so the code is
                    // read from that cell of the first selected row.
                    for (nIndex = 0; nIndex < gridState.Columns.Count; nIndex++)
                    {
                        if (gridState.Columns[nIndex].Bind == INSP_TYPE)
                            break;
                    }

                    // Writes into the first control whose key contains ebInspType and returns that
                    // result. If no control matches, the loop ends without writing anything.
                    IDictionaryEnumerator htState = VContext.ControlValues.GetEnumerator();
                    while (htState.MoveNext())
                    {
						if (htState.Key.ToString().IndexOf("ebInspType") != -1)
                            return SetControlValue(htState.Key.ToString(), Converter.CastToString(
                                    gridState.SelectedRows[0].Cells[nIndex].Value));
                    }
                }
            }

            // Returned whenever no value was written back.
            return Result.NoDataFound;
        }

        /// <summary>
        /// Removes from grid database results records for which there is no access rights
        /// </summary>
        /// <param name="table">The result set as DataTablePager object</param>
        /// <returns>The result of perfomance</returns>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            // Keeps a row only if the user holds rights for both paths. For application type A,
            // inspection type B and status S, these are CDR/Planning/Application
            // Types/A/Inspection/B/Schedule Inspections/Schedule Inspections and
            // CDR/Planning/Status Codes/Inspection/Schedule Inspections/Status/S.
            Result oResult = Result.Success;
            ArrayList rowsForRemoving = new ArrayList();
            // Rows to drop are collected first, because removing rows from a DataRowCollection
            // while enumerating it makes the enumeration throw.
            foreach (DataRow row in table.Rows)
            {
                // INSPTYPE and APTYPE are cast straight to string, while PLANAPPLSTATUS goes
                // through ToString().
                string inspType = (string)row["INSPTYPE"];
                string appType = (string)row["APTYPE"];
                string planAppStatus = row["PLANAPPLSTATUS"].ToString();
                if (!CurrentUser.HaveAccRight("CDR/Planning/Application Types/" + appType + "/Inspection/" + inspType + "/Schedule Inspections/Schedule Inspections",
                                             "CDR/Planning/Status Codes/Inspection/Schedule Inspections/Status/" + planAppStatus))
                    rowsForRemoving.Add(row);
            }

            // Second pass, done after enumeration has finished, which removes the collected rows
            // from the paged table.
            foreach (DataRow row in rowsForRemoving)
                table.Rows.Remove(row);

            return oResult;
        }
    }
}

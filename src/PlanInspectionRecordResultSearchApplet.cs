/*
 * Drives a planning-inspection search screen that lists inspections with no result recorded and
 * launches the record-result applets for the rows the user picks. The InitView overloads build the
 * starting filter, and PerformSearch adds a blank-result condition to each later search.
 * OnRecordResult turns the grid selection into inspection keys and opens either the
 * single-inspection or the group applet, with OnUpdateGrid as the callback that re-runs the search
 * when the child reports true. Two lookup popups share a pattern: the calling control's ID is
 * saved before the popup opens, and the close handler writes the chosen value back to that
 * control.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.UI.Web.Events;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Description of class PlanInspectionRecordResultSearchApplet.
	/// </summary>
	public class PlanInspectionRecordResultSearchApplet : Welririx.Search.SearchApplet {
		#region Constants
		/// <summary>
		/// Shown by OnRecordResult when GetMultipleInspectionKeys returns null, meaning no grid was
		/// found or no row is selected.
		/// </summary>
		private const string NOINSPECTIONMSG = "No inspections are selected in the grid.";
		#endregion

		/// <summary>SessionPopupSource</summary>
		protected string SessionPopupSource { 
			// The key includes the applet's InstanceId, so each instance of this applet uses its
			// own session entry between PlanApplicationsPopup and PopupClosed.
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		#region Public Methods

        /// <summary>InitView</summary>
		public override Result InitView()
		{
			// Starting filter: the inspection result code equals a single space.
			DBOperativeCollection wh = new DBOperativeCollection();
			wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));
			// A user whose employee ID is the single-space value sees every inspector's
			// inspections; any other user is limited to inspections assigned to them.
			if(CurrentUser.Employee.EmployeeID != " ")
			{
			    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
			}
			// The control path is this applet's PagePath plus the user-control file, so the view
			// loads the search layout defined beside it.
			return InitView(true, this.PagePath + "/PlanInspectionRecordResultSearch.ascx", wh);
		}

		/// <summary>InitView</summary>
		/// <param name="bOpenInWindow">bOpenInWindow</param>
		/// <param name="key">key</param>
		public Result InitView(object key, bool bOpenInWindow)
		{
			DBOperativeCollection wh = new DBOperativeCollection();
		    // This overload filters only by planning application and owner, so inspections that
		    // already have a result also appear.
		    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.PlanningApplication.PlanningApplicationKey", ComparisonOperator.Equal, key));
			if(CurrentUser.Employee.EmployeeID != " ")
			{
			    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
			}
			return InitView(bOpenInWindow, true, this.PagePath + "/PlanInspectionRecordResultSearch.ascx", wh);
		}

		/// <summary>InitView</summary>
		/// <param name="key">key</param>
		public Result InitView(int key)
		{
			DBOperativeCollection wh = new DBOperativeCollection();
		    // Combines the blank-result filter and the application filter, so only one
		    // application's unrecorded inspections are listed.
		    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));
		    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.PlanningApplication.PlanningApplicationKey", ComparisonOperator.Equal, key));
			if(CurrentUser.Employee.EmployeeID != " ")
			{
			    wh.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo.EmployeeID", ComparisonOperator.Equal, CurrentUser.Employee.EmployeeID.ToString()));
			}
			return InitView(true, this.PagePath + "/PlanInspectionRecordResultSearch.ascx", wh);
		}

        /// <summary>PerformSearch</summary>
		public override Result PerformSearch()
		{
			Result res = Result.Success;
            DBOperativeCollection outerCollection = new DBOperativeCollection();
			
			// A blank result can be stored as null, as an empty string or as a single space, so
			// all three forms are tested.
			DBOperativeCollection innerBlankCollection = new DBOperativeCollection();
			innerBlankCollection.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull));
			innerBlankCollection.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, ""));
            innerBlankCollection.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.Equal, " "));
			// The three tests are nested with Concatinator.Or inside the group and
			// Concatinator.And for the group as a whole, so a row passes if any one blank form
			// matches.
			outerCollection.Add(new IDOpNestCollection(innerBlankCollection, Concatinator.Or, Concatinator.And));

			res = PerformSearchAddingWhereOps(outerCollection);
			return res;
		}

        /// <summary>OnGroupNamePopup</summary>
        /// <returns>Result</returns>
        public Result OnGroupNamePopup()
        {
            Result res = Result.Success;

            // The current group-name text is passed to the popup as its starting value.
            string val = GetControlValueContaining("ebGroupName").ToString();

            // OnGroupClosePopup is registered as the callback that receives the popup's selection.
            res = this.CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(OnGroupClosePopup), true, Welririx.CDR.CDRProductFamily.Planning, val);
            return res;
        }


        public Result OnGroupClosePopup(params Object[] val)
        {
            Result res = Result.Success;
            // The popup returns its grid state as the first value; any other shape is ignored and
            // success is still returned.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState gs = val[0] as GridState;
                if (gs != null && gs.SelectedRows.Count > 0)
                {

                    #region Autopopulate Code Here
                    // With several selected rows, each later row overwrites the values written for
                    // the earlier ones.
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    int applicationGroupKey = int.Parse(cell.Value.ToString());
                                    // Only keys above 1 are stored, so a key of 1 is read but
                                    // ApGroupKey stays as it was, while a key of 5 is saved.
                                    if(applicationGroupKey > 1)
                                        SaveStateValue("ApGroupKey", applicationGroupKey);
                                }

                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    // The group name goes to the control that raised the event
                                    // (VContext.SourceID), not to a fixed control.
                                    SetControlValue(VContext.SourceID, cell.Value.ToString());
                                }

                            }
                        }
                    }
                    #endregion
                    
                }

                
            }
            return res;
        }

        /// <summary>OnRecordResult</summary>
        /// <returns>Result</returns>
        public Result OnRecordResult()
        {
            Result res = Result.Success;
            int[] keyList = GetMultipleInspectionKeys();
            if (keyList != null)
            {
                // A non-null list always has at least one entry, because GetMultipleInspectionKeys
                // returns null when no rows are selected.
                if (keyList.Length == 1)
                {
                    res = this.CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", new EventDelegate(OnUpdateGrid), keyList[0]);
                }
                else
                {
                    // The group applet receives the whole key array; both child applets report
                    // back through OnUpdateGrid.
                    res = this.CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultGroupApplet", new EventDelegate(OnUpdateGrid), keyList);
                }
            }
            else
            {
                OpenMessageBox(NOINSPECTIONMSG);
            }

            return res;
        }

        /// <summary>OnUpdateGrid</summary>
        /// <param name="vals">vals</param>
        public Result OnUpdateGrid(params Object[] vals)
        {
            Result res = Result.Success;

            if (vals.Length > 0)
            {
                // The child applet passes true as its first value when the grid should be
                // refreshed; that value is cast to bool here.
                if ((bool)vals[0] == true)
                {
                    res = PerformSearch();
                    if (res.IsSuccess)
                    {
                        // The grid control is located by a name containing gPlanInspections, and
                        // its selection is cleared after the new search.
                        GridState m_gsGridState = (GridState)this.GetControlValContaining("gPlanInspections");
                        if (m_gsGridState != null)
                        {
                            res = m_gsGridState.ClearSelections();
                        }
                    }
                }            
            }
            return res;
        }

        /// <summary>OnRecordResultFromGIS</summary>
        /// <param name="cl">cl</param>
        /// <returns>Result</returns>
        public Result OnRecordResultFromGIS(ComponentList cl)
        {
            Result res = Result.Success;
            if(cl.Count > 0)
            {

                // Each component in the list is cast to IInspection to read its key.
                int[] keyList = cl.Select(x => ((IInspection)x).InspectionKey).ToArray();
                if(keyList.Length > 1)
                {
                    // A null callback is passed, so the grid is not refreshed when these child
                    // applets close.
                    res = CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultGroupApplet", null, keyList);
                }
                else
                {
                    res = CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", null, keyList[0]);
                }
            
            }
            return res;
        }
	

        /// <summary>GetMultipleInspectionKeys</summary>
        /// <returns>int[]</returns>
        private int[] GetMultipleInspectionKeys()
        {
            int[] keys = null;
            int j = 0;
            // The grid's control name is read from the ControlValues entry stored under
            // SearchApplet.EditBoxGridName.
            string st = VContext.ControlValues[SearchApplet.EditBoxGridName] as string;

            if (st != null)
            {

                GridState m_gsGridState = GetControlValue(st) as GridState;
                if (m_gsGridState != null)
                {
                    if (m_gsGridState.SelectedRows.Count > 0)
                    {
                        // The array has one slot per selected row; a row with no
                        // Inspection.InspectionKey cell leaves its slot at 0.
                        keys = new int[m_gsGridState.SelectedRows.Count];
                        foreach (GridState.GridRow row in m_gsGridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
                                {
                                    keys[j] = int.Parse(cell.Value.ToString());
                                    j++;
                                    // Only the first key cell of each row is used, so j advances
                                    // at most once per row.
                                    break;
                                }
                            }

                        }
                    }
                }
            }

            return keys;
        }

		/// <summary>GetInspectionKey</summary>
		private int GetInspectionKey()
		{
			int key = 0;
			string strGridName = "";
			// Find name of grid
			foreach (DictionaryEntry c  in VContext.ControlValues)
			{
				// The grid is found by the suffix of its control key; the first match wins.
				if (c.Key.ToString().EndsWith("gPlanInspections") == true) 
				{
					strGridName = c.Key.ToString();
					break;
				}
			}

			if (strGridName != null)
			{
				GridState m_gsGridState = GetControlValue(strGridName) as GridState;
				// A SelectedKey must be set, or the user is asked to select a row and 0 is
				// returned.
				if(m_gsGridState != null && m_gsGridState.SelectedKey != null)
				{
					if (m_gsGridState.SelectedRows.Count > 0 )
					{
						foreach (GridState.GridRow row in m_gsGridState.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null)
								{
									if (cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
									{
										key = int.Parse(cell.Value.ToString());
										// This break leaves only the cell loop, so with several
										// rows selected the key comes from the last row; rows with
										// keys 10 then 20 return 20.
										break;
									}
								}
							}
						}
					}
				}
				else
				{
					OpenMessageBox("Select a row from the grid." );		
				}
			}
			return key;

		}

		#endregion
        /// <summary>PlanApplicationsPopup</summary>
        /// <returns>Result</returns>
        public Result PlanApplicationsPopup()
        {
            Result res = Result.Success;
            object[] val = new object[1];
            // The popup receives a single argument, true.
            val[0] = true;
            // The ID of the control that opened the popup is kept in session so that PopupClosed
            // knows where to write the chosen key.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
			res = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet", new EventDelegate(PopupClosed), val);
            return res;
        }

        /// <summary>PopupClosed</summary>
        /// <param name="info">info</param>
        public Result PopupClosed(params Object[] info)
        {
            if (info != null)
                if (info.Length > 0)
                    if (info[0] is GridState)
                    {
                        if (VContext.Session[SessionPopupSource] != null)
                        {
                            string sourceID = (string)VContext.Session[SessionPopupSource];
                            // The entry is removed before the selection is checked, so it is
                            // cleared even when no key was chosen.
                            VContext.Session.Remove(SessionPopupSource);
                            GridState gridState = info[0] as GridState;
                            // When no key was selected, the target control is left unchanged and
                            // success is returned.
                            if(gridState.SelectedKey != null)
                                return SetControlValue(sourceID,Converter.CastToString(gridState.SelectedKey));
                        }
                    }
            return Result.Success;
        }

       

    }
}

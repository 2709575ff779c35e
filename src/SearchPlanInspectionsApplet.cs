/*
 * Search applet for planning inspections that also drives a delete confirmation and several lookup
 * popups. InitView shows the search control and records CurrentPage. OnDeleteInspection saves the
 * selected key, switches CurrentPage and opens a modal confirm page, whose InitialLoad puts that
 * key in its title. Choosing OK closes the modal, naming DeletePlanInspection, which deletes the
 * record and reruns the search. The group, inspection type and plan application popups write their
 * selections back into controls. Inspection and group keys of 1 or less are never acted on.
 */
#region Using directives

using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

#endregion

namespace Welririx.CDR.Planning
{
	public class SearchPlanInspectionsApplet : SearchApplet
	{

		#region SearchPlanInspectionsApplet member variables

		/// <summary>
		/// This is the server licence name that HasAsset checks.
		/// </summary>
		private const string m_Asset = "Asset Management";
 
		#endregion
    
		#region SearchPlanInspectionsApplet public methods

		public SearchPlanInspectionsApplet() {}

		#endregion

		#region SearchPlanInspectionsApplet protected properties
		/// <summary>
		/// The value is computed once and cached in applet state. It is true only when the Planning
		/// template setup shows assets and the user holds the licence. CleanUpStateSettings clears
		/// the cache, so it is recomputed on the next use.
		/// </summary>
		protected bool HasAsset
		{
			get
			{
                if (GetStateValue("HasAsset") == null)
				{
					ITemplateSetup templateSetup = NewComponent<ITemplateSetup>();
					templateSetup.CDRProductFamily = CDRProductFamily.Planning;
					templateSetup.LoadByKey();
					bool retbool = templateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
                    SaveStateValue("HasAsset", retbool);
					return retbool;
				}
                return (bool)GetStateValue("HasAsset");
			}
			set
			{
                SaveStateValue("HasAsset", value);
			}
		}

		/// <summary>
		/// This per-instance session key holds the ID of the control that opened the plan
		/// applications popup. PlanApplicationsPopup sets it and PopupClosed removes it.
		/// </summary>
		protected string		SessionPopupSource  { get { return this.VContext.InstanceId + "_SOURCE"; }}
		#endregion

		#region SearchPlanInspectionsApplet protected methods
        public override Result InitView() 
		{
            // InitialLoad reads CurrentPage to tell the search control apart from the delete
            // confirm page.
            SaveStateValue("CurrentPage", "SearchPlanInspections.ascx");
			return InitView(false, PagePath + "/SearchPlanInspections.ascx");
		}
             
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();					// clean up the base applet states

            // Removes each state value this applet writes, including the cached HasAsset flag.
            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
			ClearStateValue("ApGroupKey");
			ClearStateValue("HasAsset");
		}
        
		protected override Result InitialLoad()
		{
			Result retVal = Result.Success;
            try
            {
                retVal = base.InitialLoad();

                if (retVal.IsSuccess)
                {
                    string strCurrentPage = (string)GetStateValue("CurrentPage");
                    // On the confirm page, the title shows the key being deleted. For example,
                    // DeletedKey 42 gives "  Delete Inspection # 42?". The inspection is loaded
                    // first, so a failed load leaves the title unchanged and becomes the return
                    // value.
                    if (strCurrentPage.CompareTo("PlanInspectionDeleteConfirm.aspx") == 0)
                    {
                        int nDeletedKey = (int)GetStateValue("DeletedKey");
                        Label ctlTitle = (Label)this.FindControl("lblPlanDeleteConfirm");

                        if (ctlTitle != null && nDeletedKey > 1)
                        {
                            IInspection inspection = ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser) as IInspection;

                            if (inspection != null)
                            {
                                inspection.InspectionKey = nDeletedKey;
                                retVal = inspection.LoadByKey();
                                if (retVal.IsSuccess)
                                {
                                    ctlTitle.Text = "  Delete Inspection # " + inspection.InspectionKey + "?";
                                }
                            }
                        }
                    }
					// The asset control is hidden on every successful load whenever assets are
					// unavailable, on the confirm page as well.
					if(!HasAsset)
					{
						AssetControl asc=(AssetControl)this.FindControl("assetControl");
						if(asc!=null) asc.Visible=false;
					}
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
			return retVal;
		}
		#endregion
    
		#region SearchPlanInspectionsApplet public methods

		public Result OnGroupNamePopup() 
		{
			Result retVal = Result.Success;
            
            // The current ebGroupName value is passed to the group popup as a starting value, with
            // the Planning family; OnGroupClosePopup receives the result.
            string strTempGroupName = this.GetControlValueContaining("ebGroupName").ToString();
			retVal = CallChildApplet("Welririx.CDR.ApplicationGroupPopupApplet", new EventDelegate(this.OnGroupClosePopup), true, CDRProductFamily.Planning, strTempGroupName);
			return retVal;
		}
        
		public Result OnGroupClosePopup(params object[] val)
		{
			Result retVal = Result.Success;
            
			// Only a GridState first argument is handled; anything else leaves state untouched and
			// returns Success.
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState gcState = val[0] as GridState;
                              
				if (gcState != null && gcState.SelectedRows.Count > 0)
				{
                    foreach (GridState.GridRow row in gcState.SelectedRows)
					{
                        foreach (GridState.GridCell cell in row.Cells)
						{
                            // For each selected row, the group key cell goes to ApGroupKey state
                            // and the group name cell goes into the control that opened the popup.
                            // When several rows are selected, the last row's values win.
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
							{
								// Only keys above 1 are stored, so a key of 0 or 1 leaves any
								// earlier ApGroupKey in place.
								int	nGroupKey = Int32.Parse(cell.Value.ToString());
                                // 2012-07-05 : Added a check to see if the key value is greater than 1
                                if (nGroupKey > 1)
                                {
                                    SaveStateValue("ApGroupKey", nGroupKey);
                                }
                            }
							else if (cell.Column.ID != null && cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
							{
								this.SetControlValue(VContext.SourceID, cell.Value.ToString());
							}
                        }
					}
				}
			}
			return retVal; 
		}
        
		public Result OnDeleteInspection()
		{
			Result retVal = Result.Success;
			int nSelectedKey = 0;
			// GetInspectionKey returns 0 when no single row is selected, after showing its own
			// message, and this method then does nothing more. A key of exactly 1 gets a separate
			// message.
			nSelectedKey = GetInspectionKey();

			if (nSelectedKey > 1)
			{
				// DeletedKey and CurrentPage must be saved before the modal opens, because the
				// confirm page's InitialLoad and DeletePlanInspection both read them.
				SaveStateValue("DeletedKey", nSelectedKey);
				SaveStateValue("CurrentPage", "PlanInspectionDeleteConfirm.aspx");
				retVal = OpenModalWindow(PagePath + "/PlanInspectionDeleteConfirm.aspx", 400, 151, "Inspection Delete Confirm");
			}
            else if (nSelectedKey == 1)
            {
                // We have an FKey which is not valid.
                this.OpenMessageBox("There is no APPROJKEY associated with the selected record");
            }
            
			return retVal;
		}

		public Result OnDeleteConfirmCancel()
		{
			// Cancel closes the dialog with false and deletes nothing.
			return CloseView(false);
		}

		public Result OnDeleteConfirmOK()
		{
			// Passes the name of DeletePlanInspection, the method that performs the delete after
			// confirmation.
			return CloseModalView("DeletePlanInspection");
		}
        
		public Result DeletePlanInspection()
		{
			Result retVal = Welririx.Core.Result.Success;

			try
			{
				// Reads the key OnDeleteInspection saved. If an exception occurs here or during
				// the delete, an error box is shown and the result assigned so far is returned.
				int nSelectedKey = (int)GetStateValue("DeletedKey");

				if (nSelectedKey > 1)
				{
					retVal = DoPlanDelete(nSelectedKey);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return retVal;
		}

		public Result ShowInspectionAppTypePopup()
		{
			// InspectionAppTypePopupClosed receives the popup's grid state when the inspection
			// type popup closes.
			return this.OpenCustomSearchWindow(new EventDelegate(this.InspectionAppTypePopupClosed), true, true, PagePath + "/PlanInspectionAppTypePopup.ascx");
		}
                
		public Result InspectionAppTypePopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				GridState gridState = info[0] as GridState;
				string sCodeBind = "InspectionType.Code";

				if (gridState.SelectedKey != null && sCodeBind != null && gridState.SelectedRows.Count > 0)
				{
					// Finds the index of the column bound to InspectionType.Code. The first
					// selected row's cell in that column is then written to the first control
					// whose ID contains ebInspType.
					int		nCol = 0;
					for(nCol = 0; nCol < gridState.Columns.Count; nCol++)
					{
						if ( gridState.Columns[nCol].Bind == sCodeBind )
							break;
					}
					var valuesEnum = VContext.ControlValues.GetEnumerator();
					while(valuesEnum.MoveNext())
					{
						if (valuesEnum.Key.ToString().IndexOf("ebInspType") != -1)
						{
							return SetControlValue(valuesEnum.Key.ToString(), Converter.CastToString(gridState.SelectedRows[0].Cells[nCol].Value));
						}
					}
				}
			}
			// Reached when there is no grid state, no selection or no ebInspType control.
			return Result.NoDataFound;
		}

		public override Result PerformSearch() 
		{
			Result retVal = Result.Success;

			string sControlID = null;
			bool bChecked = false;
			DBOperativeCollection sOpCollection = new DBOperativeCollection();

			// Looks for the control whose ID ends with cbNoResultRecorded. When it is checked, a
			// where clause is added requiring Inspection.InspectionResult.Code to be null.
			var vcEnum = VContext.ControlValues.GetEnumerator();
			if (vcEnum != null)
			{
				while (vcEnum.MoveNext())
				{
					sControlID = vcEnum.Key.ToString();

					if (sControlID.EndsWith("cbNoResultRecorded"))
					{
						bChecked = (bool)vcEnum.Value;
						if(bChecked)
						{
							sOpCollection.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult.Code", ComparisonOperator.IsNull, "null"));
						}
					}
				}
			}

			// If a where clause was added, the search runs with it; otherwise the base search runs
			// unchanged.
			if (sOpCollection.Count > 0)
			{
				retVal = PerformSearchAddingWhereOps(sOpCollection);
			}
			else
			{
				retVal = base.PerformSearch();
			}

			return retVal;
		}

		#endregion
		#region SearchPlanInspectionsApplet private methods

		private Result DoPlanDelete(int nSelectedKey)
		{
			Result retVal = Result.Success;
			// Loads the inspection by key and asks its planning application to delete it. On
			// success it shows InspDeleted with the key and reruns the search so the grid no
			// longer lists it.
			IInspection insp = ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser) as IInspection;
			if (insp != null)
			{
				insp.InspectionKey = nSelectedKey;
				retVal = insp.LoadByKey();
				if (retVal.IsSuccess)
				{
					retVal = insp.PlanningApplication.DeleteInspection(insp);
					if (retVal.IsSuccess)
					{
						DisplayMessage("InspDeleted", new object[] {nSelectedKey});                   
                       
						retVal += PerformSearch();
					}
					// A 6012 result shows the ConstraintViolation message instead and is reset to
					// Success.
					if (retVal.Code == 6012)	// Foreign key constraint violation
					{
						DisplayMessage("ConstraintViolation");
						retVal = Result.Success;
					}
				}
			}
            return retVal;
		}

		private int GetInspectionKey()
		{
			int nSelectedKey = 0;
			string sControlID = "";
			
			// Looks for the control whose ID ends with gPlanInspections, which holds the
			// inspections grid state.
			var vcEnum = VContext.ControlValues.GetEnumerator();
			while(vcEnum.MoveNext())
			{
				if (vcEnum.Key.ToString().EndsWith("gPlanInspections"))
				{
					sControlID = vcEnum.Key.ToString();
					break;
				}
			}
			
			if ( sControlID != null )
			{
                GridState gcState = this.GetControlValue(sControlID) as GridState;
              
				if (gcState != null)
				{
					// Exactly one selected row is required; zero or several show
					// GridEntryMustBeSelected and return 0. The break leaves only the inner cell
					// loop, which is enough because there is a single row.
					if (gcState.SelectedRows.Count == 1)
					{
                        foreach (GridState.GridRow row in gcState.SelectedRows)
						{
                            foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null && 
									cell.Column.Bind.CompareTo("Inspection.InspectionKey") == 0)
								{
									nSelectedKey = Int32.Parse(cell.Value.ToString());
									break;
								}
							}
						}
					}
					else
					{
						DisplayMessage("GridEntryMustBeSelected");
					}
				}
				else
				{
					DisplayMessage("GridEntryMustBeSelected");
				}
			}
			return nSelectedKey;
		}

		/// <summary>
		/// The localized string is loaded with this applet as context and shown only when loading
		/// succeeds and the text is non-empty.
		/// </summary>
		private Result DisplayMessage(string sMsgID)
		{
			Result retVal = Result.Success;
			string sLoadString = null;
			if (ServerApplication.Strings != null)
			{
				retVal = ServerApplication.Strings.LoadLocalString(ref sLoadString, this, sMsgID);
			}
			if (retVal.IsSuccess && sLoadString != null && sLoadString.Length > 0)
			{
				this.OpenMessageBox(sLoadString);
			}
			return retVal;
		}

		private Result DisplayMessage(string sMsgID, object[] sParam)
		{
			Result res = Result.Success;
			string sMessage = "";
			if (ServerApplication.Strings != null)
			{
				res = LoadLocalString(ref sMessage, sMsgID);
			}
			// The box is skipped only when the load reports NoDataFound.
			if (!res.IsNoDataFound)
			{
				if (sParam != null)
				{
					int nParams = sParam.Length;
					// The text is formatted with up to five arguments; with none or more than five
					// it is shown unformatted. For example, InspDeleted with {42} replaces {0}
					// with 42.
					switch(nParams)
					{
						case 1:
							sMessage = string.Format(sMessage, sParam[0]);
							break;
						case 2:
							sMessage = string.Format(sMessage, sParam[0], sParam[1]);
							break;
						case 3:
							sMessage = string.Format(sMessage, sParam[0], sParam[1], sParam[2]);
							break;
						case 4:
							sMessage = string.Format(sMessage, sParam[0], sParam[1], sParam[2], sParam[3]);
							break;
						case 5:
							sMessage = string.Format(sMessage, sParam[0], sParam[1], sParam[2], sParam[3], sParam[4]);
							break;
						default:
							break;
					}
				}
				this.OpenMessageBox(sMessage);
			}
			return res;
		}

		public Result PlanApplicationsPopup() 
		{
			Result retVal = Result.Success;
           
			// close after selected... or allow multiple selections
			object[] args = {true};

			// The opening control's ID is remembered so PopupClosed can write the selection back
			// to it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			retVal = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet", new EventDelegate(this.PopupClosed), args);
			return retVal;
		}

		public Result PopupClosed(params object[] info)
		{
			// The session key is removed as soon as it is read, so a second close does nothing.
			// The selected key, converted to a string, goes into the source control, and Success
			// is returned when there is nothing to set.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string sourceId = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
                
				GridState gridState = info[0] as GridState;
                
				if (gridState.SelectedKey != null)
				{
					return this.SetControlValue(sourceId, Converter.CastToString(gridState.SelectedKey));
				}
			}
			return Result.Success;
		}

		#endregion
    }
}

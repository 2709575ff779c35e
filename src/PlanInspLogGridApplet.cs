/*
 * Backs an inspection's event-log grid. It registers an inspection component and a log component,
 * loads the inspection by key when the view starts, and lets the user add, change or delete log
 * rows through a modal editing window. OnLogAdd and OnLogChange store in state whether the next
 * save is an add or an update. OnClickSaveEventLog reads that flag to choose AddEventLog or
 * UpdateEventLog, then clears it and closes the modal view naming UpdateEventLogGrid, which
 * reloads the inspection and refreshes the grid. Grid client IDs are collected in m_GridNamesList
 * and kept across requests so GetGridID can turn the short name "gEventLog" into a full client ID.
 */
using System;
using System.ComponentModel;
using System.Collections;

using Welririx.Core;
using Welririx.Core.ExceptionManager;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;




namespace Welririx.CDR.Planning
	{
	/// <summary>
	/// Summary description for PlanInspLogGridApplet.
	/// </summary>
	public class PlanInspLogGridApplet : Welririx.UI.Web.ContainedVisualApplet
		{
		///////////////////////////////////////////////////////////
		#region Private Field Variables
		///////////////////////////////////////////////////////////
		const string m_PlanInsp = "Inspection";
		/// <summary>
		/// m_PlanInsp and m_Log are the IDs that SetDefaultValues registers the two components
		/// under, and every CompList.GetByID lookup in this class uses one of them.
		/// </summary>
		const string m_Log = "Log";
			
		/// <summary>
		/// Flags for GetGridCellData: m_nActionAdd reads the grid's added rows, and any other
		/// value, m_nActionUpd included, reads its updated rows.
		/// </summary>
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;
		/// <summary>
		/// State keys. m_GridNames holds the grid client-ID list. m_STATE_IsAddNotUpdate holds the
		/// bool set by OnLogAdd (true) or OnLogChange (false) and read by OnClickSaveEventLog.
		/// </summary>
		const string m_GridNames = "GridNames";
		const string m_STATE_IsAddNotUpdate = "IsAddNotUpdate";
			
		/// <summary>
		/// Created empty in SetDefaultValues, filled by InitViewEx and InitialLoad, then saved to
		/// and restored from state so it survives postbacks. Adds are not checked for duplicates,
		/// and GetGridID returns the first match.
		/// </summary>
		private System.Collections.ArrayList m_GridNamesList;
		#endregion
			
		///////////////////////////////////////////////////////////
		#region Protected Properties
		///////////////////////////////////////////////////////////
		protected override string PageUrl
			{
			get
				{
				// The user control rendered for this applet, found under the applet's PagePath.
				return this.PagePath + "/PlanInspLogGrid.ascx";
				}
			}
		#endregion
    
		///////////////////////////////////////////////////////////
		#region Component Overide methods
		///////////////////////////////////////////////////////////
		protected override Welririx.Core.Result SetDefaultValues()
			{
			Result res = base.SetDefaultValues();
			// The list is created before res is checked, so it exists even when the base defaults
			// fail.
			m_GridNamesList = new ArrayList();
			if (res.IsSuccess) 
				{
				// Each component is registered by its class name under the ID that later GetByID
				// calls use.
				this.CompList.Add("Welririx.CDR.Planning.Inspection", m_PlanInsp);
				this.CompList.Add("Welririx.CDR.Planning.Log", m_Log);
				}
			return res;
			}

		protected override void CleanUpStateSettings()
			{
			base.CleanUpStateSettings();
			// Both keys are cleared, so a later view starts with no grid list and no pending
			// add-or-update choice.
			this.ClearStateValue(m_GridNames);
			this.ClearStateValue(m_STATE_IsAddNotUpdate);
			}

		protected override Welririx.Core.Result RetrieveStateSettings()
			{
			Result res = base.RetrieveStateSettings();
			// This replaces the list made in SetDefaultValues with the stored one. If the stored
			// value is null, the cast gives null, and the null checks in InitViewEx and
			// InitialLoad then skip registering grids.
			m_GridNamesList = (ArrayList)this.GetStateValue(m_GridNames);
			return res;
			}
		protected override void SaveStateSettings(bool final)
			{
			base.SaveStateSettings(final);
			// The list is saved on every call, whether final is true or false.
			this.SaveStateValue(m_GridNames, m_GridNamesList);
			}
				
		#endregion
		///////////////////////////////////////////////////////////
		#region Event Handlers - Overides Base
		///////////////////////////////////////////////////////////
		public override Welririx.Core.Result InitView(object key)
			{
			Result res = Result.Success;

			res = base.InitView(key);
			// Only an int key above 1 loads an inspection. A null key, a non-int key, or a value
			// such as 0 or 1 leaves the component as it was. Example: key 57 clears the
			// inspection, sets its log's Inspection to 57 and calls LoadByKey.
			if (res.IsSuccess && key != null && (key is int) && (int)key>1)
				{
				IInspection insp = (IInspection)CompList.GetByID(m_PlanInsp);
				insp.Clear();
				// Here only Log.Inspection receives the key; InspectionKey is left unset, unlike
				// in InitViewEx.
				insp.Log.Inspection = (int)key;
				res = insp.LoadByKey();
				}
			return res;
			}

		public override Welririx.Core.Result InitViewEx(object key, UserControlContainer ucc)
			{
			Result res = Result.Success;

			res = base.InitViewEx(key, ucc);
			if (res.IsSuccess)
				{
				// The search goes two levels deep: each direct child of the container and each of
				// that child's own children. A Grid nested any deeper is not registered.
				if (ucc.Controls.Count>0)
					{
					foreach(System.Web.UI.Control c in ucc.Controls)
						{
						if (c != null)
							{
									
							foreach(System.Web.UI.Control ctlc in c.Controls)
								{
								if (ctlc != null)
									{
									Grid g1 = ctlc as Grid;
									if (g1 != null)
										{
										// Add to grid name list
										if (m_GridNamesList != null)
											{
											if (g1.ClientID.Length > 0)
												{
												m_GridNamesList.Add(g1.ClientID.ToString());
												}
											}
										}
									}
								}
							
							}
						}
					}
							
				// Same key rule as InitView, but this path also sets InspectionKey before loading.
				if (key != null && (key is int) && (int)key > 1)
					{
					IInspection insp = (IInspection)CompList.GetByID(m_PlanInsp);
					insp.Clear();
					insp.Log.Inspection = (int)key;
					insp.InspectionKey = (int)key;
					res = insp.LoadByKey();
					}
				}
			return res;
			}
		protected override Welririx.Core.Result InitialLoad()
			{
			Result res = base.InitialLoad();
			int appletID = ParentDelegate.AppletID;
			// Grids
			Grid eventLogGrid = (Grid)this.FindControl("gEventLog");
			// Access rights are applied, and the grid registered, only when FindControl locates
			// the plain ID "gEventLog". The access result is combined into res with +=.
			if (eventLogGrid != null)
				{
				res += SetAccessIdsFromInspType();
				// Add to grid name list
				if (m_GridNamesList != null)
					{
					if (eventLogGrid.ClientID.Length > 0)
						{
						m_GridNamesList.Add(eventLogGrid.ClientID.ToString());
						}
					}
				}
			return res;
			}
		public override Welririx.Core.Result OnValidate()
			{
			Result res = Result.Success;
			res = base.OnValidate();
			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		#region Event Handlers - Controls
		///////////////////////////////////////////////////////////
		public Result OnClickSaveEventLog(params object[] obj)
			{
			Result res = Result.Success;
	        
			// When validation fails, nothing is saved and Success is returned.
			if (ValidatePageControls())
				{
				ILog plog= (ILog) CompList.GetByID(m_Log);
				if (plog != null)
					{
					IInspection insp = (IInspection) CompList.GetByID(m_PlanInsp);
					if (insp != null)
						{
						// If neither OnLogAdd nor OnLogChange set the flag, no add or update runs,
						// res stays successful, and the view is still closed below.
						if (this.GetStateValue(m_STATE_IsAddNotUpdate) != null)
							{
							bool bIsAddNotUpdate = (bool) this.GetStateValue(m_STATE_IsAddNotUpdate);
							if (!bIsAddNotUpdate)
								{
								res += UpdateEventLog(plog, insp); 
								}
							else
								{
								res += AddEventLog(plog, insp);
								}
							}
						}
	                
					// On success the flag is cleared so a later save cannot reuse the old choice,
					// and the modal view closes naming UpdateEventLogGrid with an empty argument
					// array.
					if (res.IsSuccess)
						{
						this.ClearStateValue(m_STATE_IsAddNotUpdate);
						this.CloseModalView("UpdateEventLogGrid", new object[0]);
						}
					}
				}
			return res;
			}
		public Result UpdateEventLogGrid(params object[] obj)
			{
			Result res = Result.Success;
			
			// The whole inspection is reloaded, then the grid state found by the partial name
			// "gEventLog" is refreshed, so the grid shows the reloaded log rows.
			IInspection insp = (IInspection)this.CompList.GetByID(m_PlanInsp);
			if (insp != null)
				{
				res += insp.LoadByKey();
				if (res.IsSuccess)
					{
					GridState gs1 = (GridState)this.GetControlValueContaining("gEventLog");
					if (gs1 != null)
						gs1.Refresh(true);
					}
				}
			return res;
			}
		public Result AddEventLog(ILog eventlog, IInspection insp)
			{
			Result res = Result.Success;
			// Before AddLog, the new log is linked to the current inspection and its planning
			// application by copying their keys.
			eventlog.Inspection.InspectionKey = insp.InspectionKey;
			eventlog.PlanningApplication.PlanningApplicationKey = insp.PlanningApplication.PlanningApplicationKey;
			res += eventlog.AddLog();
			return res;
			}
		public Result UpdateEventLog(ILog eventlog, IInspection insp)
			{
			Result res = Result.Success;
			// Writes the shared log component in the state OnLogChange loaded it into.
			res += eventlog.UpdateLog();
			return res;
			}
		public Result OnCloseLogGrid()
			{
			Welririx.Core.Result res = Result.Success;

			// false is passed both as the first argument and as the single value handed back.
			res = this.CloseModalView(false, new object[] { false });
			return res;
			}
		public Result OnLogAdd()
			{
			Result res = Result.Success;
			ILog log = (ILog) CompList.GetByID(m_Log);
			if (log != null)
				{
				// Clearing the shared log component gives the modal window an empty record, and
				// true marks the next save as an add. The 620x436 window is bound to component
				// m_Log.
				res += log.Clear();
				this.SaveStateValue(m_STATE_IsAddNotUpdate, true);
				res += this.OpenModalWindow(this.PagePath + "/PlanInspLogGridUpdate.aspx",620 ,436, m_Log);
				}
			return res;
			}
		public Result OnLogChange(params object[] obj)
			{
			Result res = Result.Success;
			// obj[0] must be the log key as a boxed int. Any other type throws
			// InvalidCastException, and an empty array throws IndexOutOfRangeException.
			if (obj != null)
				{
				ILog log =(ILog) CompList.GetByID(m_Log);
				if (log != null)
					{
					res += log.Clear();
	                
					if (res.IsSuccess)
						{
						log.LogKey = (int)obj[0];
						res += log.LoadByKey();
						}
					if (res.IsSuccess)
						{
						// false here makes OnClickSaveEventLog update the loaded log rather than
						// add a new one.
						this.SaveStateValue(m_STATE_IsAddNotUpdate, false);
						res += this.OpenModalWindow(this.PagePath + "/PlanInspLogGridUpdate.aspx",620 ,436, m_Log);
						}
					}
				}
			return res;
			}
		public Result OnLogDelete()
			{
			Result res = Result.Success;
			// Deletion uses a freshly created log component, so the shared m_Log record used by
			// the edit window is left alone.
			ILog log =(ILog) this.NewComponent("Welririx.CDR.Planning.Log");
			// Resolves "gEventLog" to its full client ID through m_GridNamesList. The result is
			// null when no registered ID ends with that name.
			string strGridLog = GetGridID("gEventLog");
			if (strGridLog != null)
				{
				Object gridLogVal = this.GetControlValue(strGridLog);
				if (gridLogVal is GridState)
					{
					ArrayList arKeys = ((GridState)gridLogVal).DeletedKeys;
					// A delete happens only when exactly one key is marked as deleted. With zero
					// or several keys the delete is skipped, but the inspection is still reloaded
					// and the grid refreshed below.
					if (arKeys.Count == 1)
						{
						string key;
						key = arKeys[0].ToString();
						try
							{
							// The key string goes through the int TypeConverter, so "42" gives
							// LogKey 42. Text that fails to parse is caught and returned as an
							// UnKnownError result.
							log.LogKey = (int)TypeDescriptor.GetConverter(typeof(int)).ConvertFromString(key);
							}
						catch (Exception ex)
							{
							res = new Result((long)UserExceptions.UnKnownError, ResultSeverity.Error, ex.Message, ex);
							}
						// Keys of 1 or less are never deleted. Delete's result replaces res rather
						// than being combined into it.
						if (res.IsSuccess && log.LogKey > 1)
							{
							res += log.LoadByKey();
							if (res.IsSuccess)
								{
								res = log.Delete();
								}
							}
						}
					IInspection insp =(IInspection) CompList.GetByID(m_PlanInsp);
					// The reload and refresh run whether or not a delete happened, but only when
					// InspectionKey is above 1.
					if (insp != null && insp.InspectionKey > 1)
						{
						res += insp.LoadByKey();
						GridState gs1 = (GridState)this.GetControlValue(strGridLog);
						if (gs1 != null)
							gs1.Refresh(true);
						}
					}
				}
			return res;
			}
		#endregion

		///////////////////////////////////////////////////////////
		#region Utility methods
		///////////////////////////////////////////////////////////
		private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
			{
			// Returns the value of the first cell whose column Bind equals sBind, taken from the
			// single added or updated row. It returns "" when the grid can't be resolved, the row
			// count is not exactly 1, or no column matches. Cells whose column ID is null are
			// skipped.
			string sReturnValue = "";
			string sGridID = "";
	                
			if (sGridName != null && sGridName.Length > 0)
				{
				sGridID = this.GetGridID(sGridName);
				if (sGridID != null)
					{
					GridState gstate = this.GetControlValue(sGridID) as GridState;
					if (gstate != null)
						{
						GridState.GridRowCollection gridRows = null;

						if (nActionFlag == m_nActionAdd)
							gridRows = gstate.AddedRows;
						else
							gridRows = gstate.UpdatedRows;

						if (gridRows.Count == 1)
							{
							foreach (GridState.GridCell gCell in gridRows[0].Cells)
								{
								if (gCell.Column.ID != null)
									{
									if (gCell.Column.Bind.CompareTo(sBind) == 0)
										{
										sReturnValue = gCell.Value.ToString();
										break;
										}
									}
								}
							}
						}
					}
				}
			return sReturnValue;
			}

		private string GetGridID(string sGridID)
			{
			string sGridName = "";

			// Matching is by suffix: for "gEventLog", a client ID such as "ctl00_x_gEventLog"
			// matches. m_GridNamesList must already be set.
			foreach (object g in this.m_GridNamesList)
				{
				sGridName = (string)g;
				if (sGridName.EndsWith(sGridID))
					return sGridName;
				}
			return null;
			}
		private Result SetAccessIdsFromInspType()
			{
			Result res = Result.Success;
			if (ParentDelegate != null)
				{
				// Both delegate properties must come back as non-null strings; otherwise no rights
				// are applied and the grid keeps its current settings.
				string stBaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
				string stAccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
				string sStatusBasePath = "";
				if (stBaseAccessPath != null && stAccessType != null)
					{
					bool bAdd = false;
					bool bUpdate = false;
					bool bDelete = false;
					bool bView = false;

					// Only two access types set a status path. Any other value leaves
					// sStatusBasePath empty, so the status checks use paths that begin at
					// "Add/Status/", "Update/Status/" and so on.
					switch (stAccessType)
						{
						case "InspectionViewer":
							sStatusBasePath = @"CDR/Planning/Status Codes/Inspection/View Inspection/View Log/View Log/";
							break;
						case "InspRecordResult":
							sStatusBasePath = @"CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Log/View Log/";
							break;
						default:
							break;
						}
					IInspection inspApp = (IInspection)CompList.GetByID(m_PlanInsp);
					// Each right needs two paths: the base access path plus "View Log/View
					// Log/<right>", and the status path plus "<right>/Status/" plus the
					// application's status code. Without an inspection, all four flags stay false.
					if (inspApp != null)
						{
						// Add 
						bAdd = this.CurrentUser.HaveAccRight(stBaseAccessPath + "View Log/View Log/Add", sStatusBasePath + "Add/Status/" + inspApp.PlanningApplication.PlanApplicationStatus.Code);
						// Update
						bUpdate = this.CurrentUser.HaveAccRight(stBaseAccessPath + "View Log/View Log/Update", sStatusBasePath + "Update/Status/" + inspApp.PlanningApplication.PlanApplicationStatus.Code);
						// Delete
						bDelete = this.CurrentUser.HaveAccRight(stBaseAccessPath + "View Log/View Log/Delete", sStatusBasePath + "Delete/Status/" + inspApp.PlanningApplication.PlanApplicationStatus.Code);
						// View
						bView = this.CurrentUser.HaveAccRight(stBaseAccessPath + "View Log/View Log/View Log", sStatusBasePath + "View/Status/" + inspApp.PlanningApplication.PlanApplicationStatus.Code);
						}
					// The grid is first looked for by its decorated name and configured directly.
					// If it isn't found, its GridState is looked up inside contained visuals, and
					// the "_Outer" wrapper is shown or hidden instead.
					Welririx.UI.Web.Controls.Grid gEventLog = (Welririx.UI.Web.Controls.Grid)this.FindControl(this.GetDecoratedName("gEventLog"));
					if (gEventLog != null)
						{
						gEventLog.CanAdd = bAdd;
						gEventLog.CanEdit = bUpdate;
						gEventLog.CanDelete = bDelete;
						res += this.ShowControl(this.GetDecoratedName("gEventLog"), bView);
						}
					else
						{
						// Check if grid is in ContainedVisual
						GridState gEventLog_state = this.GetControlValContaining<GridState>(this.GetDecoratedName("gEventLog")); 
						if (gEventLog_state != null)
							{
							gEventLog_state.CanAdd = bAdd;
							gEventLog_state.CanEdit = bUpdate;
							gEventLog_state.CanDelete = bDelete;
							res += this.ShowControl(this.GetDecoratedName("gEventLog") + "_Outer", bView);
							}
						}
					}
				}
			return res;
			}

		protected override Welririx.Core.Result LoadPrimaryComponent()
			{
			Result res = Result.Success;

			IInspection insp = (IInspection) CompList.GetByID(m_PlanInsp);
			if (insp != null)
				{
				insp.Clear();
				// PrimaryKey must hold a boxed Int32, or the cast throws. There is no above-1
				// check here, unlike InitView.
				insp.InspectionKey = (Int32)this.PrimaryKey;
				res = insp.LoadByKey();
				GridState gridLog = (GridState)this.GetControlValueContaining("gEventLog");
				if (gridLog != null)
					{
					gridLog.Refresh(true);					
					}
				}
			if (res.IsSuccess)
				{
				// Rights are applied only after a successful load, because they read the loaded
				// application's status. Their result replaces res.
				res = SetAccessIdsFromInspType();
				}
			return res;
			}
		#endregion
		///////////////////////////////////////////////////////////
		#region New Construction
		///////////////////////////////////////////////////////////
		public PlanInspLogGridApplet()
			{}
		#endregion

		///////////////////////////////////////////////////////////
		}
	}

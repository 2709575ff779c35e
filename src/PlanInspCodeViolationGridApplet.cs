/*
 * Shows and edits the code violations of one inspection. That inspection is held in the component
 * list under the "Inspection" ID, and InitView or InitViewEx loads it by key. InitViewEx and
 * InitialLoad record the client IDs of the applet's grids in a list that is kept in state between
 * requests. Other methods look a grid up in that list by the end of its name. Add and change
 * requests open a child applet whose close callback, LoadCode, reloads the violations and
 * refreshes the grid. Delete and the bulk status update work on the grid state directly and then
 * reload the inspection. Add, edit, delete and view rights come from the parent delegate's
 * BaseAccessPath and AccessType together with the planning application's status code.
 */
using System;
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.User;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{
    public class PlanInspCodeViolationGridApplet : ContainedVisualApplet
    {
        #region Const and struct

        /// <summary>
        /// Component-list ID of the inspection. Every CompList.GetByID call here uses it, and
        /// PlanCVTypePopup also passes it as an argument to the type popup.
        /// </summary>
        private const string m_PlanInsp = "Inspection";
        /// <summary>
        /// Numeric result codes for the Result objects built in RefreshComplist and DisplayMessage.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long NOTBEGINTransaction = 0;
            public static long FAILEDOperation = 1;
            public static long UNABLEToReadResource = 2;
            public static long NULLComplist = 3;
        }

        // for manage mode

        private const int m_nActionAdd = 1;
        /// <summary>
        /// GetGridCellData treats any flag other than m_nActionAdd as an update and reads
        /// UpdatedRows.
        /// </summary>
        private const int m_nActionUpd = 2;
        /// <summary>
        /// State key under which m_GridNamesList is saved, read back and cleared.
        /// </summary>
        private const string m_GridNames = "GridNames"; // grid name list for manage mode only
        
        #endregion

        #region Member variable

        /// <summary>
        /// Client IDs of grids found in this applet, which GetGridID searches by suffix.
        /// SetDefaultValues creates it empty and RetrieveStateSettings replaces it with the stored
        /// list. The Add calls in InitViewEx and InitialLoad are skipped while it is null.
        /// </summary>
        private ArrayList m_GridNamesList;
        #endregion

        #region Page bind variable
        protected override string PageUrl
        {
            get
            {
                // The user control's path is built relative to PagePath.
                return PagePath + "/PlanInspCodeViolationGrid.ascx"; ;
            }
        }
        protected string SessionPopupSource 
        {
            get
            {
                // Session key for the popup source. The applet's InstanceId prefix keeps two
                // instances of this applet from overwriting each other's entry.
                return VContext.InstanceId + "_SOURCE";
            }
        }

        #endregion

        #region Page override method

        /// <summary>
        /// The grid-name list is created whatever the base returns, but the inspection is
        /// registered in CompList only when the base call succeeds.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            m_GridNamesList = new ArrayList();

            if (result.IsSuccess)
            {
                CompList.Add("Welririx.CDR.Planning.Inspection", m_PlanInsp);
            }
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the saved grid names together with the base state.
            ClearStateValue(m_GridNames);
        }
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            // Replaces the list made in SetDefaultValues with the one kept in state, which may be
            // null if nothing was saved.
            m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);
            return result;
        }
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
            // Saves the list on every save, final or not.
            SaveStateValue(m_GridNames, m_GridNamesList);
        }

        // Pop up applet

        public override Result InitView(object key)
        {
            Result result = Result.Success;
            result = base.InitView(key);
            if (result.IsSuccess)
            {
                // Only an Int32 key above 1 loads an inspection. A key of 0 or 1, a null key or a
                // key of another type (such as a long) leaves the component as it is.
                if (key != null && key is Int32 && (Int32)key > 1)
                {
                    // cleanup the complist first or else the cache of the apcomponent will 
                    // not reload into the collection if loaded again
                    IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                    Insp.Clear();
                    Insp.InspectionKey = (Int32)key;
                    result = Insp.LoadByKey();
                }
            }
            return result;
        }

        // User Controller Container

        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;
            result = base.InitViewEx(key, ucc);
            if (result.IsSuccess)
            {
                // Only two levels are searched: the container's direct children and their direct
                // children. A grid nested deeper is not recorded.
                if (ucc.Controls.Count > 0)
                {
                    foreach (Control ctlTop in ucc.Controls)
                    {
                        foreach (Control ctl in ctlTop.Controls)
                        {
                            if (ctl != null)
                            {
                                Grid GridControl = ctl as Grid;
                                if ((GridControl != null) && (m_GridNamesList != null) &&
                                    (GridControl.ClientID.Length > 0))
                                {
                                    // ClientID carries the naming-container prefix. This is why
                                    // GetGridID later matches "gInspCodeViols" against the end of
                                    // the stored name.
                                    m_GridNamesList.Add(GridControl.ClientID.ToString());
                                }
                            }
                        }
                    }
                }

                // Same rule as InitView: the inspection is reloaded only for an Int32 key greater
                // than 1.
                if (key != null && key is Int32 && (Int32)key > 1)
                {
                    // cleanup the complist first or else the cache of the apcomponent will 
                    // not reload into the collection if loaded again
                    IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                    Insp.Clear();
                    Insp.InspectionKey = (Int32)key;
                    result = Insp.LoadByKey();
                }
            }

            return result;
        }

        #endregion

        #region Page event

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();

            Int32 nParentAppletID = ParentDelegate.AppletID;

            // get the gridname
            Grid gGrid = (Grid)FindControl("gInspCodeViols");
            // Here the grid is found by its plain ID. When found, the access rights are applied
            // first and then its client ID is added, so GetGridID can resolve it on later
            // requests.
            if (gGrid != null)
            {
                // set up the buttons
                result += SetAccessIdsFromInspType();

                if ((m_GridNamesList != null) && (gGrid.ClientID.Length > 0))
                {
                    m_GridNamesList.Add(gGrid.ClientID.ToString());
                }
            }
             

            return result;
        }

        /// <summary>
        /// No validation of its own; the base result is returned as is.
        /// </summary>
        public override Result OnValidate()
        {
            Result result = Result.Success;
            result = base.OnValidate();
            return result;
        }

        #endregion

        /// <summary>
        /// Opens the code violation type popup for the loaded inspection's type.
        /// </summary>
        public Result PlanCVTypePopup()
        {
            Result result = Result.Success;

            IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
            if (Insp != null)
            {
                // Stores which control started the popup, so that PopupClosed can write the chosen
                // key back to that control.
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                result = CallChildApplet("Welririx.CDR.Planning.PlanCodeViolationTypePopupApplet", new EventDelegate(PopupClosed),
                    true, m_PlanInsp, Insp.InspectionType.InspectionTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load Inspection component.");
            }

            return result;
        }

        /// <summary>
        /// Close callback of the type popup. It expects a GridState as info[0]. It returns Success
        /// without changing anything when info is empty, info[0] is not a GridState, no source was
        /// stored or nothing was selected.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            //Get the source id
            if (info != null && info.Length > 0)
            {
                if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                {
                    String strSourceID = (String)VContext.Session[SessionPopupSource];
                    // The session entry is removed as soon as it is read, so a later popup cannot
                    // reuse a stale source.
                    VContext.Session.Remove(SessionPopupSource);


                    GridState gridState = info[0] as GridState;
                    if (gridState.SelectedKey != null)
                    {
                        return SetControlValue(strSourceID, Converter.CastToString(gridState.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        #region CodeViolation

        /// <summary>
        /// Builds one violation from the single added or updated grid row, found through
        /// GetGridCellData. For an update it first loads the existing record by the key in the row;
        /// for an add it attaches the new record to the loaded inspection. Each later step runs
        /// only while the result is still a success, so Add or Update is called only when both
        /// dates convert.
        /// </summary>
        private Result DoAddOrUpdateCodeViolation(int nAction)
        {
            Result result = Result.Success;
            IInspectionCodeViolation CVNew = (IInspectionCodeViolation)NewComponent("Welririx.CDR.Planning.InspectionCodeViolation");
            String sGridID = "gInspCodeViols";
            IInspection Insp;

            Insp = (IInspection)CompList.GetByID(m_PlanInsp);
            if (Insp != null)
            {
                if (nAction == m_nActionUpd)
                {
                    // update an existing record

                    string strInspCodeViolationKey = GetGridCellData("InspectionCodeViolationKey", sGridID, nAction);

                    System.ComponentModel.TypeConverter converterInspCVKey = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Int32));
                    CVNew.InspectionCodeViolationKey = (Int32)converterInspCVKey.ConvertFromString(strInspCodeViolationKey);
                    CVNew.LoadByKey();
                    
                }
                else
                {
                    CVNew.Inspection = Insp;
                    CVNew.Inspection.LoadByKey(); // attach to a new session
                }

                // Get the Violation Code
                ((IComponentCode)CVNew.CodeViolation).Code = GetGridCellData("CodeViolation.Code", sGridID, nAction);

                // violation date
                string strViolDate = GetGridCellData("ViolationDateTime", sGridID, nAction);
                try
                {
                    // A date that fails to convert becomes a Critical result with code 1004 and
                    // the exception's message, and the status, location, comments and save steps
                    // are then skipped.
                    CVNew.ViolationDateTime = (DateTime)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strViolDate);
                }
                catch (Exception ex)
                {
                    result = new Result(1004,
                        ResultSeverity.Critical, ex.Message, ex);
                }
                // Set the status
                if(result.IsSuccess)
                { 
                    ((IComponentCode)CVNew.ViolationStatus).Code = GetGridCellData("ViolationStatus.Code", sGridID, nAction);
                }

                // status date
                if(result.IsSuccess)
                { 
                    string strStatDate = GetGridCellData("StatusDateTime", sGridID, nAction);
                    try
                    {
                        CVNew.StatusDateTime = (DateTime)System.ComponentModel.TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strStatDate);
                    }
                    catch (Exception ex)
                    {
                        result = new Result(1004,
                            ResultSeverity.Critical, ex.Message, ex);
                    }
                }
                if (result.IsSuccess)
                {

                    CVNew.Location = GetGridCellData("Location", sGridID, nAction);
                    CVNew.Comments = GetGridCellData("Comments", sGridID, nAction);
                }
                if (result.IsSuccess)
                {
                    // Update
                    if (nAction == m_nActionUpd)
                    {
                        // Update record
                        result = CVNew.Update();
                    }
                    else
                    {
                        // Add new record
                        result = CVNew.Add();
                    }
                }
                // The inspection is reloaded whether the save succeeded or not, with the same
                // key-above-1 rule as InitView.
                if (Insp.InspectionKey > 1)
                {
                    Insp.LoadByKey();
                }
            }
            return result;
        }



        #region CodeViolation trigger

        /// <summary>
        /// Opens the code violation applet in add mode, passing the add flag, the inspection key
        /// and "Add". LoadCode runs when the child closes.
        /// </summary>
        public Result OnCodeViolationAdd()
        {
            Result result = Result.Success;
            try
            {
                IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                if (Insp != null)
                {
                    result = CallChildApplet("Welririx.CDR.Planning.PlanInspCodeViolationApplet",
                        new EventDelegate(LoadCode), m_nActionAdd, Insp.InspectionKey, "Add");
                }

            }
            catch (Exception exp)
            {
                // An exception is shown in an error box. If CallChildApplet itself throws, the
                // method still returns Success.
                OpenErrorBox(exp);
            }
            return result;
        }

        /// <summary>
        /// Close callback of the add/change applet. keys[0] must be a bool that tells whether the
        /// child saved. Only then is the inspection's violation collection reloaded and the grid
        /// refreshed. The result stays Success whatever Load does.
        /// </summary>
        public Result LoadCode(params object[] keys)
        {
            Result result = Result.Success;
            bool IsOk = (bool)keys[0];
            if (IsOk)
            {
                String gridName = "gInspCodeViols";
                // The grid state is found by a control-value name containing "gInspCodeViols", not
                // by an exact name.
                GridState gstate = (GridState)GetControlValueContaining(gridName);
                if (gstate != null)
                {
                    // Add or Update Complist and recordnav
                    IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);

                   ((IReadOnlyComponentCollection)Insp.InspectionCodeViolations).Load();


                    // refresh the grid
                    gstate.Refresh(true);
                }
            }
            return result;
        }

        /// <summary>
        /// Same as OnCodeViolationAdd, but passes the row key in place of the action flag and
        /// "Update" as the mode.
        /// </summary>
        public Result OnCodeViolationChange(Object key)
        {
            Result result = Result.Success;
            try
            {
                IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                if (Insp != null)
                {
                    result = CallChildApplet("Welririx.CDR.Planning.PlanInspCodeViolationApplet",
                        new EventDelegate(LoadCode), key, Insp.InspectionKey, "Update");
                }
               
            }
            catch (Exception exp)
            {
                OpenErrorBox(exp);
            }
            return result;

        }

        #endregion CodeViolation trigger


        #region CodeViolation trigger

        /// <summary>
        /// Deletes a row only when the grid reports exactly one deleted key. With zero or several
        /// keys nothing is deleted, but the inspection is still reloaded.
        /// </summary>
        public Result OnCodeViolationDelete()
        {
            Result result = Result.Success;
            IInspectionCodeViolation CVNew =
                (IInspectionCodeViolation)NewComponent("Welririx.CDR.Planning.InspectionCodeViolation");
            // Resolves the decorated grid name through the recorded grid list.
            string gridID = GetGridID("gInspCodeViols");

            if (gridID != null)
            {
                object obj = GetControlValue(gridID);
                if (obj is GridState)
                {
                    ArrayList delKeys = ((GridState)obj).DeletedKeys;
                    String strInspCVKey;
                    if (delKeys.Count == 1)
                    {
                        strInspCVKey = delKeys[0].ToString();

                        System.ComponentModel.TypeConverter converterInspCVKey = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Int32));
                        try
                        {
                            CVNew.InspectionCodeViolationKey = (Int32)converterInspCVKey.ConvertFromString(strInspCVKey);
                        }
                        catch (Exception ex)
                        {
                            result = new Result(1004,
                                ResultSeverity.Critical, ex.Message, ex);
                        }

                        // A key of 1 or below is not loaded or deleted, the same threshold the
                        // inspection uses.
                        if (result.IsSuccess && CVNew.InspectionCodeViolationKey > 1)
                        {
                            // Delete
                            result = CVNew.LoadByKey();
                            if (result.IsSuccess)
                            {
                                result = CVNew.Delete();
                            }
                        }
                    }

                    // Reloads the inspection so its violation collection matches the database
                    // after the delete.
                    IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                    if (Insp != null && Insp.InspectionKey > 1)
                    {
                        Insp.LoadByKey();
                    }


                }
            }

            return result;
        }

        #endregion CodeViolation trigger

        #endregion CodeViolation

        #region Update Code Violation
        /// <summary>
        /// Open to select status code of the Code Violation
        /// </summary>
        /// <returns></returns>
        public Result OnClickUpdateStatus()
        {
            Result result = Result.Success;

            // Here the grid state is found by GetDecoratedName, not through GetGridID.
            GridState GridStateUpdate = GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
            // At least one row must be selected. Otherwise the localized "GridEntryMustBeSelected"
            // text is set as a validation message on the grid and no applet opens.
            if (GridStateUpdate != null && GridStateUpdate.SelectedRows.Count > 0)
            {
                // UpdateCodeViolationStatus runs when the status applet closes.
                result = CallChildApplet("Welririx.CDR.Planning.PlanUpdateCodeViolationStatusApplet", 
                    new EventDelegate(UpdateCodeViolationStatus));
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gInspCodeViols"));
            }
            return result;
        }

        /// <summary>
        /// Event to update the selected code violation with status key, status date and comments
        /// </summary>
        /// <param name="obj">object is passed by Applet Status Code with Update Status Code,
        /// Status date and Comments
        ///   Obj[0] - StatKey or "", Obj[1] - StatDate or DateTime.minvalue, Obj[2] - Comments or ""</param>
        /// <returns></returns>
        public Result UpdateCodeViolationStatus(params object[] obj)
        {
            // Each selected violation is loaded fresh by its key and the supplied values are
            // applied. The loaded violations are gathered in a new collection, saved in one bulk
            // call, and then the inspection and grid are refreshed. obj is expected to hold the
            // status code, the status date and the comments, in that order.
            Result result = Result.Success;

            if (obj != null && obj.Length > 0)
            {
                GridState GridStateUpdate = GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
                if (GridStateUpdate != null && GridStateUpdate.SelectedRows.Count > 0 )
                {
                    GridState.GridRowCollection gridRows = GridStateUpdate.SelectedRows;

                    IInspectionCodeViolationCollection InspCVs =
                        (IInspectionCodeViolationCollection)NewComponent("Welririx.CDR.Planning.InspectionCodeViolationCollection", ((User)CurrentUser));
                    if (InspCVs != null)
                    {

                        foreach (GridState.GridRow gRow in gridRows)
                        {
                            GridState.GridCell SelectedCell = gRow.Cells.GetByInternalColumnID("InspectionCodeViolationKey");
                            // Stops at the first row whose key cell is not bound to
                            // InspectionCodeViolationKey, or once any earlier load has failed.
                            // Rows collected before the stop are still saved if the result is a
                            // success.
                            if (!result.IsSuccess || !SelectedCell.Column.Bind.Equals("InspectionCodeViolationKey"))
                            {
                                break;
                            }

                            // load the complist since the gridstate have modified the db transaction
                            // don't change to use the Load() as can't sort for the update after the first update
                            IInspectionCodeViolation InspCV =
                                (IInspectionCodeViolation)NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", ((User)CurrentUser));
                            if (InspCV != null)
                            {
                                InspCV.InspectionCodeViolationKey = Converter.CastToInt(SelectedCell.Value);
                                result += InspCV.LoadByKey();

                                if (result.IsSuccess)
                                {
                                    String sStatCode = Converter.CastToString(obj[0]);
                                    DateTime ddStatDate = (DateTime)obj[1];
                                    String sComments = Converter.CastToString(obj[2]);
                                    // A value equal to its NullDefault default counts as not
                                    // supplied and keeps the record's current value.
                                    if (!sStatCode.Equals(NullDefault.StringDefault))
                                    {
                                        InspCV.ViolationStatus.Code = sStatCode;
                                    }

                                    if (!ddStatDate.Equals(NullDefault.DateTimeDefault))
                                    {
                                        InspCV.StatusDateTime = ddStatDate;
                                    }

                                    if (!InspCV.Comments.Equals(NullDefault.StringDefault))
                                    {
                                        if (!sComments.Equals(NullDefault.StringDefault))
                                        {
                                            // Double breaks in the existing text are collapsed to
                                            // single ones, then the new text is added after a
                                            // double break, so a double break only separates
                                            // entries. For example, "a<br><br>b" plus "c" gives
                                            // "a<br>b<br><br>c".
                                            InspCV.Comments = InspCV.Comments.Replace("<br><br>", "<br>") + "<br><br>" + sComments;
                                        }
                                    }
                                    else
                                    {
                                        // When the record has no comments yet, the supplied
                                        // comments replace them, even if they are the default too.
                                        InspCV.Comments = sComments;
                                    }

                                    InspCVs.Add(InspCV);
                                }
                            }
                        }
                        if (result.IsSuccess)
                        {
                            // The bulk update runs only when every processed row loaded
                            // successfully.
                            result += InspCVs.ManageBulkUpdateCodeViolation();

                            // Refresh the Grid
                            if (result.IsSuccess)
                            {
                                result += RefreshGrids(GridStateUpdate);
                            }
                        }
                    }

                }
            }
            return result;
        }

        #endregion Update Code Violation

        #region Update Grids
        /// <summary>
        /// Callback form that ignores its arguments and refreshes the code violation grid when its
        /// state is found.
        /// </summary>
        public Result ReloadInspectionsGrid(params object[] keys)
        {
            Result result = Result.Success;
            GridState grdCodeViolationState = GetControlValue(GetDecoratedName("gInspCodeViols")) as GridState;
            if (grdCodeViolationState != null)
            {
                result = RefreshGrids(grdCodeViolationState);
            }
            return result;
        }

        /// <summary>
        /// The component list is reloaded before the grid, so the grid binds to fresh data. A
        /// failed reload skips the grid refresh.
        /// </summary>
        private Result RefreshGrids(GridState grdCodeViolationState)
        {
            Result result = Result.Success;

            // update the comp list first
            result += RefreshComplist();

            if (result.IsSuccess)
            {
                // refresh the grid
                result += grdCodeViolationState.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Reloads the inspection in place. An inspection key of 1 or below is left alone with a
        /// Success result, while a missing component gives a NULLComplist error.
        /// </summary>
        private Result RefreshComplist()
        {
            Result result = Result.Success;

            IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
            if (Insp != null)
            {
                if (Insp.InspectionKey > 1)
                {
                    // The key is saved before Clear and set back afterwards, so that LoadByKey
                    // reloads the same inspection. For example, key 42 is cleared, set again to 42
                    // and loaded.
                    int oldKey = Insp.InspectionKey;
                     
                    // cleanup the complist first or else the cache of the apcomponent will 
                    // not reload into the collection if loaded again
                    result += Insp.Clear();

                    if (result.IsSuccess)
                    {
                        Insp.InspectionKey = oldKey;
                        result += Insp.LoadByKey();
                    }
                }
            }
            else
            {
                result += new Result(ResultCodesApplet.NULLComplist,
                    ResultSeverity.Error, "Unable to retrive Inspection object from the complist in RefreshComplist()");
            }

            return result;
        }

        #endregion Update Grids

        #region DisplayMessage

        ///
        /// For general use of the display message use
        ///		p_strControlID = empty string;
        /// else for a specific control to "Set Validation Message" which specifies control
        ///		p_strControlID = control ID, e.g. "PlanInspector"
        ///
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            // Loads the localized text for p_strMsgID. When p_strControlID equals
            // NullDefault.StringDefault the text goes to an OK message box; otherwise it is sent
            // as a validation message for that control. p_strControlID must not be null, since
            // Equals is called on it.
            Result result = Result.Success;

            string strMsg = NullDefault.StringDefault;
            result += Strings.LoadLocalString(
               ref strMsg, this, p_strMsgID);

            if (result.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(strMsg, CmdShowMessageBox.MessageBoxType.OK);
                }
                else
                {
                    result += Page.AddCommand(
                        new CmdSetValidationMsg(p_strControlID, strMsg)
                        );
                }
                // A failure while showing the text adds a FAILEDOperation error to the result.
                if (!result.IsSuccess)
                {
                    result += new Result(this,
                        ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error,
                        "DisplayMessage() failed.");
                }
            }
            else
            {
                // A failure to read the resource adds an UNABLEToReadResource error and shows
                // nothing.
                result += new Result(this,
                       ResultCodesApplet.UNABLEToReadResource,
                       ResultSeverity.Error,
                       "Unable to read resource file in DisplayMessage().");
            }
            return result;
        }

        #endregion DisplayMessage

        #region GridName bind method

        /// <summary>
        /// Returns the text of the cell whose column Bind equals sBind, taken from the only added
        /// row (add flag) or the only updated row (any other flag). It returns "" when the name is
        /// empty, the grid state is not found, the row collection does not hold exactly one row or
        /// no column matches. For example, two updated rows give "".
        /// </summary>
        private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
        {
            string CellData = "";
            string gridID = "";
            if ((sGridName != null) && (sGridName.Length > 0))
            {
                gridID = GetGridID(sGridName);
                if (gridID != null)
                {
                    GridState gstate = GetControlValue(gridID) as GridState;
                    if (gstate != null)
                    {
                        GridState.GridRowCollection grdrCollection = null;
                        if (nActionFlag == m_nActionAdd)
                        {
                            grdrCollection = gstate.AddedRows;
                        }
                        else
                        {
                            grdrCollection = gstate.UpdatedRows;
                        }

                        if (grdrCollection.Count == 1)
                        {
                            foreach (GridState.GridCell gCell in grdrCollection[0].Cells)
                            {
                                // Columns without an ID are skipped, whatever their Bind.
                                if (gCell.Column.ID != null)
                                {
                                    if (gCell.Column.Bind.CompareTo(sBind) == 0)
                                    {
                                        CellData = gCell.Value.ToString();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return CellData;
        }

        // Since the applet is generic, the grid name will not be able to tell the grid is for
        // retrieve the requester as parcel, violator or application
        // have to decorate the name as the added after the applet is being inited
        // that trigger from the column value changed during the init grid value then 
        private string GetGridID(string sGridID)
        {
            // Returns the first recorded name that ends with sGridID. If none matches, the loop
            // leaves the last name examined, and an empty list gives "". For example, with
            // ["p_gA", "p_gB"], searching "gX" returns "p_gB".
            string gridID = "";
            foreach (object o in m_GridNamesList)
            {
                gridID = o.ToString();
                if (gridID.EndsWith(sGridID))
                {
                    break;
                }
            }
            return gridID;
        }

        #endregion GridName bind method

        /// <summary>
        /// Sets CanAdd, CanEdit and CanDelete on the grid control, and its visibility, from
        /// HaveAccRight with two paths. The first is the parent's base path plus the action; the
        /// second is the status base path plus the action, "/Status/" and the application's status
        /// code. An AccessType other than the two handled cases leaves the status base path empty,
        /// so the second path becomes just "Add/Status/&lt;code&gt;".
        /// </summary>
        private Result SetAccessIdsFromInspType()
        {
            Result result = Result.Success;
            if (ParentDelegate != null)
            {
                // get the access base path
                string strBasePath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string strStatusBasePath = "";
                String strAccessType = (String)GetDelegateProperty(ParentDelegate, "AccessType");
                if (strBasePath != null && strAccessType != null)
                {
                    switch (strAccessType)
                    {
                        case "InspRecordResult":
                            strStatusBasePath = "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Code Violations/View Code Violations/";
                            break;
                        case "InspectionViewer":
                            strStatusBasePath = "CDR/Planning/Status Codes/Inspection/View Inspection/View Code Violations/View Code Violations/";
                            break;
                    }


                    // Unlike InitialLoad, this looks up the grid by its decorated name.
                    Grid gInspCodeViolations = (Grid)FindControl(GetDecoratedName("gInspCodeViols"));
                    Label lblUpdateStatus = (Label)FindControl("lblUpdateStatus");
                    if (gInspCodeViolations != null && lblUpdateStatus != null)
                    {
                        IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);

                        if (Insp != null)
                        {
                            // Add allow
                            gInspCodeViolations.CanAdd = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Add",
                                    strStatusBasePath + "Add/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);
                            // update
                            gInspCodeViolations.CanEdit = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Update",
                                    strStatusBasePath + "Update/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);
                            // delete
                            gInspCodeViolations.CanDelete = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Delete",
                                    strStatusBasePath + "Delete/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);

                            // invisible / visible
                            result += ShowControl(GetDecoratedName("gInspCodeViols"),
                                ((User)CurrentUser).HaveAccRight(
                                strBasePath + "View Code Violations/View Code Violations/View Code Violations",
                                strStatusBasePath + "View/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code));

                            // The update-status label is only hidden here, never shown again.
                            if (!gInspCodeViolations.CanEdit)
                            {
                                lblUpdateStatus.IsVisible = false;
                            }
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Applies the same rights as SetAccessIdsFromInspType, but to the grid's state rather than
        /// the grid control, after the base component load. The update-status label is set visible
        /// or hidden to match CanEdit.
        /// </summary>
        protected override Result LoadPrimaryComponent()
        {

            Result result = base.LoadPrimaryComponent();

            if (ParentDelegate != null)
            {
                // get the access base path
                string strBasePath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string strStatusBasePath = "";
                String strAccessType = (String)GetDelegateProperty(ParentDelegate, "AccessType");
                if (strBasePath != null && strAccessType != null)
                {
                    switch (strAccessType)
                    {
                        case "InspRecordResult":
                            strStatusBasePath = "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Code Violations/View Code Violations/";
                            break;
                        case "InspectionViewer":
                            strStatusBasePath = "CDR/Planning/Status Codes/Inspection/View Inspection/View Code Violations/View Code Violations/";
                            break;
                    }

                    


                    GridState gState = (GridState)GetControlValueContaining("gInspCodeViols");
                    if (gState != null)
                    {
                        IInspection Insp = (IInspection)CompList.GetByID(m_PlanInsp);
                        if (Insp != null)
                        {   
                            // Add allow
                            gState.CanAdd = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Add",
                                    strStatusBasePath + "Add/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);
                            // update
                            gState.CanEdit = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Update",
                                    strStatusBasePath + "Update/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);
                            // delete
                            gState.CanDelete = ((User)CurrentUser).HaveAccRight(
                                    strBasePath + "View Code Violations/View Code Violations/Delete",
                                    strStatusBasePath + "Delete/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code);

                            // invisible / visible
                            result += ShowControl(GetDecoratedName("gInspCodeViols"),
                                ((User)CurrentUser).HaveAccRight(
                                strBasePath + "View Code Violations/View Code Violations/View Code Violations",
                                strStatusBasePath + "View/Status/" + Insp.PlanningApplication.PlanApplicationStatus.Code));

                            // The label is changed only when a control value with a name ending in
                            // "lblUpdateStatus" is found.
                            String sLabelName = GetControlName("lblUpdateStatus");
                            if (!sLabelName.Equals(NullDefault.StringDefault))
                            {
                                if (!gState.CanEdit)
                                {
                                    SetControlAttribute(sLabelName, "Visible", false);
                                }
                                else
                                {
                                    SetControlAttribute(sLabelName, "Visible", true);
                                }
                            }
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Returns the first key in VContext.ControlValues that ends with sName, in the
        /// dictionary's enumeration order, or "" when none does.
        /// </summary>
        private string GetControlName(string sName)
        {
            String sControlName = "";
            IDictionaryEnumerator enumer = VContext.ControlValues.GetEnumerator();
            if (enumer != null)
            {
                while (enumer.MoveNext())
                {
                    if (enumer.Key.ToString().EndsWith(sName))
                    {
                        sControlName = enumer.Key.ToString();
                        break;
                    }
                }
            }
            return sControlName;
        }

    }

}

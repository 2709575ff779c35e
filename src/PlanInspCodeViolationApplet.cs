/*
 * Backs the inspection code-violation pages. It opens either a window for editing one violation or
 * a window for recording many, searches code violations, and saves either the edited violation or
 * one new violation per selected search row. SetDefaultValues registers three components in
 * CompList under the ID constants, and InitView, OnCodeSave and OnClickSearch fetch them back by
 * those IDs, so the defaults must be set first. InitView stores the mode and a page marker in
 * state. InitialLoad reads the marker to run the search when the record window loads, and
 * OnCodeSave reads the mode to choose between bulk add and update. Violations recorded while the
 * window stays open collect in a DataTable kept in state and shown in a second grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
  public class PlanInspCodeViolationApplet : ChildVisualApplet
  {
    #region Variables
    // Strings denoting the names of Components and Columns;
    private const string m_CODEVIOLATIONS = "CodeViolations";
    /// <summary>
    /// CompList ID of the single violation bound to the page; in Add mode its fields act as a
    /// template copied into each new violation.
    /// </summary>
    private const string m_CodeV = "InspectionCodeViolation";
    /// <summary>
    /// CompList ID of the inspection, and also the prefix of the inspection-type common IDs in
    /// OnClickSearch, e.g. "Inspection" + "TypeCodeViolationGroup" gives
    /// "InspectionTypeCodeViolationGroup".
    /// </summary>
    private const string m_Inspection = "Inspection";
    /// <summary>
    /// State key under which InitView stores which window it opened; InitialLoad compares the
    /// stored value to decide whether to search on load.
    /// </summary>
    private string m_SVCURRENTPAGE = NullDefault.StringDefault;
    /// <summary>
    /// State key of the DataTable that collects violations saved while the record window stays
    /// open.
    /// </summary>
    private string m_SVLATESTSAVEDCODEVIOLATIONS = "CodeViolationDataTable";
    #endregion

    #region Result Codes
    /// <summary>
    /// Unique result codes for applet
    /// </summary>
    public struct AppletResultCodes
    {
      /// <summary>
      /// Codes attached to the error Results this applet raises; each failing method picks the one
      /// matching its failure.
      /// </summary>
      public static long FAILEDOperation = 0;
      public static long UNABLEToReadResource = 1;
      public static long NOTFOUNDControl = 2;
      public static long NULLComponent = 3;
    }
    #endregion
    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public PlanInspCodeViolationApplet()
      : base()
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Address of the single-violation edit page, which InitView opens in Update mode.
    /// </summary>
    protected override string PageUrl
    {
      get { return PagePath + "/PlanInspCodeViolation.aspx"; }
    }

    /// <summary>
    /// Session key scoped to this applet instance, so popups from different instances don't share a
    /// source control name; PopupClosed reads it and then removes it.
    /// </summary>
    protected string SessionPopupSource
    {
      get { return VContext.InstanceId + "_SOURCE"; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// OnClose method for applet
    /// </summary>
    public Result OnCloseCondition()
    {
      Result result = Result.Success;

      // Once the components are dropped here, SetDefaultValues must run again before InitView or
      // OnCodeSave can find them by ID.
      CompList.Clear();

      // Action to perform after a pop up closes
      if (VContext.Session[SessionPopupSource] != null)
      {
        // Removes any pending popup source, so a later PopupClosed on this instance finds none and
        // does nothing.
        VContext.Session.Remove(SessionPopupSource);
      }
      result = CloseModalView(true, true);
      return result;
    }

    /// <summary>
    /// base.InitialLoad restores the state values, so the page-marker check has to come after it.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      try
      {
        // this method will retrieve the session state dictionary values placed there from outside this applet
        result = base.InitialLoad();

        // ToUpper makes the comparison case-insensitive. Only the record window, as marked by
        // InitView, triggers a search on load, so its grid starts out filled; a missing marker
        // skips the search.
        if (result.IsSuccess && this.GetStateValue(m_SVCURRENTPAGE) != null && ((string)this.GetStateValue(m_SVCURRENTPAGE)).ToUpper().Equals("PLANINSPRECORDCODEVIOLATIONS"))
        {
          result += OnClickSearch();
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// objKey is the violation key, objInspKey the inspection key and objMode the mode. Both keys
    /// must be boxed ints, or the casts throw and the catch shows an error box. The mode and
    /// inspection key are saved to state before the casts run.
    /// </summary>
    public Result InitView(object objKey, object objInspKey, object objMode)
    {
      Result result = Result.Success;
      try
      {
        SaveStateValue("CurrentMode", objMode);
        SaveStateValue("ApplicationKey", objInspKey);
        int intKey = (int)objKey;
        string strMode = "";
        strMode = objMode.ToString();
        // Relies on SetDefaultValues having registered the inspection; if it is missing, the null
        // dereference is caught below.
        IInspection oInsp = (IInspection)CompList.GetByID(m_Inspection);
        oInsp.InspectionKey=(int)objInspKey;
        result = oInsp.LoadByKey();
        if (result.IsSuccess)
        {

          IInspectionCodeViolation objCodeV = (IInspectionCodeViolation)CompList.GetByID(m_CodeV);
          if (objCodeV != null)
          {
            // Only a key above 1 together with mode "Update" edits an existing row. For example,
            // key 5 with "Update" loads violation 5, while key 1 or any other mode, such as "Add",
            // goes to the record window.
            if (intKey > 1 && strMode == "Update")
            {
              objCodeV.InspectionCodeViolationKey = intKey;
              result = objCodeV.LoadByKey();
              if (result.IsSuccess)
              {
                result = OpenModalWindow(PageUrl, 700, 636, "CodeViolation");
              }

              if (result.IsSuccess)
              {
                // The marker is stored only after the window opened, so a failed open leaves the
                // earlier marker in place.
                SaveStateValue(m_SVCURRENTPAGE, "PLANINSPCODEVIOLATION");
              }
            }
            else
            {
              // Seeds the template's violation time, which RecordViolationCode then copies into
              // each new violation.
              objCodeV.ViolationDateTime = DateTime.Now;
              // Uses += so that a failure here is combined with the result of the inspection load.
              result += OpenModalWindow(PagePath + "/PlanInspRecordCodeViolations.aspx", 886, 886, "Record Code Violations");

              if (result.IsSuccess)
              {
                SaveStateValue(m_SVCURRENTPAGE, "PLANINSPRECORDCODEVIOLATIONS");
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// Removes the variables stored in the State Dictionary
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      // Clears every key this applet writes, including the saved-violation table, so the next
      // opening starts with an empty list and no old marker.
      base.CleanUpStateSettings();
      this.ClearStateValue("CurrentMode");
      this.ClearStateValue("ApplicationKey");
      this.ClearStateValue(m_SVLATESTSAVEDCODEVIOLATIONS);
      this.ClearStateValue(m_SVCURRENTPAGE);
    }

    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;
      try
      {
        // Resets the mode and application key before the base call; InitView later overwrites both
        // with real values.
        SaveStateValue("CurrentMode", "");
        SaveStateValue("ApplicationKey", 1);
        result = base.SetDefaultValues();
        if (CompList != null)
        {
          // Starts from an empty list, so only the components created below end up under the three
          // IDs.
          CompList.Clear();
        }
        IInspection insp = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser);
        IInspectionCodeViolation codev = (IInspectionCodeViolation)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", null, CurrentUser);
        ICodeViolationCollection objCodeViolations = (ICodeViolationCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.CodeViolationCollection", null, CurrentUser);
        // A component that fails to create is left out, and the methods that look it up by ID must
        // cope with its absence.
        if (insp != null)
        {
          CompList.Add(insp, m_Inspection);
        }
        if (codev != null)
        {
          CompList.Add(codev, m_CodeV);
        }

        if (objCodeViolations != null)
        {
          CompList.Add(objCodeViolations, m_CODEVIOLATIONS);
        }
      }
      catch (Exception ex)
      {
        OpenErrorBox(ex);
      }
      return result;
    }

    /// <summary>
    /// On Record Violation Code & Close OnClick event.
    /// </summary>
    public Result OnClickRecordCodeViolationSaveAndClose()
    {
      Result result = Result.Success;
      // Passes the action string that makes RecordViolationCode close the window after saving,
      // instead of keeping it open for more entries.
      result += OnCodeSave("Save&Close");
      return result;
    }

    /// <summary>
    /// Records the violation codes selected in the search grid for the inspection
    /// </summary>
    /// <param name="objPlanInsp"></param>
    /// <param name="objBindedInspViolatedCode"></param>
    /// <param name="sCurrentAction"></param>
    private Result RecordViolationCode(IInspection objPlanInsp, IInspectionCodeViolation objBindedInspViolatedCode, string sCurrentAction)
    {
      // Builds one new violation per selected row of gdSearch from the bound template and checks
      // each with the inspection. It then saves all of them in one bulk call, and either closes
      // the window or shows the saved rows and reselects them. A duplicate stops the whole batch
      // before the bulk save.
      Result result = Result.Success;
      GridState gridState = GetControlValue("gdSearch") as GridState;
      if (gridState != null)
      {
        if (gridState.SelectedRows.Count > 0)
        {
          GridState.GridRowCollection rows = gridState.SelectedRows;

          // Reloads the inspection before the uniqueness checks, and links it to the template only
          // if the load succeeded.
          result += objPlanInsp.LoadByKey();
          if ( result.IsSuccess == true )
          {
            objBindedInspViolatedCode.Inspection = objPlanInsp;
          }
          IInspectionCodeViolationCollection objViolCodes = (IInspectionCodeViolationCollection)NewComponent("Welririx.CDR.Planning.InspectionCodeViolationCollection", CurrentUser);
          if (objViolCodes != null)
          {
            ArrayList saveCodeVioIds = new ArrayList();
            foreach (GridState.GridRow gridRow in rows)
            {
              // Once any step fails, the remaining rows are skipped, and the failed result also
              // blocks the bulk save below.
              if (result.IsSuccess == false)
                break;
              // Inspection Code Violation
              IInspectionCodeViolation insvioCode = (IInspectionCodeViolation)NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", CurrentUser);
              if (insvioCode != null)
              {
                foreach (GridState.GridCell gridCell in gridRow.Cells)
                {
                  if (result.IsSuccess == false)
                    break;
                  // Only the cell bound to "Code" is used; a row without that column adds nothing.
                  string sBind = gridCell.Column.Bind;
                  if (sBind.Equals("Code"))
                  {
                    // Copies the template's values, then sets Inspection and ViolationStatus
                    // directly and overwrites the code with this row's value, so each new
                    // violation shares the template's fields but carries its own code.
                    result += insvioCode.CopyFrom(objBindedInspViolatedCode);
                    insvioCode.Inspection = objBindedInspViolatedCode.Inspection;
                    insvioCode.ViolationStatus = objBindedInspViolatedCode.ViolationStatus;
                    
                    insvioCode.CodeViolation.Code = Converter.CastToString(gridCell.Value);

                    // Asks the inspection whether this violation's location and code pair is
                    // unique.
                    bool bIsUnique = objPlanInsp.CheckForUniqueLocationAndCode(insvioCode);
                    if (bIsUnique == true)
                    {
                      result += objViolCodes.Add(insvioCode);
                    }
                    else
                    {

                      //Build the message
                      string strMessageBody = NullDefault.StringDefault;
                      result += ServerApplication.Strings.LoadLocalString(ref strMessageBody, this, "DuplicateCodeViolation");
                      if (result.IsSuccess == true)
                      {
                        strMessageBody = string.Format(strMessageBody, insvioCode.CodeViolation.Code);
                        result += OpenMessageBox(strMessageBody);
                      }
                      // Returning here skips ManageBulkAddCodeViolation, so violations already
                      // added from earlier rows are not saved either. The message names only the
                      // first duplicate code.
                      return result;
                    }

                    if ( result.IsSuccess == true )
                    {
                      // Collects the saved codes so the same rows can be reselected in the search
                      // grid afterwards.
                      saveCodeVioIds.Add(Converter.CastToString(gridCell.Value));
                    }
                  }
                }
              }
            }

            if (result.IsSuccess)
            {
              // All new violations are written in one call, and only after every row passed the
              // checks.
              result += objViolCodes.ManageBulkAddCodeViolation();

            }
            if (result.IsSuccess)
            {
              if (!sCurrentAction.Equals("Save&Close"))
              {
                // While the window stays open, comments are blanked so the next batch starts
                // without them. The saved rows are appended to the saved-violations grid, and the
                // search selection is restored through a page command.
                objBindedInspViolatedCode.Comments = NullDefault.StringDefault;
                result += SynchronizeCodeViolationDataTable(objViolCodes, objBindedInspViolatedCode.Location);
                if (result.IsSuccess)
                {
                  result = base.Page.AddCommand(new CmdSelectMultipleGridRows(gridState.ID, saveCodeVioIds, false));
                }
              }
              else
              {
                // Save&Close skips the saved-violations grid and closes the window instead.
                result += CloseModalView(true, true);
              }
            }
          }
          else
          {
            result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                                "Null object ReviewProblemCollection in CompList in RecordViolationCode().");
          }
        }
        else
        {
          // An empty selection is reported as a validation message on the search grid rather than
          // as a message box.
          result += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gdSearch"));
        }
      }
      else
      {
        result += new Result(AppletResultCodes.NOTFOUNDControl,ResultSeverity.Error, "Grid State not found in RecordViolationCode()");
      }
      return result;
    }

    /// <summary>
    /// Synchronize the code violation datatable to displays the single recently saved code violation.
    /// No change would have to be made to the grid.
    /// </summary>
    /// <param name="objInspCodeViolations"></param>
    /// <param name="sLocation"></param>
    private Result SynchronizeCodeViolationDataTable(IInspectionCodeViolationCollection objInspCodeViolations, string sLocation)
    {
      // Appends one row per violation in the collection to the saved-violations table, then
      // rebinds gdCodeViolation to it. sLocation is written into every row.
      Result result = Result.Success;
      if (objInspCodeViolations != null)
      {
        DataTable dtReferenceToDataTable = null;
        // The table is kept in state, so each save from the record window adds to the rows shown
        // before; CleanUpStateSettings clears it.
        if (this.GetStateValue(m_SVLATESTSAVEDCODEVIOLATIONS) != null)
        {
          dtReferenceToDataTable = (DataTable)this.GetStateValue(m_SVLATESTSAVEDCODEVIOLATIONS);
        }
        else
        {
          // On the first save, builds the eight-column table and stores it in state before any
          // rows are added.
          dtReferenceToDataTable = new DataTable();

          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedCodeViol", typeof(String)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedCVGrp", typeof(String)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedDescription", typeof(String)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedCodeViolText", typeof(String)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedLocation", typeof(String)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedEffDate", typeof(DateTime)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedExpDate", typeof(DateTime)));
          dtReferenceToDataTable.Columns.Add(new DataColumn("gcSavedRecordCounter", typeof(int)));
          this.SaveStateValue(m_SVLATESTSAVEDCODEVIOLATIONS, dtReferenceToDataTable);
        }
        try
        {
          // The counter continues from the existing row count. For example, with 3 rows already
          // present, two new violations get counters 3 and 4, so the values stay distinct across
          // saves.
          int recordCounter = dtReferenceToDataTable.Rows.Count;
          foreach (IInspectionCodeViolation objInspCodeViol in objInspCodeViolations)
          {
            dtReferenceToDataTable.Rows.Add(new object[] {objInspCodeViol.CodeViolation.Code, 
                            objInspCodeViol.CodeViolation.CodeViolationGroup.Code, 
                            objInspCodeViol.CodeViolation.Description, 
                            objInspCodeViol.CodeViolation.CodeText, 
                            sLocation, 
                            objInspCodeViol.CodeViolation.EffectiveDate, 
                            objInspCodeViol.CodeViolation.ExpireDate, 
                            recordCounter});
            recordCounter++;
          }
          // Binds the whole table, old rows and new ones together.
          result += BindGridToDataTable("gdCodeViolation", ref dtReferenceToDataTable);
        }
        catch (Exception e)
        {
          // A failure while reading a violation's fields is turned into an error Result rather
          // than thrown.
          result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e.Message + " in LoadPaymentBatches().");
        }
      }
      else
      {
        result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error,
                             "Null object InspectionCodeViolationCollection in CompList in SynchronizeCodeViolationDataTable().");
      }
      return result;
    }

    private Result BindGridToDataTable(string strGridID, ref DataTable dtDataSource)
    {
      Result result = Result.Success;

      // Uses the Grid control when it exists in this request. Otherwise it falls back to the grid
      // state found by GetControlValueContaining, and reports an error only if neither is found.
      Grid grid = FindControl(strGridID) as Grid;
      if (grid != null)
      {
        result += grid.AddData(dtDataSource);
      }
      else
      {
        GridState gridState = GetControlValueContaining(strGridID) as GridState;
        if (gridState != null)
        {
          result += gridState.AddData(dtDataSource);
        }
        else
        {
          result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Found null Control " + strGridID + " in BindGridToDataTable().");
        }
      }
      return result;
    }

    /// <summary>
    /// Displays message to the user
    /// </summary>
    /// <param name="p_strMsgID"></param>
    /// <param name="p_strControlID"></param>
    private Result DisplayMessage(string p_strMsgID, string p_strControlID)
    {
      // Loads the localized text by message ID. A control ID equal to NullDefault.StringDefault
      // shows a plain OK box; any other ID places the text as a validation message on that
      // control.
      Result result = Result.Success;
      string message = NullDefault.StringDefault;
      result += ServerApplication.Strings.LoadLocalString(ref message, this, p_strMsgID);
      if (result.IsSuccess)
      {
        if (p_strControlID.Equals(NullDefault.StringDefault))
        {
          result += OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.OK);
        }
        else
        {
          result += base.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, message));
        }
        // Adds a generic failure entry when showing the message itself failed.
        if (!(result.IsSuccess))
        {
          result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
        }
      }
      else
      {
        result += new Result(this, AppletResultCodes.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
      }
      return result;
    }
    /// <summary>
    /// OnSave Event to manage saving the code
    /// </summary>
    /// <returns>RESULT value</returns>
    public Result OnCodeSave(params object[] obj)
    {
      // The first argument, if any, is the action string; RecordViolationCode closes the window
      // only when it is "Save&Close".
      Result result = Result.Success;

      IInspection objPlanInsp = (IInspection)CompList.GetByID(m_Inspection);
      IInspectionCodeViolation objBindedViolatedCode = (IInspectionCodeViolation)CompList.GetByID(m_CodeV);
      // When the inspection is missing or page validation fails, nothing is saved and success is
      // returned.
      if (objPlanInsp != null && ValidatePageControls())
      {
        string strCurrentMode = (string)GetStateValue("CurrentMode");
        string strCurrentAction = NullDefault.StringDefault;

        if (obj != null && obj.Length > 0)
        {
          strCurrentAction = Converter.CastToString(obj[0]);
        }
        
        // The mode comes from InitView. "Add" goes to bulk recording from the search grid, and
        // every other mode updates the single bound violation.
        if (strCurrentMode == "Add")
        {
            result += RecordViolationCode(objPlanInsp, objBindedViolatedCode,strCurrentAction);
        }
        // Strictly an Editing situation
        else
        {
          // Editing uses the same uniqueness test. A clash only shows a message, and the Result
          // stays successful, so the window stays open.
          bool bIsUnique = objPlanInsp.CheckForUniqueLocationAndCode(objBindedViolatedCode);
          if (bIsUnique == true)
          {
            result += UpdateInspectionCodeViolation(objPlanInsp, objBindedViolatedCode);
          }
          else
          {
            OpenMessageBox("Location or Violation is already present for '" + objBindedViolatedCode.CodeViolation.Code + "'");
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Update the inspection code violation
    /// </summary>
    /// <param name="oPlanInsp"></param>
    /// <param name="objCodeV"></param>
    private Result UpdateInspectionCodeViolation(IInspection oPlanInsp,IInspectionCodeViolation objCodeV)
    {
      Result result = Result.Success;

      // The inspection performs the update, and the window closes only when the update succeeded.
      result += oPlanInsp.UpdateInspectionCodeViolation(objCodeV);

      if (result.IsSuccess)
      {
        result += CloseModalView(true, true);
      }


      return result;
    }

    /// <summary>
    /// Handles a lookup popup that returns a GridState. The control named under SessionPopupSource
    /// receives the selected key as a string, and the session entry is removed first so it is used
    /// only once. Calls without a GridState, without a stored source or with no selection change
    /// nothing and succeed.
    /// </summary>
    public Result PopupClosed(params object[] info)
    {
      // Action to perform after a pop up closes
      if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
      {
        string source = (string)VContext.Session[SessionPopupSource];
        VContext.Session.Remove(SessionPopupSource);

        GridState oGrid = info[0] as GridState;
        if (oGrid.SelectedKey != null)
        {

          return SetControlValue(source, Converter.CastToString(oGrid.SelectedKey));
        }
      }
      return Result.Success;
    }

    /// <summary>
    /// OnClickSearch Event handling method for the search Criteria.
    /// </summary>
    public Result OnClickSearch()
    {
      // Builds a list of filters for the code violation collection, loads the collection with it,
      // then refreshes the search grid. Each nested group combines its own tests with
      // Concatinator.Or.
      Result result = Result.Success;
      Result warningResult = Result.Success;
      string strAppId = "CDR.Planning";
      string strColumnbase = "CodeViolation";
      ICodeViolationCollection oCodeVol = (ICodeViolationCollection)CompList.GetByID(m_CODEVIOLATIONS);
      if (oCodeVol != null)
      {
        DBOperativeCollection coll = new DBOperativeCollection();
        if(coll !=null)
        {
          // Always excludes violations that have no code.
          coll.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".Code", ComparisonOperator.IsNot, "null"));

          
          string strCode = Converter.CastToString(GetControlValue("ebCodeViol"));
          string strDescription = Converter.CastToString(GetControlValue("ebDescription"));
          string strCVGrp = Converter.CastToString(GetControlValue("ebCVGroup"));

          // Each of the three text boxes follows the same rule: a value containing % or ? becomes
          // a Like filter with ? turned into _, and any other value an exact match. For example,
          // "EL?2%" becomes Like "EL_2%", while "EL12" becomes Equal "EL12". The initial LessThan
          // is always overwritten.
          if (!strCode.Equals(NullDefault.StringDefault) && strCode.CompareTo("") != 0)
          {
            ComparisonOperator _operator = ComparisonOperator.LessThan;
            if (strCode.IndexOf("%") > -1 || strCode.IndexOf("?") > -1)
            {
              strCode = strCode.Replace("?", "_");
              _operator = ComparisonOperator.Like;
            }
            else
            {
              _operator = ComparisonOperator.Equal;
            }

            coll.Add(new IDOperativeByCommonID(strAppId, strColumnbase +".Code",_operator, strCode));
          }

          if (!strDescription.Equals(NullDefault.StringDefault) && strDescription.CompareTo("") != 0)
          {
            ComparisonOperator _operator = ComparisonOperator.LessThan;
            if (strDescription.IndexOf("%") > -1 || strDescription.IndexOf("?") > -1)
            {
              strDescription = strDescription.Replace("?", "_");
              _operator = ComparisonOperator.Like;
            }
            else
            {
              _operator = ComparisonOperator.Equal;
            }

            coll.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".Description", _operator, strDescription));
          }


          if (!strCVGrp.Equals(NullDefault.StringDefault) && strCVGrp.CompareTo("") != 0)
          {
            ComparisonOperator _operator = ComparisonOperator.LessThan;
            if (strCVGrp.IndexOf("%") > -1 || strCVGrp.IndexOf("?") > -1)
            {
              strCVGrp = strCVGrp.Replace("?", "_");
              _operator = ComparisonOperator.Like;
            }
            else
            {
              _operator = ComparisonOperator.Equal;
            }

            coll.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.Code", _operator, strCVGrp));
          }

          // When the effective-only box is checked, or its decorated name is null, both violations
          // and their groups must be in force today. That means an effective date that is null or
          // on or before today, and an expire date that is null or after today.
          string strEffectiveOnlyID = GetDecoratedName("ckEffectiveOnly");
          if (strEffectiveOnlyID == null || (bool)GetControlValue(strEffectiveOnlyID) == true)
          {
            DBOperativeCollection oWhere = new DBOperativeCollection();
            oWhere.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".EffectiveDate", ComparisonOperator.Is, "null"));
            oWhere.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
            coll.Add(new IDOpNestCollection(oWhere, Concatinator.Or, Concatinator.End));

            DBOperativeCollection oWhere1 = new DBOperativeCollection();
            oWhere1.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".ExpireDate", ComparisonOperator.Is, "null"));
            oWhere1.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
            coll.Add(new IDOpNestCollection(oWhere1, Concatinator.Or, Concatinator.End));

            DBOperativeCollection oWhere2 = new DBOperativeCollection();
            oWhere2.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.EffectiveDate", ComparisonOperator.Is, "null"));
            oWhere2.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
            coll.Add(new IDOpNestCollection(oWhere2, Concatinator.Or, Concatinator.End));

            DBOperativeCollection oWhere3 = new DBOperativeCollection();
            oWhere3.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.ExpireDate", ComparisonOperator.Is, "null"));
            oWhere3.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
            coll.Add(new IDOpNestCollection(oWhere3, Concatinator.Or, Concatinator.End));
          }

          IInspection oInsp = (IInspection)CompList.GetByID(m_Inspection);
          if (oInsp != null)
          {
            string inspName = m_Inspection;
            // Uses the inspection loaded in InitView; its type key selects which violation groups
            // are allowed.
            int inspTypeKey = oInsp.InspectionType.InspectionTypeKey;

            DBOperativeCollection where = new DBOperativeCollection();
            DBOperativeCollection columns = new DBOperativeCollection();

            //Filter Code Violations that belongs Account Holder's Inspection Type via Code Violation Groups
            where.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup." + inspName + "Type." + inspName + "TypeKey", ComparisonOperator.Equal, inspTypeKey));
            columns.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup.CodeViolationGroup.Code")); //Just retrieving one column

            //Effective and Expire Dates of Code Violation Groups
            if (strEffectiveOnlyID == null || (bool)GetControlValue(strEffectiveOnlyID) == true)
            {
              DBOperativeCollection oWhere = new DBOperativeCollection();
              oWhere.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup.EffectiveDate", ComparisonOperator.Is, "null"));
              oWhere.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));
              where.Add(new IDOpNestCollection(oWhere, Concatinator.Or, Concatinator.End));

              DBOperativeCollection oWhere1 = new DBOperativeCollection();
              oWhere1.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup.ExpireDate", ComparisonOperator.Is, "null"));
              oWhere1.Add(new IDOperativeByCommonID(strAppId, inspName + "TypeCodeViolationGroup.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
              where.Add(new IDOpNestCollection(oWhere1, Concatinator.Or, Concatinator.End));
            }


            /*
            Now, retrieve all of the Code Violation Groups filtered by Account Holder's Inspection Type 
            */
            DataSource oCodeVioGrouDataSource = new DataSource();
            if (oCodeVioGrouDataSource != null)
            {
                // Builds a schema joining the type-group link to the inspection type and to the
                // violation group, so the query can filter by type key and return group codes.
                // Schema failures only show a message, and the query still runs.
                SchemaLoader sl = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
                CDBSchema oSchema = null;
                warningResult = sl.GenerateSchemaByCommonID(strAppId, inspName + "TypeCodeViolationGroup." + inspName +"Type", ref oSchema);
                if (!warningResult.IsSuccess)
                    OpenMessageBox("Unable to Generate Schema.");
                warningResult = sl.AddToSchemaByCommonID(strAppId, inspName + "TypeCodeViolationGroup.CodeViolationGroup", ref oSchema);
                if (!warningResult.IsSuccess)
                    OpenMessageBox("Unable to Generate Schema.");

                warningResult = oCodeVioGrouDataSource.Init(oSchema, CurrentUser.GetProvider());
                if (warningResult.IsSuccess)
                {
                    DataSetPager dsp = null;
                    // The result holds the single group-code column, which is read below as
                    // row[0].
                    warningResult = oCodeVioGrouDataSource.Select_AsSingleTable(columns, where, null, ref dsp);
                    where.Clear();//Clear the where clause we are going to use it again

                    // Each returned group code becomes an Equal test, and the tests are grouped so
                    // that a violation matches if its group equals any of them.
                    if (warningResult.IsSuccess && !warningResult.IsNoDataFound)
                    {
                        foreach (DataRow row in dsp.Tables[0].Rows)
                        {
                            string sCode = (string)row[0];
                            
                            where.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.Code", ComparisonOperator.Equal, sCode));
                        }
                        coll.Add(new IDOpNestCollection(where, Concatinator.Or, Concatinator.End));
                    }
                    else //Error accessing data, set the where clause false so the code violations list is empty
                    {
                        coll.Add(new IDOperativeByCommonID(strAppId, strColumnbase + ".CodeViolationGroup.Code", ComparisonOperator.Equal, ""));
                    }




                }
                else
                {
                    // If the data source cannot start, no group filter is added, so the search is
                    // not limited by inspection type.
                    OpenMessageBox("Unable to intialize the data source.");
                }
                

            }

          }
          // Loads with whatever filters were built; when the inspection is missing, the type
          // restriction is skipped as well.
          result = oCodeVol.Load(coll);
          if (result.IsSuccess)
          {
            // The grid is refreshed only after a successful load.
            result += SetCodeViolationTypeGridStateProperty();
          }
        }
      }
      return result;
    }

    /// <summary>
    /// This method will load the grid content from the code violation collection that was returned from the search operation
    /// </summary>
    private Result SetCodeViolationTypeGridStateProperty()
    {
      // Refreshes gdSearch so it reflects the collection just loaded; if the grid state is
      // missing, nothing is refreshed and success is returned.
      Result result = Result.Success;
      GridState gridState = GetControlValue("gdSearch") as GridState;

      if( gridState != null)
      {
        result += gridState.Refresh(true);
      }
      return result;
    }
    #endregion
  }
}

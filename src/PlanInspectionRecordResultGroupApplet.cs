using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Child applet behind the group result page. It records one result, entered once on a template
    /// inspection, against every inspection in a group. When the result calls for it, it opens the
    /// re-inspection or compliance page first. InitView registers the component-list entries that
    /// every handler below looks up: INSPECTION (the template), INSPECTIONS (the group),
    /// m_PlanReInspection, m_PlanComplianceInfo and m_InspectionCodeViolationInfo.
    /// </summary>
    public class PlanInspectionRecordResultGroupApplet : ChildVisualApplet
    {
        public PlanInspectionRecordResultGroupApplet()
            : base()
        {
        }

        /// <summary>
        /// The session popup source key used to store the page that invoked a popup
        /// </summary>
        protected string SessionPopupSource
        {
            // Keyed by applet instance so two open instances do not overwrite each other's popup
            // source in the shared session. PopupClosed consumes and removes it, and so does
            // CleanUpStateSettings.
            get { return this.VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// For getting grid values, I need to have a unique grid value
        /// Since all of the Inspections have their subobject of Code Violation
        /// collection as CodeViolations, I am getting 2 grids with the same
        /// int value as the first grid (getting a grid with the GridInfo...)
        /// So what I do is to add 2 each time to make sure the values are
        /// unique
        /// </summary>
        const string NEXTVAL = "NextVal";

        /// <summary>
        /// This function is to return and save to the state for the different grid values
        /// </summary>
        private int NextGridVal
        {
            // Read-and-advance: each read returns the stored value and stores value + 1. After
            // SetDefaultValues seeds 2, successive reads return 2, 3, 4. Every read consumes a
            // value, so read it once per use. The state must already hold a boxed int, or the cast
            // throws.
            get
            {
                int value = (int)GetStateValue(NEXTVAL);
                SaveStateValue(NEXTVAL, value + 1);
                return value;
            }
        }

        /// <summary>
        /// State variable to denote if there are their any code violations
        /// to display (this will determine whether to display the 
        /// CodeViolation grid or the NoCodeViolations grid - we have
        /// 2 grids so that we don't see an unnecessary grid)
        /// </summary>
        private bool DisplayViolations
        {
            // Unboxed from state with no fallback, so it must be written before it is read.
            // LoadCodeViolationCollection writes false on entry, and InitialLoad calls that before
            // reading this.
            get { return (bool)GetStateValue("bViolations"); }
            set { SaveStateValue("bViolations", value); }
        }
        // End: Members for Code Violations

        // Constant for the message not occurring on success or show description
        // of failure
        const string NOVIOLATION = "Could not find the code violation in the collection.";

        /// <summary>
        /// Method to load all the state settings for this applet
        /// </summary>
        /// <returns>Success/Failure</returns>
        protected override Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }

        /// <summary>
        /// Move implementation to PlanInspectionRecordResultGroupApplet - originally written
        /// in PlanInspectionRecordResultApplet
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clears every state key this applet writes, including CurrentPage, which decides the
            // grid InitialLoad swaps in. It also drops the session popup source, so nothing
            // carries over to a later instance with the same id.
            base.CleanUpStateSettings();
            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(NEXTVAL);
            ClearStateValue(UPDATED);

            VContext.Session.Remove(SessionPopupSource);
        }
        /// <summary>
        /// Method for disabling and enabling the save button in the group view
        /// </summary>
        /// <param name="Disable">a boolean telling us whether to disable the save button (true) or enable the save button (false)</param>
        /// <returns>Success/Failure</returns>
        private Result DisableSaveButton(bool Disable)
        {
            Result result = Result.Success;

            // The navigation bar and button IDs are literals that must match the group page. The
            // command is queued on the page and does not change this applet's state.
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbInspectionResults", "nbSave", Disable));
            return result;
        }
        /// <summary>
        /// Moved from PlanInspectionRecordResultApplet as per 
        /// Software Change Request 740654
        /// Default values are set for all controls on an applet.
        /// This method allows each applet to override the defaults.
        /// This method is called by LoadState() inherited from VisualApplet base class.
        /// </summary>
        /// <returns>Success/Failed/Fatal</returns>
        protected override Result SetDefaultValues()
        {
            // Add command objects into the display after the page has loaded.This method
            // is executed after LoadState() (which page components after this method is executed)
            // so we can reset the values of a page component. Typically this method is
            // used to supply default values for a component.
            // override this method to initialize page values.
            SaveStateValue(UPDATED, false);
            // UPDATED starts false, so closing or cancelling before any save reports no change to
            // the caller. NEXTVAL seeds the counter that NextGridVal advances.
            SaveStateValue(NEXTVAL, 2);
            return base.SetDefaultValues();
        }
        /// <summary>
        /// This overloaded method is called by a stored procedure rule.
        /// The stored procedure rule passes in an array of objects as its first parameter.
        /// That array of objects is converted to an array of primary keys used to call
        /// the other overload of the InitView method.
        /// </summary>
        /// <param name="InspectionKeys">The array of inspections to act upon</param>
        /// <returns></returns>
        public Result InitView(object[] InspectionKeys)
        {
            // Every element goes through Converter.CastToInt, and the int[] overload does all the
            // work, so both entry points load the same way.
            IList<int> arrayKeys = new List<int>();

            foreach (object o in InspectionKeys)
            {
                arrayKeys.Add(Converter.CastToInt(o));
            }

            return InitView(arrayKeys.ToArray());
        }
        // Members for Bulk Update
        // This string is a constant for denoting the inspections in the 
        // session map
        private const string INSPECTIONS = "Inspections";

        // This string is the component moniker for constructing the
        // InspectionCollection object
        private const string INSPECTIONCOLLECTIONMONIKER = "Welririx.CDR.Planning.InspectionCollection";

        // Constant for the component moniker for Inspection
        private const string INSPECTIONMONIKER = "Welririx.CDR.Planning.Inspection";

        // Constant for the key of the inspection in the session

        private const string INSPECTION = "Inspection";
        /// <summary>
        /// This method will initialize the applet and show the window
        /// </summary>
        /// <param name="InspectionKeys">The array of primary keys to the inspections</param>
        /// <returns>Success/Failure</returns>
        public Result InitView(int[] InspectionKeys)
        {
            // LoadByKey overwrites result for each inspection. After the loop it holds the outcome
            // of the last load, or the failure that stopped the loop, and that outcome decides
            // whether the window opens.
            Result result = Result.Success;

            // Constant for the appending of a failure message
            // for inspection keys
            const string LOADFAILEDMSG = "Could not load Inspection: ";

            // Constant for the error message saying an inspection code
            // could not be loaded
            const string BADINSPECTIONCODE = "Inspection code could not be loaded.";
            try
            {
                // Create an inspection for general info title
                IInspection reInspection = (IInspection)ServerApplication.NewComponent(INSPECTIONMONIKER, null, CurrentUser);
                // These components start blank and the re-inspection and compliance pages fill
                // them. They are registered under the keys that OnReInspectionOkay and
                // SaveInspection read back.
                if (reInspection != null)
                    CompList.Add(reInspection, m_PlanReInspection);

                // Create an inspection for the re-inspection title
                IInspectionCodeViolation complianceInfo = (IInspectionCodeViolation)
                    ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolation",
                        null, CurrentUser);
                if (complianceInfo != null)
                    CompList.Add(complianceInfo, m_PlanComplianceInfo);

                // Create an inspection code violation collection for code violations

                IInspectionCodeViolationCollection inspectionCodeVio = (IInspectionCodeViolationCollection)
                    ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolationCollection",
                        null, CurrentUser);

                if (inspectionCodeVio != null)
                    CompList.Add(inspectionCodeVio, m_InspectionCodeViolationInfo);

                // Create a bulk update inspection
                IInspectionCollection inspections = (IInspectionCollection)NewComponent(
                    INSPECTIONCOLLECTIONMONIKER);

                // Create a test inspection
                IInspection groupInspection = (IInspection)NewComponent(INSPECTIONMONIKER);

                // groupInspection is the template the page edits, and it is later passed to
                // RecordInspectionResult for every member. If either component cannot be created,
                // nothing is registered, no window opens, and the initial Success is returned.
                if (inspections != null && groupInspection != null)
                {
                    // Loop through the keys of the inspections and
                    // load each of them
                    for (int i = 0; i < InspectionKeys.Length; i++)
                    {
                        IInspection insp = (IInspection)NewComponent(INSPECTIONMONIKER);

                        if (insp != null)
                        {
                            insp.InspectionKey = InspectionKeys[i];
                            // An empty key array never enters this loop, so the window opens over
                            // an empty group.
                            result = insp.LoadByKey();

                            // A key with no data counts the same as a failed load. The message
                            // names the key and the loop stops, so later keys are not loaded.
                            if (!result.IsSuccess || result.IsNoDataFound)
                            {
                                OpenMessageBox(LOADFAILEDMSG + InspectionKeys[i].ToString());
                                break;
                            }

                            // Check the current inspection with the test inspection
                            if (i == 0)
                            {
                                // Only the first inspection sets the template's type and
                                // application. The filter-code and access checks during the save
                                // still use each member's own type and application status.
                                groupInspection.InspectionType = insp.InspectionType;
                                groupInspection.PlanningApplication = insp.PlanningApplication;
                            }

                            // If we get to this point, everything must be okay: so add the
                            // inspection to the exclusive collection

                            inspections.Add(insp);
                        }
                    }

                    // Check to see the the results were success, because they could have been otherwise
                    if (result.IsSuccess)
                    {
                        if (result.IsSuccess)
                        {
                            // The other handlers find the group only through these two keys, so
                            // nothing can act on it before this point. CurrentPage is saved before
                            // the window opens because InitialLoad uses it to choose the violation
                            // grid.
                            CompList.Add(groupInspection, INSPECTION);
                            CompList.Add(inspections, INSPECTIONS);

                            // Set the current page to the ReInspection page
                            SaveStateValue("CurrentPage", "PlanInspectionRecordResultGroup.aspx");
                            // Open the modal window for the reinspection page
                            result = OpenWindow(PagePath + "/PlanInspectionRecordResultGroup.aspx", 800, 586);
                        }
                        else
                        {
                            OpenMessageBox(BADINSPECTIONCODE);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from creating or loading components is shown to the user and not
                // rethrown. The result reached so far is returned.
                OpenErrorBox(e);
            }
            return result;
        }
        /// <summary>
        /// This method sets whether or not to allow us to save data based on
        /// the access rights of the current user - so we disable the Save button
        /// for the group when the user may record inspection results for none
        /// of the inspections in this group
        /// </summary>
        /// <returns>Success/Failure</returns>
        private Result SetAccessFromInspectionType()
        {
            // Variable containing the method's return result, stating Success
            // as default
            Result result = Result.Success;

            // Get the inspection collection for the inspections
            IInspectionCollection inspections =
                (IInspectionCollection)CompList.GetByID(INSPECTIONS);

            // Check for null
            if (inspections != null)
            {
                // Variable containing whether the user lacks the right to save
                // every one of the inspections
                bool bDisable = true;

                // Loop through all inspection
                foreach (IInspection insp in inspections)
                {
                    // Get the parent app type for this inspection
                    string sAppTypeParent =
                        insp.InspectionType.ApplicationType.ApplicationType;

                    // Get the code for inspection type for this inspection
                    string sInspTypeCode = insp.InspectionType.Code;

                    // Update the variable on whether or not the user is
                    // denied saving this inspection
                    bDisable = bDisable && (!CurrentUser.HasAccess("CDR",
                         "Planning",
                        "Application Types",
                        sAppTypeParent,
                         INSPECTION,
                         sInspTypeCode,
                         "Record Inspection Results",
                         "Record Inspection Results")
                         || !CurrentUser.HasAccess("CDR",
                         "Planning",
                         "Status Codes",
                          INSPECTION,
                          "Record Inspection Results",
                          "View",
                          "Status",
                          insp.PlanningApplication.PlanApplicationStatus.Code)
                          );
                }
                // End foreach

                // Disable or enable the save button according to clients
                // access to save inspections
                DisableSaveButton(bDisable);
            }
            // Always returns Success. The loop above disables Save only when every member is
            // denied, because bDisable starts true and is ANDed with each member's denial. One
            // permitted member enables the button. A member counts as denied when it lacks either
            // the application-type right or the status-code right. An empty group leaves Save
            // disabled.
            return result;
        }

        /// <summary>
        /// Sets data bound controls to show Buttons, Labels, selected-required controls, etc. Invoke operations that must
        /// performed on the page load initially such as loading session Welririx.Applet's, loading a data grid or setting
        /// session data.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            string sPage = "";

            // InitView and OnInspectionSave write CurrentPage before opening their windows, and
            // this value tells which page the load is serving.
            sPage = (string)GetStateValue("CurrentPage");

            // Load the necessary collections for the grids we need
            result += LoadCodeViolationCollection();

            // LoadCodeViolationCollection() should have set the value
            // of the DisplayViolations boolean member
            if (sPage.Length > 0 && sPage.CompareTo("PlanInspectionRecordResultGroup.aspx") == 0)
            {
                // Automatic validation is off on this page, and the save handlers call
                // ValidatePageControls themselves.
                PageValidationMode = PageValidationMode.None;
                // Exactly one control goes into uccSwap. It is the violation grid only when
                // LoadCodeViolationCollection kept at least one violation, so an empty grid is
                // never shown.
                if (DisplayViolations)
                {
                    // Get in the code violations grid view
                    CmdSwapView swapGrid;
                    SwapView("uccSwap", PagePath +
                        "/PlanInspectionCodeViolationGrid.ascx",
                        out swapGrid);
                }
                else
                {
                    CmdSwapView swapNoGrid;
                    SwapView("uccSwap", PagePath +
                        "/NoPlanInspCodeViolationGrid.ascx",
                        out swapNoGrid);
                }
            }
            
            // Runs on every initial load, whatever the page, so the Save button always reflects
            // the current user's rights.
            result += SetAccessFromInspectionType();
            
            return result;
        }

        /// <summary>
        /// Moved from PlanInspectionRecordResultApplet as per Software
        /// Change Request 745243
        /// This method will call the curent page to be loaded in the swapview
        /// </summary>
        /// <param name="keys">arg[0]: List of Keys</param>
        /// <returns>Success/Failed/Fatal</returns>
        public Result Rule_swpCodeViolationsGrid(params object[] keys)
        {
            Result result = Result.Success;

            // Called by a rule. The keys are not read, the grid control is always swapped in, and
            // Success is returned.
            CmdSwapView swapGrid;
            SwapView("uccSwap", PagePath +
                "/PlanInspCodeViolationGrid.ascx",
                out swapGrid);
            return result;
        }

        // Since we can't access the PlanInspectionRecordResultApplet from here,
        // our UI object, we need to somehow get to these methods, so we use
        // the child visual applet interface

        /// <summary>
        /// This function is called when the result code for this group
        /// has been entered
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result OnResultCodePopup()
        {
            // Opens the result-code popup, seeded with the code in the control whose name contains
            // ebInspResult, and passes it the whole group. The source ID goes into the session
            // before the child opens because PopupClosed reads it to decide which control receives
            // the selected key.
            Result result = Result.Success;

            // Get the inspection collection for available inspections
            IInspectionCollection inspections =
                (IInspectionCollection)CompList.GetByID(INSPECTIONS);

            // Create an inspection code for passing
            IInspectionResult rc =
                (IInspectionResult)ServerApplication.NewComponent(
                    "Welririx.CDR.Planning.InspectionResult",
                    null, CurrentUser);

            // Check to make sure the instance is not null then
            // set it to the currently selected value
            if (rc != null)
            {
                rc.Code = (string)GetControlValueContaining("ebInspResult");
            }

            // Save the page that called the popup
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // Execute the popup with the passed-in (Source) result code
            result = CallChildApplet(
                "Welririx.CDR.Planning.PlanInspectionResultCodePopupApplet",
                new EventDelegate(PopupClosed), rc, inspections);
            return result;
        }

        /// <summary>
        /// This function will save and updated the actual inspection
        /// to contain the result code passed in
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result OnInspectionSave()
        {
            // First stage of the save. If the result needs a re-inspection, or the group is
            // partial, or open violations still need a compliance status, it opens the matching
            // modal page and returns without recording. OnReInspectionOkay or OnComplyOkay then
            // closes that page naming SaveInspection. Otherwise it records straight away for every
            // member and closes the group view.
            Result result = Result.Success;

            if (ValidatePageControls())
            {
                HashSet<string> _failedActions = new HashSet<string>();
                bool _hasOpenViolations = false;
                bool _recordResults = false;
                bool _denyRights = false;
                bool bIsPartial = false;
                
                IInspectionCollection inspections =
                    (IInspectionCollection)CompList.GetByID(INSPECTIONS);

                IInspection inspection =
                    (IInspection)CompList.GetByID(INSPECTION);

                if (inspection != null &&
                    inspections != null)
                {
                    // A null, empty or single-space employee ID means no inspector was entered,
                    // and the save goes on. Only a named employee who is not an inspector blocks
                    // the save, and the message is attached to ebInspBy.
                    if (inspection.InspectedBy.EmployeeID != null &&
                        inspection.InspectedBy.EmployeeID.Length > 0 &&
                        inspection.InspectedBy.EmployeeID.CompareTo(" ") != 0 &&
                        !inspection.InspectedBy.IsInspector)
                    {
                        result += DisplayMessage("NotAnInspector", GetDecoratedName("ebInspBy"));
                    }
                    else
                    {
                        // Update the inspection collection to have the same served by
                        // value - I am placing it here because it will  
                        // change soon and place it in the properties of the inspection
                        foreach (IInspection insp in inspections)
                        {
                            // Every member is stamped with the current user as result recorder
                            // before any other check, even when the save then stops at a modal
                            // page.
                            insp.ResultBy.EmployeeID =
                                CurrentUser.Employee.EmployeeID;
                        }

                        // Make sure that the result value has been updated

                        if ((inspection.InspectionResult.Code.Length > 0) &&
                            (inspection.InspectionResult.Code.CompareTo(" ") != 0))
                        {
                            // Check to see if it is partial
                            bIsPartial = false;

                            // An empty or single-space result code skips everything below, and
                            // Success is returned without closing. Partial status matters only
                            // when the result code asks for it. The template is checked first, and
                            // then any single partial member makes the whole group partial.
                            if (inspection.InspectionResult.CheckForPartial)
                            {
                                if (inspection.IsPartial)
                                {
                                    bIsPartial = true;
                                }
                                else
                                {
                                    // Check the other inspections for partial
                                    foreach (IInspection insp in inspections)
                                    {
                                        if (insp.IsPartial)
                                        {
                                            bIsPartial = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Check that maybe there are open code violations that
                            // apply from another group applet
                            if (inspection.InspectionResult.ResultAction == PlanningInspectionResultAction.ReInspect ||
                                bIsPartial)
                            {
                                // One member with open violations is enough to flag the whole
                                // group.
                                foreach (IInspection insp in inspections)
                                {
                                    if (insp.GetOpenCodeViolationCount() > 0)
                                    {
                                        _hasOpenViolations = true;
                                        break;
                                    }
                                }

                                // Check to see if we should be making compliance information
                                // meanwhile, if we have open code violations

                                if (inspection.InspectionResult.ResultAction == PlanningInspectionResultAction.Comply)
                                {
                                    // We need to perform the checks for the compliance page.

                                    if (string.IsNullOrEmpty(inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) && _hasOpenViolations != false)
                                    {
                                        // Partial comply with open violations and no automatic
                                        // compliance status: this page collects the compliance
                                        // status and the re-inspection together. Any other partial
                                        // or re-inspect case goes to the plain re-inspection page.
                                        result = OpenModalWindow(PagePath + "/PlanComplianceInfoReInspection.aspx",
                                                700, 636, "Reschedule Inspection");

                                        // Save the state to open its accompanying page
                                        SaveStateValue("CurrentPage", "PlanComplianceInfoReInspection.aspx");
                                    }
                                    else // because we have associated result codes...
                                    {
                                        // Open the Modal window for the reinspection (updates to ComplianceInfo will occur
                                        // after the Reinspection OKay button is pressed).
                                        result = OpenModalWindow(PagePath + "/PlanReInspection.aspx",
                                                700, 636, "Reschedule Inspection");

                                        // Save the state to open its accompanying page
                                        SaveStateValue("CurrentPage", "PlanReInspection.aspx");
                                        return result;
                                    }
                                }
                                else
                                {
                                    // Open the Modal window for the reinspection
                                    result = OpenModalWindow(PagePath + "/PlanReInspection.aspx",
                                            700, 636, "Reschedule Inspection");

                                    // Save the state to open its accompanying page
                                    SaveStateValue("CurrentPage", "PlanReInspection.aspx");
                                }
                                
                                // Every path in this branch opens a modal page and returns, so
                                // nothing is recorded here. Recording happens in SaveInspection
                                // after that page's OK handler closes it.
                                return result;
                            }
                            else if (inspection.InspectionResult.ResultAction == PlanningInspectionResultAction.Comply)
                            {
                                // Check to see if there are open violations
                                foreach (IInspection insp in inspections)
                                {
                                    // Comply without re-inspection needs the compliance window
                                    // only when some member still has open violations.
                                    if (insp.GetOpenCodeViolationCount() > 0)
                                    {
                                        _hasOpenViolations = true;
                                        break;
                                    }
                                }

                                // If we found any open violations, check that we have set a 
                                // code violation on the ComplianceInfo window
                                if (_hasOpenViolations)
                                {

                                    // Check to see if the violation status code has been set
                                    if (inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 ||
                                        inspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
                                    {
                                        // Returns before recording, so results are saved only
                                        // after the compliance page is confirmed and
                                        // SaveInspection runs. If a status code is already set,
                                        // recording goes on directly.
                                        result += OpenModalWindow(PagePath + "/PlanComplianceInfo.aspx",
                                                500, 336, "Compliance Information");

                                        // Save the state to open its accompanying page
                                        SaveStateValue("CurrentPage", "PlanComplianceInfo.aspx");

                                        return result;
                                    }

                                    // Just continue recording the results, any information that was
                                    // entered on the Compliance page will automatically be applicable
                                    // (we don't need to check to for a required compliance info page 
                                    // - because RecordInspectionResult() will do this for us)
                                }
                                // Continue onto the modification of the Inspection
                                _recordResults = true;
                            }
                            else
                            {
                                // Any other result action records straight away, with no modal
                                // page.
                                _recordResults = true;
                            }

                            if (_recordResults)
                            {
                                // Strings to be concantenating in one single message: if any errors occur
                                // from trying to schedule the inspection group
                                string slNotRecordedList = "";
                                string slNotScheduledList = "";

                                // Members are handled one at a time. One whose code is not
                                // allowed, or whose rights are missing, is skipped and noted, and
                                // the rest are still recorded. The first failing
                                // RecordInspectionResult stops the loop, and later members are not
                                // attempted.
                                foreach (IInspection insp in inspections)
                                {
                                    // Reload the inspection so we have all the values we need
                                    insp.ProcessCollectionsRecursively = true;

                                    // Check that the result code is allowed for this inspection type
                                    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Planning,
                                         CDRFilterCodeGroupType.EventOfficial, 
                                         insp.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, 
                                         CurrentUser))
                                    {
                                        // Add the inspection to the list of inspections whose
                                        // result could not be recorded
                                        slNotRecordedList += " " + insp.InspectionKey + " ";
                                        
                                        // A code not allowed for this member's inspection type
                                        // does not fail the save. The key is added as " key ", so
                                        // keys 12 then 15 build " 12  15 ", which keeps them apart
                                        // in the message.
                                        continue;
                                    }
                                    
                                    string sAppTypeParent = insp.InspectionType.ApplicationType.ApplicationType;
                                    string sInspTypeCode = insp.InspectionType.Code;

                                    // Update the variable on whether or not to allow the
                                    // user to save an inspection
                                    bool bHasAccess = (CurrentUser.HasAccess("CDR",
                                        "Planning",
                                        "Application Types",
                                        sAppTypeParent,
                                        INSPECTION,
                                        sInspTypeCode,
                                        "Record Inspection Results",
                                        "Record Inspection Results") &&
                                        CurrentUser.HasAccess("CDR",
                                            "Planning",
                                            "Status Codes",
                                            INSPECTION,
                                            "Record Inspection Results",
                                            "View",
                                            "Status",
                                            insp.PlanningApplication.PlanApplicationStatus.Code));

                                    // Each member needs both rights: record results for its
                                    // application type and inspection type, and view for its
                                    // application's current status. Denied keys go into a set, so
                                    // each appears once. Allowed members are recorded with no
                                    // compliance info and no re-inspection, partial results off
                                    // and group-level validation off.
                                    if (bHasAccess == false)
                                    {
                                        _failedActions.Add(insp.InspectionKey.ToString());
                                        _denyRights = true;
                                        continue;
                                    }
                                    
                                    // Record the result for this inspection
                                    result = insp.RecordInspectionResult(inspection, 
                                            null, // No code vio collection is required as we do not set compliance info
                                            null, // No ReInspection required as we are NOT bulk saving
                                            false // partialResults is false because it has been overrided in this method call.
                                            , false); // no validation at a group level
 
                                    // Check to see how it pans out, if we do recieve a failure
                                    // to save  the result code (could be failure if results
                                    // differ between partial & non-partial complete inspections.
                                    if (result.IsSuccess)
                                    {
                                        // Restart the loop for the next inspection,
                                        // if everything was updated
                                        continue;
                                    }
                                    else
                                    {
                                        // Break the loop (result denotes failure and
                                        // we don't want to do a bulk update)
                                        break;
                                    }
                                } // foreach collection loop
                                // Now we need to construct a message if the user lacks
                                // the rights for any inspections
                                if (_denyRights)
                                {
                                    // The rights message appears even if the loop later failed,
                                    // and before the not-recorded message. A member denied on
                                    // rights does not make the save fail.
                                    string[] stKeys = new string[_failedActions.Count];
                                    _failedActions.CopyTo(stKeys); // create array from hash-set
                                    OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights",
                                        new string[1] { string.Join(", ", stKeys) }));
                                }
                            
                            
                                // The combined message appears only when the loop did not fail.
                                // NotRecordGroup is formatted with the result code and then the
                                // key list, and NotScheduleGroup with its key list alone. The
                                // schedule part comes first.
                                if (result.IsSuccess)
                                {
                                    // Check to see if there are any strings
                                    // denoting inspections that did not occur
                                    // successfully
                                    if (slNotScheduledList != "" ||
                                        slNotRecordedList != "")
                                    {
                                        // Variable containing the message to be
                                        // read from the resources file
                                        string sResName = "NotScheduleGroup";

                                        // Load the message for the inspections that
                                        // could not occur on the given day
                                        string sMessageSchedule = LoadLocalString(sResName);

                                        sResName = "NotRecordGroup";
                                        string sMessageRecord = LoadLocalString(sResName);

                                        // String to concantenate the schedule and record
                                        // messages into one
                                        string slCombineMessage = "";

                                        // Check the schedule group list
                                        if (slNotScheduledList != "")
                                        {
                                            // Concantenate the schedule message with the 
                                            // schedule group list - to whole message including
                                            // the group list
                                            slCombineMessage +=
                                                String.Format(
                                                    sMessageSchedule, slNotScheduledList);
                                        }
                                        // Check the record result group list
                                        if (slNotRecordedList != "")
                                        {
                                            // Concantenate the record message with the 
                                            // schedule message with the error string is it pans
                                            // out correctly
                                            slCombineMessage +=
                                                String.Format(
                                                    sMessageRecord,
                                                    inspection.InspectionResult.Code,
                                                        slNotRecordedList);
                                        }

                                        if (slCombineMessage != "")
                                        {
                                            // result takes the outcome of showing the message, so
                                            // a failure to show it also prevents the close below.
                                            result = OpenMessageBox(slCombineMessage);
                                        }
                                    }
                                }

                                // UPDATED becomes true once the loop ends without failure, even if
                                // some members were skipped, so the close reports a change.
                                if (result.IsSuccess)
                                {
                                    // Save state to let it know it updated inspections
                                    SaveStateValue(UPDATED, true);

                                    // Close the created applet
                                    if (result.IsSuccess)
                                    {
                                        // CloseGroupView passes UPDATED on, so the caller learns
                                        // that inspections were saved.
                                        result = CloseGroupView();
                                    }
                                } // Save and close applet
                            }   // schedule errors
                        }   // result.IsSuccess, that this is not the default value
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This function is called when a code violation is changing 
        /// on the grid
        /// </summary>
        /// <param name="key">Inspection code violation key</param>
        /// <returns>Success/Failure</returns>
        public Result OnCodeViolationChange(object key)
        {
            Result result = Result.Success;

            try
            {
                IInspection inspection =
                    (IInspection)CompList.GetByID(INSPECTION);

                if (inspection != null)
                {

                    // Get the code violation from the collection
                    IInspectionCodeViolation codeViolation = null;
                    IInspectionCodeViolation copyOfCodeViolation = null;

                    // Only the template inspection's violations are searched. key must unbox to an
                    // int, or the cast throws and the catch shows the error.
                    foreach (IInspectionCodeViolation codeV in inspection.InspectionCodeViolations)
                    {
                        if (codeV.InspectionCodeViolationKey == (int)key)
                        {
                            codeViolation = codeV;
                            break;
                        }
                    }

                    if (codeViolation != null)
                    {
                        // The child applet gets a field-by-field copy, so edits there do not touch
                        // the listed violation until UpdateCode copies them back.
                        copyOfCodeViolation = CreateCodeViolationCopy(codeViolation);
                        // Create the PlanInspCodeViolationGroup applet
                        result = CallChildApplet("Welririx.CDR.Planning.PlanInspCodeViolationGroupApplet",
                            new EventDelegate(this.UpdateCode),
                            inspection, copyOfCodeViolation);

                    }
                    else
                    {
                        OpenMessageBox(NOVIOLATION);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }
        /// <summary>
        /// This function is called when a new code violation is added
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result OnCodeViolationAdd()
        {
            Result result = Result.Success;

            try
            {
                IInspection inspection =
                    (IInspection)CompList.GetByID(INSPECTION);

                // NextGridVal advances on every add, so each child applet gets a different grid
                // number. Nothing is added here. LoadCode only refreshes the grid.
                if (inspection != null)
                {
                    // Create the PlanInspCodeViolationGroup applet
                    result = CallChildApplet("Welririx.CDR.Planning.PlanInspCodeViolationGroupApplet",
                        new EventDelegate(this.LoadCode),
                        inspection, NextGridVal);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// This function is called when the close inspections button is pressed
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result OnCloseInspections()
        {
            Result result = Result.Success;

            // Close the current modal window applet - this will eventually
            // need to change to PopDialogWithState for the ChildVisualApplet
            result = CloseModalView(true);

            return result;
        }
        /// <summary>
        /// OK on the re-inspection page. A null, empty or single-space assignee clears IsAssigned.
        /// A non-inspector blocks the close, with the message on EBAssignedTo. Otherwise UPDATED is
        /// set and the modal closes, naming SaveInspection.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result result = Result.Success;
            bool bValid = true;

            if (ValidatePageControls())
            {
                IInspection reInspection =
                    (IInspection)CompList.GetByID(m_PlanReInspection);

                if (reInspection != null)
                {
                    // A null AssignedTo is treated as no assignee.
                    if (reInspection.AssignedTo != null &&
                        reInspection.AssignedTo.EmployeeID.Length > 0 &&
                        reInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (reInspection.AssignedTo.IsInspector)
                        {
                            reInspection.IsAssigned = true;
                        }
                        else
                        {
                            bValid = false;
                            result += DisplayMessage("NotAnInspector",
                                GetDecoratedName("EBAssignedTo"));
                        }
                    }
                    else
                    {
                        reInspection.IsAssigned = false;
                    }

                    if (bValid)
                    {
                        // Set before closing, so OnCancelClick and CloseGroupView report a change
                        // from this point on.
                        SaveStateValue(UPDATED, true);

                        // Close the Replan applet
                        result = CloseModalView("SaveInspection", false, false);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// OK on a compliance page. There are no checks beyond page validation. SaveInspection
        /// reads the entered values from m_PlanComplianceInfo.
        /// </summary>
        public Result OnComplyOkay()
        {
            Result result = Result.Success;

            if (ValidatePageControls())
            {
                SaveStateValue(UPDATED, true);

                // Close the ComplianceInfo applet
                result = CloseModalView("SaveInspection", false, false);
            }
            return result;
        }

        /// <summary>
        /// This function will update the existing inspections in the group using the BO layer,
        /// applying the re-inspection and compliance information entered by the user.
        /// </summary>
        /// <param name="bUseDefault"></param>
        /// <param name="bCloseStatus"></param>
        /// <returns>Success/Failure</returns>
        public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
        {
            // Second stage of the save, reached after a re-inspection or compliance page closes.
            // Unlike the direct path in OnInspectionSave, it passes the compliance info and the
            // re-inspection to RecordInspectionResult with partial results and per-inspection
            // validation on, and it checks each member's schedule condition.
            Result result = Result.Success;
            bool bValid = true;

            if (ValidatePageControls())
            {

                HashSet<string> _failedActions = new HashSet<string>();
                bool _denyRights = false;

                IInspection reInspection =
                    (IInspection)CompList.GetByID(m_PlanReInspection);

                if (reInspection != null)
                {
                    // Repeats the assignee rule from OnReInspectionOkay, but here the message goes
                    // to ebInspBy.
                    if (reInspection.AssignedTo != null &&
                        reInspection.AssignedTo.EmployeeID.Length > 0 &&
                        reInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (reInspection.AssignedTo.IsInspector)
                        {
                            reInspection.IsAssigned = true;
                        }
                        else
                        {
                            bValid = false;
                            result += DisplayMessage("NotAnInspector",
                                GetDecoratedName("ebInspBy"));
                        }
                    }
                    else
                    {
                        reInspection.IsAssigned = false;
                    }

                    if (bValid)
                    {
                        IInspection inspection =
                            (IInspection)CompList.GetByID(INSPECTION);

                        IInspectionCollection inspections =
                            (IInspectionCollection)CompList.GetByID(INSPECTIONS);

                        IInspectionCodeViolation mComplianceInfo =
                            (IInspectionCodeViolation)CompList.GetByID(m_PlanComplianceInfo);

                        // All four components must exist. If any is missing, nothing is recorded
                        // and the result so far is returned without closing.
                        if (inspection != null &&
                            reInspection != null &&
                            inspections != null &&
                            mComplianceInfo != null)
                        {
                            string stNotRecordedList = "";
                            string stNotScheduledList = "";

                            foreach (IInspection insp in inspections)
                            {
                                insp.ProcessCollectionsRecursively = true;

                                // Only update if the result code is allowed for
                                // this inspection type
                                if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Planning,
                                     CDRFilterCodeGroupType.EventOfficial, 
                                    insp.InspectionType.InspectionTypeKey, inspection.InspectionResult.Code, 
                                     CurrentUser))
                                {
                                    // Add to the string of message that is going to be passed back
                                    stNotRecordedList += " "+insp.InspectionKey+" ";
                                    continue;
                                }

                                // Check to see if the schedule condition has been met - only if
                                // the scheduled datetime has been set.
                                if (reInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
                                {
                                    // Saving of re-inspection has occurred - check condition formula
                                    if (insp.InspectionType.ScheduleConditionFormula.HandlerKey > 1) // Not default formula value (BR#1)
                                    {
                                        // The schedule check runs only when a re-inspection date
                                        // was entered and the member's type has a handler key
                                        // above 1. Only an explicit boolean false skips the member
                                        // into the not-scheduled list. Any other output lets it
                                        // continue.
                                        object output = null;
                                        // The handler receives the member's planning application
                                        // and then the re-inspection, in that order.
                                        result = ServerApplication.InvokeSpecificEvent(
                                            insp.InspectionType.ScheduleConditionFormula.HandlerKey,
                                            CurrentUser.UserInfo, out output, new object[] { insp.PlanningApplication, reInspection });

                                        if (result.IsSuccess &&
                                            output != null &&
                                            output.GetType() == typeof(bool) &&
                                            !(bool)output)
                                        {
                                            stNotScheduledList += " " + insp.InspectionKey + " ";
                                            continue;
                                        }
                                    }
                                }
                                
                                string sAppTypeParent = insp.InspectionType.ApplicationType.ApplicationType;
                                string sInspTypeCode = insp.InspectionType.Code;

                                // Update the variable on whether or not to allow the
                                // user to save an inspection
                                bool bHasAccess = (CurrentUser.HasAccess("CDR",
                                    "Planning",
                                    "Application Types",
                                    sAppTypeParent,
                                    INSPECTION,
                                    sInspTypeCode,
                                    "Record Inspection Results",
                                    "Record Inspection Results") &&
                                    CurrentUser.HasAccess("CDR",
                                        "Planning",
                                        "Status Codes",
                                        INSPECTION,
                                        "Record Inspection Results",
                                        "View",
                                        "Status",
                                        insp.PlanningApplication.PlanApplicationStatus.Code));

                                if (bHasAccess == false)
                                {
                                    _failedActions.Add(insp.InspectionKey.ToString());
                                    _denyRights = true;
                                    continue;
                                }

                                // true, true: partial results come from the re-inspection page,
                                // and each inspection's result is validated on its own.
                                result =
                                    insp.RecordInspectionResult(inspection,
                                        mComplianceInfo, //useCimap,
                                        reInspection, //useReinspection, 
                                        true, // partialResults include values derived from re-inspection page.
                                        true); // validation of the result for each inspection

                                if (result.IsSuccess)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The first failure stops the loop. After that only the rights
                                    // message is shown, and the group view stays open.
                                    break;
                                }
                            }
                            if (_denyRights)
                            {
                                string[] stKeys = new string[_failedActions.Count];
                                _failedActions.CopyTo(stKeys); // create array from hash-set
                                OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights",
                                    new string[1] { string.Join(", ", stKeys) }));
                            }
                            
                            // Not-scheduled and not-recorded keys are reported in one message box,
                            // schedule part first, and only when no member failed.
                            if (result.IsSuccess)
                            {
                                // Check to see if there are any strings
                                // denoting inspections that did not occur
                                // successfully
                                if (stNotRecordedList != "" ||
                                    stNotScheduledList != "")
                                {
                                    // Variable containing the message to be
                                    // read from the resources file
                                    string sResName = "NotScheduleGroup";

                                    // Load the message for the inspections that
                                    // could not occur on the given day
                                    string sMessageSchedule = LoadLocalString(sResName);

                                    sResName = "NotRecordGroup";
                                    string sMessageRecord = LoadLocalString(sResName);

                                    // String to concantenate the schedule and record
                                    // messages into one
                                    string slCombineMessage = "";

                                    // Check the schedule group list
                                    if (stNotScheduledList != "")
                                    {
                                        // Concantenate the schedule message with the 
                                        // schedule group list - to whole message including
                                        // the group list
                                        slCombineMessage +=
                                            String.Format(
                                                sMessageSchedule, stNotScheduledList);
                                    }
                                    // Check the record result group list
                                    if (stNotRecordedList != "")
                                    {
                                        // Concantenate the record message with the 
                                        // schedule message with the error string is it pans
                                        // out correctly
                                        slCombineMessage +=
                                            String.Format(
                                                sMessageRecord, 
                                                inspection.InspectionResult.Code,
                                                    stNotRecordedList);
                                    }

                                    if (slCombineMessage != "")
                                    {
                                        result = OpenMessageBox(slCombineMessage);
                                    }
                                }
                            }

                            // Unlike OnInspectionSave, UPDATED is not set here. OnReInspectionOkay
                            // or OnComplyOkay set it before closing the page that triggered this
                            // save.
                            if (result.IsSuccess)
                            {
                                // Close the created applet
                                if (result.IsSuccess)
                                {
                                    result = CloseGroupView();
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the inspection popup and remembers the page that invoked it,
        /// so that the selected value can be set when the popup closes.
        /// </summary>
        /// <returns></returns>
        public Result OnPlanInspectionPopup()
        {
            // Same pattern as OnResultCodePopup. The source ID must be in the session before the
            // child opens, so PopupClosed can route the selected key.
            Result result = Result.Success;

            object[] oArray = new object[1];
            oArray[0] = true;

            // Save the page that called the popup
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet(
                "Welririx.CDR.Planning.PlanInspectionPopupApplet",
                new EventDelegate(PopupClosed),
                oArray);

            return result;
        }

        /// <summary>
        /// Overload of the PopupClosed from ChildVisualApplet which affects
        /// if a single item is selected in the PlanInspectionForm popup and
        /// sets the parent page's background inspection information - that is
        /// so the page will know that a popup has closed, not the child applet
        /// (we only have access to Source and InstanceId keys).
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result PopupClosed(params object[] info)
        {
            // Check if the popup info is not null, is a GridState,
            if (info != null && info.Length > 0 && info[0] is Welririx.UI.Web.Controls.GridState &&
               // Check that we are not the popup able to set this value
               VContext.Session[SessionPopupSource] != null)
            {
                // Acts only when the popup returned a GridState and a source was recorded.
                // Otherwise Success is returned and the session entry stays. The entry is removed
                // before the selection is read, so a second close cannot reuse it.
                PerformToWindow = false;

                // get the popup source that called the popup
                string sPopupSource = (string)VContext.Session[SessionPopupSource];

                // We placed in the session map in the calling of the popup code
                VContext.Session.Remove(SessionPopupSource);

                // Convert the popup returned information (a single row in the collection)
                Welririx.UI.Web.Controls.GridState grdDrop = info[0] as Welririx.UI.Web.Controls.GridState;


                // With no selected row the control keeps its value. Otherwise the selected key is
                // written as a string into the control whose ID was saved.
                if (grdDrop.SelectedKey != null)
                {
                    return SetControlValue(sPopupSource,
                        Converter.CastToString(grdDrop.SelectedKey));
                }
            }

            return Result.Success;
        }

        #region Parent Applet Navigation code added to handle Modal dialog box

        /// <summary>
        /// We need this method because the modal window is a parent navigation of
        /// ReportingEntityApplet, and we need something from there to call into
        /// OpenModalWindow; so we need to mimic that behavior for our child applet
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result OnCancelClick()
        {
            // UPDATED is passed on, so a cancel after a completed save still tells the caller that
            // data changed.
            return CloseModalView((bool)GetStateValue(UPDATED));
        }

        /// <summary>
        /// Method that will close the modal window
        /// </summary>
        /// <returns>Success/Failure</returns>
        public Result CloseGroupView()
        {
            // Closes the group view, passing the UPDATED flag to the caller.
            return CloseView(true, (bool)GetStateValue(UPDATED));
        }
        #endregion

        #region Methods For Code Violation Grid

        /// <summary>
        /// This method is the "master" method for calling all the other
        /// methods for updating the status, comments and date-time of
        /// an selected set of rows from the code violation grid
        /// </summary>
        /// <returns></returns>
        public Result OnClickUpdateStatus()
        {
            // At least one row of gInspCodeViols must be selected. If none is, the validation
            // message is attached to the grid and no dialog opens.
            Result result = Result.Success;

            // Get the reinspection grid state
            Welririx.UI.Web.Controls.GridState gState = GetControlValue(
                GetDecoratedName("gInspCodeViols")) as Welririx.UI.Web.Controls.GridState;

            // Check for null, and that we have a selected row in the grid to update
            if (gState != null && gState.SelectedRows.Count > 0)
            {
                // Conditions have been met - so display the dialog windw for us to 
                // update the values
                result = CallChildApplet("Welririx.CDR.Planning.PlanUpdateCodeViolationStatusApplet",
                       new EventDelegate(this.UpdateCodeViolationStatus));
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gInspCodeViols"));
            }
            return result;
        }

        /// <summary>
        /// This method will load all of the selected rows in a grid
        /// of cod violations to be updated and save them to the db
        /// </summary>
        /// <param name="obj">the arguments containing the kind of
        /// updating we are going to be performing on the grid</param>
        /// <returns></returns>
        public Result UpdateCodeViolationStatus(params object[] obj)
        {
            // Callback from the status dialog. obj holds the status code, the status date and the
            // comment, in that order. An entry equal to NullDefault leaves that field unchanged.
            // Each selected row is reloaded by key, changed, and added to one collection, which is
            // saved by a single bulk update.
            Result result = Result.Success;

            // Check to see if we do have arguments passed to us
            if (obj != null && obj.Length > 0)
            {
                // Get the grid state of the reinspection grid
                Welririx.UI.Web.Controls.GridState gState = GetControlValue(
                    GetDecoratedName("gInspCodeViols")) as Welririx.UI.Web.Controls.GridState;

                if (gState != null && gState.SelectedRows.Count > 0)
                {
                    Welririx.UI.Web.Controls.GridState.GridRowCollection gRows
                        = gState.SelectedRows;

                    // Get a new inspection code violation collection for saving
                    // to the database
                    IInspectionCodeViolationCollection insCodVioColl =
                        (IInspectionCodeViolationCollection)NewComponent(
                            "Welririx.CDR.Planning.InspectionCodeViolationCollection", CurrentUser);

                    // Make sure that the object instance was created
                    if (insCodVioColl != null)
                    {
                        // Loop through all of the selected rows in the grid
                        // and creat a collection of code violation to be used
                        // on the bulk update
                        foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gRows)
                        {
                            Welririx.UI.Web.Controls.GridState.GridCell gCell
                                = gRow.Cells.GetByInternalColumnID("InspectionCodeViolationKey");

                            // Stops at the first failed load, or at a cell not bound to
                            // InspectionCodeViolationKey. If result is still Success, the rows
                            // collected before the stop are bulk updated.
                            if (!result.IsSuccess || !gCell.Column.Bind.Equals("InspectionCodeViolationKey"))
                                break;
                            // Create a a Inspection Code Violation to be used before
                            // we load the collection
                            IInspectionCodeViolation insCodVio =
                                (IInspectionCodeViolation)NewComponent(
                                    "Welririx.CDR.Planning.InspectionCodeViolation", CurrentUser);

                            // Check for a null value
                            if (insCodVio != null)
                            {
                                insCodVio.InspectionCodeViolationKey = Converter.CastToInt(
                                    gCell.Value);

                                // Load the the reinspection by key
                                result += insCodVio.LoadByKey();

                                if (result.IsSuccess)
                                {
                                    // Get the inspection code violation status code and other information from
                                    // the arguments

                                    string sCode = Converter.CastToString(obj[0]); // String code violation status
                                    // obj[1] must be a boxed DateTime. The direct cast throws for
                                    // any other type.
                                    DateTime dt = (DateTime)obj[1];              // status date
                                    string sComment = Converter.CastToString(obj[2]); // comment

                                    // Check if any of the code has been entered for this information

                                    if (!sCode.Equals(NullDefault.StringDefault))
                                    {
                                        // Set the code for the bulk updates violation status
                                        insCodVio.ViolationStatus.Code = sCode;
                                    }
                                    // The date is set only when it differs from NullDefault. An
                                    // existing comment then has every "<br><br>" collapsed to
                                    // "<br>" before the new comment is appended after "<br><br>",
                                    // so only the newest entry keeps the double break:
                                    // "a<br><br>b" plus "c" gives "a<br>b<br><br>c". With no
                                    // existing comment, the new comment is taken as it is.
                                    if (!dt.Equals(NullDefault.DateTimeDefault))
                                    {
                                        // Set the status date-time
                                        insCodVio.StatusDateTime = dt;
                                    }


                                    // Now before we set the comment, check the
                                    // insCodVio to see if the string is empty for comment
                                    // if this is the case, then we need to not concatenate
                                    // the string

                                    if (!insCodVio.Comments.Equals(NullDefault.StringDefault))
                                    {
                                        // Check if any of the code has been entered for this information
                                        if (!sComment.Equals(NullDefault.StringDefault))
                                        {
                                            // Remove the last set of <br><br>
                                            insCodVio.Comments = insCodVio.Comments.Replace("<br><br>", "<br>");

                                            // Then we append the date time before the text using the <br><br>
                                            insCodVio.Comments += "<br><br>" + sComment;
                                        }
                                    }
                                    else // If the bulk update text has not been set properly, just make the insCodVio comment
                                         // paramterized value

                                        insCodVio.Comments = sComment;

                                    // Add the code violation instance to our collection
                                    insCodVioColl.Add(insCodVio);
                                }
                            }
                        }

                        // Check to see if it is a success
                        if (result.IsSuccess)
                        {
                            // Once we have finished with the for loop and we are not
                            // done with the collection, update the code violation
                            result += insCodVioColl.ManageBulkUpdateCodeViolation();

                            // The grids are reloaded only after the bulk update succeeds, so a
                            // failure leaves the displayed rows as they were.
                            if (result.IsSuccess)
                            {
                                // Refresh the grids
                                result += RefreshGrids(gState);

                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Private helper method to reload the code violations collection (for
        /// moving code violations from one grid to another) and refresh our 
        /// 2 grids so that they are correctly updated.
        /// </summary>
        /// <param name="grdCodeViolationState"></param>
        /// <returns></returns>
        private Result RefreshGrids(Welririx.UI.Web.Controls.GridState grdCodeViolationState)
        {
            Result result = Result.Success;

            // Reloading the collection first recomputes DisplayViolations and drops violations
            // that now have a status, and then the grid redraws.
            result += LoadCodeViolationCollection();

            if (result.IsSuccess)
            {
                result += grdCodeViolationState.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Private helper method to set the validation of a given control
        /// </summary>
        /// <param name="p_strMsgID"></param>
        /// <param name="p_strControlID"></param>
        /// <returns></returns>
        private Result DisplayMessage(string p_strMsgID,
            string p_strControlID)
        {
            // If the control ID equals NullDefault.StringDefault, an OK message box is shown. Any
            // other ID attaches the message as that control's validation text. Failures come back
            // as Critical results and are not thrown.
            Result result = Result.Success;

            // Load the message string for this applet
            string message = NullDefault.StringDefault;
            result += ServerApplication.Strings.LoadLocalString(
                ref message, this, p_strMsgID);

            // Check for failure on retrieving the message
            if (result.IsSuccess)
            {
                // Set the control validation with that specified message
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(message, CmdShowMessageBox.MessageBoxType.Ok);
                }
                else
                {
                    result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, message));
                }

                if (!result.IsSuccess)
                {
                    result += new Result(this,
                       ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical,
                       "DisplayMessage() failed.");
                }
            }
            else
            {
                result += new Result(this,
                    ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Critical,
                    "Unable to read resource file in DisplayMessage().");
            }
            return result;
        }

        #region Code Violation Grid Events

        /// <summary>
        /// This method is the "callback" for the return event of the
        /// PlanInspCodeViolationGroupApplet for when a code violation is updated
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Result UpdateCode(params object[] keys)
        {
            // Copies the edited fields, including CodeText, back onto the matching violation of
            // the template inspection, so the grid can show them without a database lookup. A key
            // with no match changes nothing, but the grid still refreshes.
            Result result = Result.Success;

            // Make sure that we are able to get the inspection code violation passed
            // from the returned event from PlanInspCodeViolationGroupApplet
            if (keys.Length > 0 && keys[0] is IInspectionCodeViolation)
            {
                IInspectionCodeViolation insCodVio
                    = (IInspectionCodeViolation)keys[0];

                IInspection inspection =
                    (IInspection)CompList.GetByID(INSPECTION);


                // Matching is by key only, and the loop stops at the first match.
                foreach (IInspectionCodeViolation codeViolation in inspection.InspectionCodeViolations)
                {
                    if (codeViolation.InspectionCodeViolationKey == insCodVio.InspectionCodeViolationKey)
                    {
                        codeViolation.CodeViolation.Code = insCodVio.CodeViolation.Code;
                        codeViolation.CodeViolation.Description = insCodVio.CodeViolation.Description;
                        codeViolation.ViolationDateTime = insCodVio.ViolationDateTime;
                        codeViolation.ViolationStatus.Code = insCodVio.ViolationStatus.Code;
                        codeViolation.StatusDateTime = insCodVio.StatusDateTime;
                        codeViolation.Location = insCodVio.Location;
                        codeViolation.Comments = insCodVio.Comments;

                        // Override the inspection code violation text because it is
                        // not loaded on the get by key in the sproc 
                        // there already - so we don't need to lookup from the database
                        codeViolation.CodeViolation.CodeText = insCodVio.CodeViolation.CodeText;
                        break;
                    }
                }

                // Refresh the grid to show updated values
                Welririx.UI.Web.Controls.GridState refreshGrid = (Welririx.UI.Web.Controls.GridState)
                    GetControlValueContaining("gInspCodeViols");

                if (refreshGrid != null)
                    refreshGrid.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// This method is the "callback" for the return event of the
        /// PlanInspCodeViolationGroupApplet for when a code violation is added
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Result LoadCode(params object[] keys)
        {
            // keys[0] must be a boxed bool, and only true refreshes the grid. The new violation is
            // not added to any collection here.
            Result result = Result.Success;

            if (keys.Length > 0)
            {
                // Check to make sure we returned a success from the group applet
                bool sSuccess = (bool)keys[0];

                if (sSuccess)
                {

                    // Refresh the grid to show updated values
                    Welririx.UI.Web.Controls.GridState refreshGrid = (Welririx.UI.Web.Controls.GridState)
                        GetControlValueContaining("gInspCodeViols");

                    if (refreshGrid != null)
                        refreshGrid.Refresh(true);
                }
            }
            return result;
        }

        /// <summary>
        /// Helper method to create a deep copy of the passed in code violation
        /// so we are passing a new instance to the PlanInspCodeViolationGroupApplet
        /// </summary>
        /// <returns></returns>
        private IInspectionCodeViolation CreateCodeViolationCopy(IInspectionCodeViolation CodeV)
        {
            // Copies the same fields that UpdateCode copies back, so a field added to one must be
            // added to the other. Returns null when the source is null, creation fails, or an
            // exception occurs; the exception is shown to the user.
            IInspectionCodeViolation copy = null;

            try
            {
                // Make a new instance of the component we are going to
                // create
                copy = (IInspectionCodeViolation)NewComponent("Welririx.CDR.Planning.InspectionCodeViolation");

                // Check for null values
                if (CodeV != null && copy != null)
                {
                    copy.InspectionCodeViolationKey = CodeV.InspectionCodeViolationKey;
                    copy.CodeViolation.Code = CodeV.CodeViolation.Code;
                    copy.CodeViolation.Description = CodeV.CodeViolation.Description;
                    copy.ViolationDateTime = CodeV.ViolationDateTime;
                    copy.ViolationStatus.Code = CodeV.ViolationStatus.Code;
                    copy.StatusDateTime = CodeV.StatusDateTime;
                    copy.Location = CodeV.Location;
                    copy.Comments = CodeV.Comments;

                    // Override the inspection code violation text because it is
                    // not loaded on the get by key in the sproc 
                    // there already - so we don't need to lookup from the database
                    copy.CodeViolation.CodeText = CodeV.CodeViolation.CodeText;

                }
                else
                {
                    copy = null;
                }

            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return copy;
        }

        /// <summary>
        /// Method for loading a CodeViolationCollection into an in-memory
        /// inspection applet session object for use in displaying the grid
        /// of code violations
        /// </summary>
        /// <returns></returns>
        private Result LoadCodeViolationCollection()
        {
            // Rebuilds the shared violation collection from every member of the group. It keeps
            // only violations whose status is null or has a blank code. DisplayViolations is reset
            // first and set true only when at least one is kept and nothing failed, so any failure
            // leaves the no-violation control.
            Result result = Result.Success;
            
            // Set the code violation boolean state member to false (this will be based
            // on if we are able to load the code violations or not)
            DisplayViolations = false;

            // Get the inspections for all inspections - as we need to load
            // their children collections for individual inspections
            IInspectionCollection inspections =
                (IInspectionCollection)CompList.GetByID(INSPECTIONS);

            // Create a individual inspection with that inspection keys of all
            // our inspections in the collection
            IInspectionCodeViolationCollection insCodVioColl =
                (IInspectionCodeViolationCollection)CompList.GetByID(m_InspectionCodeViolationInfo);

            // Make sure none of the objects in memory are null
            if (inspections != null && insCodVioColl != null)
            {
                // Get all of the code violations for the inspection,
                // but first we need to clear out anything is already
                // in the collection

                result += insCodVioColl.Clear();

                // Check to see if all went well with the Clear()
                if (result.IsSuccess)
                {
                    foreach (IInspection insp in inspections)
                    {
                        // A failed Add ends only this inner loop. The outer loop moves on to the
                        // next member while result stays failed.
                        foreach (IInspectionCodeViolation insCodVio in insp.InspectionCodeViolations)
                        {
                            // Load the collection for this iteration of the inspection
                            result += insp.LoadByKey();

                            // Check to see if all went well with the loads
                            if (result.IsSuccess && insCodVio != null)
                            {
                                // We are only selecting code violations that do not have
                                // a Violation Status of anything - but if it has a violation
                                // status we don't care
                                if (insCodVio.ViolationStatus == null ||
                                    insCodVio.ViolationStatus.Code.Trim().Length == 0)
                                {
                                    // Add to the returned collection
                                    result += insCodVioColl.Add(insCodVio);

                                    // Make sure that we reslut a success
                                    if (result.HasFailed) break;
                                }
                            }
                        } // End foreach .. inspections
                    }
                } // End result.IsSuccess

                // Check to see if everything went well - simply a 
                // second check
                if (result.IsSuccess && insCodVioColl.Count > 0)
                {
                    // Since we are loading from the children from parent,
                    // and I am filtering for only the ones that do not have
                    // a violation status of anything, we can display
                    // the grid as we just need the total count on the bag
                    // DataSet
                    DisplayViolations = true;
                }
            }
            return result;
        }


        #endregion
        #endregion

        #region Class fields
        /// <summary>
        /// Status and Error codes
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Codes attached to the Critical results built by DisplayMessage: 1 when showing the
            /// message fails, 2 when the resource string cannot be read.
            /// </summary>
            public static long FAILEDOperation = 1, UNABLEToReadResource = 2;
        }

        // Constant for the message when copying an inspection fails
        const string COPYFAILED = "Failed to copy the inspection.";

        // Constant for the key of the re-inspection in the component list
        const string m_PlanReInspection = "ReInspection";

        // Constant for the key of the compliance information in the component list
        const string m_PlanComplianceInfo = "InspectionCodeViolation";

        // Constant for the boolean member for finding out if things
        // have been updated already
        const string UPDATED = "Updated";

        // Members for Code Violations
        // Constant for code violations/viloation status constant
        // for getting/setting a value in the "global" UIAppletState
        // so we have a common workspace
        const string m_InspectionCodeViolationInfo = "InspectionCodeViolationCollection";

        #endregion
    }
}

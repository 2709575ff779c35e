/*
 * Drives the create-inspection page for a planning application: it registers the inspection,
 * planning application, re-inspection and code-violation components in CompList, fills them from
 * page controls, checks the user's access and input, then adds the inspection to the application.
 * Saving runs in up to two passes keyed by the "SaveInsp" state value. The first pass validates
 * and, when the entered result is partial or calls for re-inspection, opens a modal re-inspection
 * page and stops; OnReInspectionOkay then sets the flag so the next save skips those steps and
 * records the re-inspection. The lookup popups share one session slot, SessionPopupSource, which
 * records the control that started the popup; the close callbacks read and remove it to write the
 * chosen value back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using CDRUtils = Welririx.CDR.CDRUtils;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Collections.Generic;
using Welririx.Resources;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
    public class CreatePlanInspectionApplet : Welririx.UI.Web.ChildVisualApplet
    {
        private const string m_INSP = "Inspection";
        /// <summary>
        /// CompList IDs for the components this applet works on; SetDefaultValues registers each
        /// one if missing and the other methods fetch them back by these IDs.
        /// </summary>
        private const string m_PlanInspection     = "Inspection";
        private const string m_PlanReInspection   = "ReInspection";
        private const string m_PlanComplianceInfo = "InspectionCodeViolation";
        /// <summary>
        /// Reference to the inspection hours box, looked up in InitialLoad and kept in state across
        /// requests, so SavePlanInspection can attach the negative-hours message to its ID.
        /// </summary>
        private EditBox ebInspectionHours = new EditBox();

        public CreatePlanInspectionApplet()
        {
        }

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/CreatePlanInspection.aspx";
            }
        }

        /// <summary>
        /// Session key prefixed with the instance ID, so each applet instance has its own slot for
        /// the ID of the control that opened a popup; popup openers write it and the close
        /// callbacks read and remove it.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }

        public override Result InitView()
        {
            return SetViewPage(PagePath + "/CreatePlanInspection.aspx");
        }

        /// <summary>
        /// On first load, locks the application number box when InitView stored a non-empty number,
        /// then clears that one-shot value so later loads do not see it; a null or zero-length
        /// value leaves the box editable.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result=base.InitialLoad();
            EditBox txtAppNo = (EditBox)FindControl("ebApplicationNumber");
            string strAppNo = (string)GetStateValue("InitialAPNo");
            if (txtAppNo != null && strAppNo != null && strAppNo.Length > 0)
            {
                txtAppNo.Enabled = false;
            }
            ClearStateValue("InitialAPNo");
            ebInspectionHours = base.FindControl<EditBox>("ebInspHrs");
            SaveStateValue("ebInspectionHours", ebInspectionHours);
            return result;
        }

        /// <summary>
        /// Opens the page for an existing planning application by handing its number to the keyed
        /// overload.
        /// </summary>
        public Result InitView(IPlanningApplication comp)
        {

            return InitView(comp.ApplicationNumber);
        }

        /// <summary>
        /// Stores the key as the initial application number for InitialLoad and opens the page as
        /// an 800 by 636 window. When the key is not null, the registered inspection is pointed at
        /// that application number and the registered planning application is given the same number
        /// and loaded if it is not loaded yet. The key is cast straight to string, so it must be a
        /// string or null; null opens the page with no application chosen.
        /// </summary>
        public Result InitView(object objKey)
        {
            Result result = Result.Success;
            string strAppNo = ((string)objKey);
            SaveStateValue("InitialAPNo", objKey);
            result = OpenWindow(PagePath + "/CreatePlanInspection.aspx", 800, 636);
            IInspection objInsp = null;
         
            if (strAppNo != null)
            {
                //new inspection
                objInsp = (IInspection)CompList.GetByID(m_PlanInspection);

                objInsp.PlanningApplication.ApplicationNumber = strAppNo;

                IPlanningApplication m_Plan = (IPlanningApplication)CompList.GetByID("PlanningApplication");
                if (m_Plan != null)
                {
                    m_Plan.ApplicationNumber = strAppNo;
                    if (!m_Plan.IsLoaded)
                        m_Plan.LoadByKey();
                }
            }

            return result;
        }

        /// <summary>
        /// After the base defaults succeed, registers the four working components under their IDs
        /// only when absent, so running this again keeps existing components and the data already
        /// entered in them. The inspection and planning application are added by class name, the
        /// re-inspection and code-violation components as new instances created for the current
        /// user.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
            {
                if (CompList.GetByID(m_PlanInspection) == null)
                {
                    //app form not on server yet, add
                    CompList.Add("Welririx.CDR.Planning.Inspection", m_PlanInspection);
                }

                if (CompList.GetByID("PlanningApplication") == null)
                {
                    //app form not on server yet, add
                    CompList.Add("Welririx.CDR.Planning.PlanningApplication", "PlanningApplication");
                }

                //start reinsp
                IInspection objReInsp = ServerApplication.NewComponent <IInspection>(this.CurrentUser);
                if (CompList.GetByID(m_PlanReInspection) == null)
                {
                    CompList.Add(objReInsp, m_PlanReInspection);
                }
                //end reinsp

                //start violation
                IInspectionCodeViolation objComplianceInfo = ServerApplication.NewComponent<IInspectionCodeViolation>(this.CurrentUser);
                if (CompList.GetByID(m_PlanComplianceInfo) == null)
                {
                    CompList.Add(objComplianceInfo, m_PlanComplianceInfo);
                }
                //end violation
            }

            return result;
        }

        /// <summary>
        /// Binds CreatePlanInspection.aspx to the component registered under the inspection ID,
        /// declared with the planning application class name.
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("CreatePlanInspection.aspx", "Welririx.CDR.Planning.PlanningApplication", m_PlanInspection));
            return Result.Success;

        }

        /// <summary>
        /// Removes every state and session value this applet sets, including the re-inspection
        /// flag, so a fresh use of the page starts from the first save pass.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("InitialAPNo");
            ClearStateValue(SessionPopupSource);
            ClearStateValue("SaveInsp");
            ClearStateValue("ebInspectionHours");
        }

        /// <summary>
        /// Keeps the hours box reference in state between requests; RetrieveStateSettings restores
        /// it so handlers on later requests can still use its ID.
        /// </summary>
        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();            
            SaveStateValue("ebInspectionHours", ebInspectionHours);
        }

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            ebInspectionHours = (EditBox)GetStateValue("ebInspectionHours");
            return result;
        }

        /// <summary>
        /// Creates the inspection in one or two passes. Without the "SaveInsp" flag it reads the
        /// form, resolves the inspection type, validates, and may stop to open the type popup or
        /// the re-inspection modal; with the flag it goes straight to saving and then records the
        /// re-inspection. It returns early, without adding the inspection, whenever a popup or the
        /// negative-hours message is shown.
        /// </summary>
        public Result SavePlanInspection()
        {

            Result result = Result.Success;
            bool bIsPartial = false;
            bool boolFailed = false;
            string strSaveInsp = "";
            // The flag is set to "true" by OnReInspectionOkay once the re-inspection modal is
            // accepted; any other value, or none, means the first pass.
            if (GetStateValue("SaveInsp") != null)
                strSaveInsp = (string)GetStateValue("SaveInsp");

            IInspection objPlanInspection = (IInspection)CompList.GetByID(m_PlanInspection);
            IPlanningApplication oPlan = (IPlanningApplication)CompList.GetByID("PlanningApplication");
            
            // If either component is missing from CompList the method returns Success without
            // doing anything.
            if (objPlanInspection != null && oPlan != null)
            {
                if (strSaveInsp.CompareTo("true") != 0)
                {
                    String strType = "";
                    String strDesc = "";
                    strType = (String)GetControlValContaining("ebInspectionType");
                    strDesc = (String)GetControlValContaining("ebInspectionDescription");

                    // Reloads the application from the number in the form and copies its
                    // application type to the inspection type, since inspection types are looked
                    // up per application type.
                    objPlanInspection.PlanningApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
                    objPlanInspection.PlanningApplication.LoadByID();
                    objPlanInspection.InspectionType.ApplicationType.ApplicationTypeKey = objPlanInspection.PlanningApplication.ApplicationType.ApplicationTypeKey;

                    // With no description entered, the typed code is matched with Like against the
                    // types of this application type: several matches open the type popup so the
                    // user picks one and the save stops here; exactly one fills in its
                    // description; none leaves the form as it is for Validate.
                    if (strDesc == "")
                    {
                        IInspectionTypeCollection iPlanITCol = NewComponent<IInspectionTypeCollection>();
                        DBOperativeCollection DBOpColl = new DBOperativeCollection();
                        DBOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.ApplicationType", ComparisonOperator.EqualTo, objPlanInspection.PlanningApplication.ApplicationType.ApplicationTypeKey));
                        DBOpColl.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.Code", ComparisonOperator.Like, strType));
                        iPlanITCol.Load(DBOpColl);
                        if (iPlanITCol.Count > 1)
                        {
                            result += PlanInspectionTypePopup();
                            return result;
                        }
                        else if (iPlanITCol.Count == 1)
                        {
                            IInspectionType iPlanIT = NewComponent<IInspectionType>();
                            iPlanIT.Code = strType;
                            iPlanIT.ApplicationType.ApplicationTypeKey = objPlanInspection.PlanningApplication.ApplicationType.ApplicationTypeKey;
                            iPlanIT.Load();
                            result += SetControlValueContaining("ebInspectionDescription", iPlanIT.Description);
                        }
                    }

                    // Validate can reject input while only showing a message, so it reports that
                    // through boolFailed, which the check below tests alongside the result.
                    result += Validate(objPlanInspection, oPlan, out boolFailed);
                }

                if (result.IsSuccess && !result.IsNoDataFound && !boolFailed)
                {
                    // Any minus sign in the hours text blocks the save with a localized message on
                    // the hours box; the text is not otherwise parsed here.
                    if (Converter.CastToString(GetControlValueContaining("ebInspHrs")).Contains("-"))
                    {
                        result += Page.AddCommand(new CmdSetValidationMsg(ebInspectionHours.ID, LoadLocalString("NegativeHours")));
                        return result;
                    }
                    if (strSaveInsp.CompareTo("true") != 0)
                    {
                        // A result counts as partial only when its code is set, the result type
                        // allows partial checks and the inspection is marked partial.
                        if (objPlanInspection.InspectionResult.Code.Trim() != "" && objPlanInspection.InspectionResult.CheckForPartial && objPlanInspection.IsPartial)
                        {
                            bIsPartial = true;
                        }

                        // Partial or re-inspection results need a follow-up scheduled first, so
                        // the modal opens and this pass ends; accepting the modal sets the flag
                        // for the next call of this method.
                        if ((bIsPartial || objPlanInspection.InspectionResult.ResultAction == PlanningInspectionResultAction.Reinspection))
                        {
                            result += OpenModalWindow(PagePath + "/PlanReInspection.aspx", 700, 636, "Schedule Re-Inspection");
                            return result;
                        }
                    }


                    // Only a set schedule date is checked against the schedule condition, and that
                    // check replaces the earlier result rather than adding to it.
                    if (objPlanInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
                    {
                        result = objPlanInspection.CheckScheduleCondition();
                    }

                    if (result.IsSuccess)
                    {
                        result += oPlan.AddInspection(objPlanInspection);

                        // Failure code 4730003 from AddInspection is shown as an invalid
                        // inspection type on the type box; other failures are only returned.
                        if (result.HasFailed)
                        {
                            if (result.Code == 4730003L)
                            {
                                result += DisplayMessage("InvalidInspType", "ebInspectionType");
                            }
                        }
                        else
                        {
                            // On the second pass the inspection has just been added, and the
                            // re-inspection and compliance data are recorded against it.
                            if (strSaveInsp.CompareTo("true") == 0)
                            {
                                result += ScheduleReInspection(objPlanInspection);

                            }

                            if (result.IsSuccess)
                            {
                                // Moves the application to its next state only when a result code
                                // was entered.
                                if (objPlanInspection.InspectionResult.Code.Trim() != "")
                                {
                                    result += oPlan.ProcessNextState();
                                }

                                if (result.IsSuccess)
                                {
                                    int iPlanAppKey = objPlanInspection.PlanningApplication.PlanningApplicationKey;
                                    string strInspID = objPlanInspection.InspectionKey.ToString();
                                    int iInspKey = objPlanInspection.InspectionKey;

                                    // Don't allow saving negative hours.
                                    string sInspHours = Converter.CastToString(GetControlValueContaining("ebInspHrs"));
                                    // Repeats the hours check before closing the view; when it
                                    // fails only the message is shown.
                                    if (sInspHours.Length > 0 && sInspHours.Contains("-"))
                                    {
                                        Page.AddCommand(new CmdSetValidationMsg(ebInspectionHours.ID, LoadLocalString("NegativeHours")));
                                    }
                                    else
                                    {
                                        // With a parent applet the view closes back to it;
                                        // otherwise the user is sent home and the application
                                        // status applet opens. Both pass the application key, a
                                        // success message with the new inspection key, and the
                                        // viewer applet for that inspection.
                                        if (ParentDelegate != null)
                                        {
                                            CloseView(iPlanAppKey, null, true, true, iPlanAppKey, "Successfully created Inspection #", strInspID, "", "Welririx.CDR.Planning.PlanInspectionViewerApplet", iInspKey);
                                        }
                                        else
                                        {
                                            ReturnToHomePage();
                                            CallChildApplet("Welririx.CDR.Planning.PlanningApplicationStatusApplet", null, true, true, iPlanAppKey, "Successfully created Inspection #", strInspID, "", "Welririx.CDR.Planning.PlanInspectionViewerApplet", iInspKey);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the form and the user's rights before a save and returns the results of any
        /// messages shown. failed is set whenever input is rejected, including when
        /// ValidatePageControls fails, which adds no message here. Access is checked over two
        /// security paths, one for creating this inspection type under this application type and
        /// one for the application's current status; entering a result also needs the matching
        /// record-results paths.
        /// </summary>
        public Result Validate(IInspection objPlanInspection, IPlanningApplication oPlan, out bool failed)
        {
            Result result = Result.Success;
            failed = false;
            if (objPlanInspection != null && oPlan != null)
            {
                // Inspection type validation runs only for a key of at least 1 and a code that is
                // neither empty nor a single space.
                if (objPlanInspection.InspectionType.InspectionTypeKey >= 1 && objPlanInspection.InspectionType.Code.Length > 0 && objPlanInspection.InspectionType.Code.CompareTo(" ") != 0)
                {
                    objPlanInspection.InspectionType.ValidateInspectionType();
                }

                // A result code that trims to the null-default string clears both the result and
                // who recorded it.
                if (objPlanInspection.InspectionResult.Code.Trim().Equals(NullDefault.StringDefault))
                {
                    objPlanInspection.InspectionResult.Clear();
                    objPlanInspection.ResultBy.Clear();
                }

                if (ValidatePageControls() && result.IsSuccess)
                {
                    string strTypeofPlan = objPlanInspection.InspectionType.ApplicationType.ApplicationType;
                    string strInspType = objPlanInspection.InspectionType.Code;
                    string[] appletId = { "CDR", "Planning", "Application Types", strTypeofPlan, "Inspection", strInspType, "Create Inspection", "Create Inspection" };
                    string[] statusIds = { "CDR", "Planning", "Status Codes", "Inspection", "Create Inspection", "Create", "Status", objPlanInspection.PlanningApplication.PlanApplicationStatus.Code };
                    Result secAppletResult;
                    Result secStatusResult;
                    // The GetAccessId results tell whether the security paths could be resolved;
                    // HasAccess below then decides whether the user holds them.
                    CurrentUser.GetAccessId(appletId, out secAppletResult);
                    CurrentUser.GetAccessId(statusIds, out secStatusResult);
                    if (secAppletResult.IsSuccess && secStatusResult.IsSuccess)
                    {
                        if (CurrentUser.HasAccess(appletId) && CurrentUser.HasAccess(statusIds))
                        {
                            // Keeps the planning application component on the same number as the
                            // inspection's application, since SavePlanInspection adds the
                            // inspection to that component.
                            if (oPlan.ApplicationNumber.CompareTo(objPlanInspection.PlanningApplication.ApplicationNumber) != 0)
                                oPlan.ApplicationNumber = objPlanInspection.PlanningApplication.ApplicationNumber;

                            // A non-blank assignee must be an inspector; a wrong one marks the
                            // field, but the checks below still run.
                            if (objPlanInspection.AssignedTo != null && objPlanInspection.AssignedTo.EmployeeID.Length > 0 && objPlanInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0 && !objPlanInspection.AssignedTo.IsInspector)
                            {
                                result += DisplayMessage("InvalidAssignee", "ebAssignedTo");
                                failed = true;
                            }
                            // The arrays are reused for the record-results paths, which are
                            // checked only when a result code was entered.
                            appletId = new string[] { "CDR", "Planning", "Application Types", strTypeofPlan, "Inspection", strInspType, "Record Inspection Results", "Record Inspection Results" };
                            statusIds = new string[] { "CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View", "Status", objPlanInspection.PlanningApplication.PlanApplicationStatus.Code };

                            if (objPlanInspection.InspectionResult.Code.Trim() != "")
                            {
                                if ((!CurrentUser.HasAccess(appletId) || !CurrentUser.HasAccess(statusIds)))
                                {
                                    result += DisplayMessage("InvalidResultsAccess", "ebInspectionResult");
                                    failed = true;
                                }
                                else
                                {
                                    // The result code must be one of the filter codes allowed for
                                    // this inspection type; ResultBy is set to the current
                                    // employee whether or not this check passes.
                                    if (!CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.InspectionResult, objPlanInspection.InspectionType.InspectionTypeKey, objPlanInspection.InspectionResult.Code, CurrentUser))
                                    {
                                        result += DisplayMessage("InvalidResult", "ebInspectionResult");
                                        failed = true;
                                    }

                                    objPlanInspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                                }
                            }
                        }
                        else
                        {
                            result += DisplayMessage("InvalidUserAccessInspType", "ebInspectionType");
                            failed = true;
                        }
                    }
                    else
                    {
                        result += DisplayMessage("InvalidInspTypeAccess", "ebInspectionType");
                        failed = true;
                    }
                }
                else
                {
                    failed = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Records the inspection's result together with the registered re-inspection and
        /// code-violation components. When the re-inspection has a date and the inspection type has
        /// a schedule-condition handler with a key above 1, that handler is called with the
        /// application and the re-inspection. Only an explicit boolean false clears the
        /// re-inspection date and shows the NotSchedule message; a null or non-boolean return, or a
        /// failed call, keeps the date. Nothing happens if the inspection or re-inspection is
        /// missing.
        /// </summary>
        public Result ScheduleReInspection(IInspection objPlanInspection)
        {
            Result oResult = Result.Success;

            IInspection objPlanReInspection = (IInspection)CompList.GetByID(m_PlanReInspection);
            IInspectionCodeViolation objPlanComplianceInfo = (IInspectionCodeViolation)CompList.GetByID(m_PlanComplianceInfo);

            if (objPlanInspection != null && objPlanReInspection != null)
            {
                // check if the user may schedule the reinspection on the same trip
                if (objPlanReInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
                {
                    if (objPlanInspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
                    {
                        object objRetVal = null;
                        oResult = ServerApplication.InvokeSpecificEvent(objPlanInspection.InspectionType.ScheduleConditionFormula.HandlerKey, CurrentUser.UserInfo, out objRetVal, objPlanInspection.PlanningApplication, objPlanReInspection);

                        if (oResult.IsSuccess && objRetVal != null && objRetVal.GetType() == typeof(bool) && (bool)objRetVal == false)
                        {
                            objPlanReInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
                            oResult += DisplayMessage("NotSchedule", "");
                        }
                    }
                }

                oResult += objPlanInspection.RecordInspectionResult(objPlanReInspection, objPlanComplianceInfo);
            }

            return oResult;
        }

        /// <summary>
        /// Loads the localized text for the message ID. A control ID equal to the null-default
        /// string shows it as a warning box; any other ID attaches it as a validation message to
        /// that control. If the text cannot be loaded nothing is shown and the failure is returned.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {

            Result result = Result.Success;
            string strMessage = NullDefault.StringDefault;
            result += ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID);

            if (result.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                    result += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.Warning);
                else
                    result += SetValidationMessage(p_strControlID, strMessage);
            }

            return result;
        }

        /// <summary>
        /// Opens the application lookup popup; the ID of the control that raised the event is
        /// stored first so PopupClosed knows which control receives the chosen key.
        /// </summary>
        public Result PlanApplicationsPopup()
        {
            Result result = Result.Success;
            Object[] args ={ true };
            (VContext).Session[SessionPopupSource] = (VContext).SourceID;
            result = CallChildApplet("Welririx.CDR.Planning.PlanApplicationsPopupApplet", new EventDelegate(PopupClosed), args);
            return result;
        }

        /// <summary>
        /// Opens the inspection type lookup with the typed code and description. Before that, the
        /// inspection is pointed at the application number in the form and it and its application
        /// are loaded, so the popup receives an inspection tied to that application.
        /// </summary>
        public Result PlanInspectionTypePopup()
        {
            Result result = Result.Success;

            String strType = "";
            String strDesc = "";
            strType = (String)GetControlValContaining("ebInspectionType");
            strDesc = (String)GetControlValContaining("ebInspectionDescription");

            IInspection iPlanInspection = (IInspection)CompList.GetByID(m_PlanInspection);
            if (iPlanInspection != null)
            {
                iPlanInspection.PlanningApplication.ApplicationNumber = (string)GetControlValue("ebApplicationNumber");
                result = iPlanInspection.LoadByID();
                result = iPlanInspection.PlanningApplication.LoadByID();
            }
            (VContext).Session[SessionPopupSource] = (VContext).SourceID;
            result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionTypePopupApplet", new EventDelegate(InspectionTypePopupClosed), true, iPlanInspection, true, strType, strDesc);
            return result;
        }

        /// <summary>
        /// Applies the type chosen in the type popup. Bound grid columns map to the inspection type
        /// key, to the code written into the control that opened the popup, and to the description
        /// box; keys of 1 or less are ignored. The session slot is removed once read, and without a
        /// grid or a stored source nothing changes. Always returns Success.
        /// </summary>
        public Result InspectionTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && (info[0] is GridState) && VContext.Session[SessionPopupSource] != null)
            {
                string strPopupSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;
                IInspection iPlanInspection = (IInspection)CompList.GetByID(m_PlanInspection);
                if (gs !=null && gs.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow gr in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell gc in gr.Cells)
                        {
                            if (gc.Column.ID != null)
                            {
                                if ( gc.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0 )
                                {
                                    int iITKey = int.Parse(gc.Value.ToString());
                                    if (iITKey > 1 && iPlanInspection != null)
                                    {
                                        iPlanInspection.InspectionType.InspectionTypeKey = iITKey;
                                    }
                                }
                                else if ( gc.Column.Bind.CompareTo("InspectionType.Code") == 0 )
                                    SetControlValue(strPopupSource, gc.Value.ToString());
                                else if ( gc.Column.Bind.CompareTo("InspectionType.Description") == 0 )
                                    SetControlValueContaining("ebInspectionDescription", gc.Value.ToString());
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }


        /// <summary>
        /// Shared close callback for the lookup popups. A grid result writes its selected key into
        /// the control that opened the popup; any other first argument is written as text. The
        /// stored source is removed in both cases, and with no stored source the value is dropped.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && (info[0] is GridState))
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string strPopupSource = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState gs = info[0] as GridState;
                    if (gs.SelectedKey != null)
                    {
                        return SetControlValue(strPopupSource, Converter.CastToString(gs.SelectedKey));
                    }
                }
            }
            else if (info != null && info.Length > 0 && VContext.Session[SessionPopupSource] != null)
            {
                string strPopupSource = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                SetControlValue(strPopupSource, info[0].ToString());
            }

            return Result.Success;
        }

        /// <summary>
        /// Opens the filter-code popup for inspection results, limited to the inspection's type and
        /// seeded with the result code typed in the form; PopupClosed writes the pick back into the
        /// source control. Without a registered inspection no popup opens.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;
            IInspectionResult iPlanInspResult = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionResult", null, CurrentUser);
            if (iPlanInspResult != null)
            {
                iPlanInspResult.Code = (System.String)GetControlValueContaining("ebInspectionResult");
            }

            IInspection iPlanInspection = (IInspection)CompList.GetByID(m_PlanInspection);
            if (iPlanInspection != null)
            {
                (VContext).Session[SessionPopupSource] = (VContext).SourceID;
                result = CallChildApplet("Welririx.CDR.Planning.PlanFilterCodePopupApplet", new EventDelegate(PopupClosed), CDRFilterCodeGroupType.InspectionResult, iPlanInspection.InspectionType.InspectionTypeKey, iPlanInspResult.Code);
            }
            return result;
        }

        /// <summary>
        /// A same-trip inspection number of 1, or text that does not parse as an integer, is
        /// cleared before the inspection lookup opens. Example: "1" and "x" are cleared, while "2"
        /// and an empty value are kept.
        /// </summary>
        public Result OnPlanInspectionPopup()
        {
            Result result = Result.Success;
            Object[] args ={ true };
            try
            {
                object objSameTrip;
                // if same trip, check values
                objSameTrip = GetControlValueContaining("ebSameTripInspNo");

                if (objSameTrip != null && Converter.CastToString(objSameTrip).Length > 0 && (int.Parse(Converter.CastToString(objSameTrip)) == 1))
                {
                   SetControlValueContaining("ebSameTripInspNo", "");
                }

            }
            catch { SetControlValueContaining("ebSameTripInspNo", ""); }

            
            (VContext).Session[SessionPopupSource] = (VContext).SourceID;
            result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionPopupApplet", new EventDelegate(PopupClosed), args);
            return result;
        }

        /// <summary>
        /// Accept handler of the re-inspection modal. After page validation, a non-blank assignee
        /// must be an inspector and then marks the re-inspection assigned, while no assignee marks
        /// it unassigned. If the assignee is valid, the modal closes with "SavePlanInspection" and
        /// the "SaveInsp" flag is set, which makes the next SavePlanInspection call take the second
        /// pass; an invalid assignee leaves the modal open with a message.
        /// </summary>
        public Result OnReInspectionOkay()
        {
            Result result = Result.Success;
            bool IsValidAssign = true;

            if (ValidatePageControls())
            {
                IInspection objPlanReInspection = (IInspection)CompList.GetByID(m_PlanReInspection);

                if (objPlanReInspection != null)
                {
                    if (objPlanReInspection.AssignedTo != null && objPlanReInspection.AssignedTo.EmployeeID.Length > 0 && objPlanReInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        if (objPlanReInspection.AssignedTo.IsInspector)
                            objPlanReInspection.IsAssigned = true;
                        else
                        {
                            IsValidAssign = false;
                            result += DisplayMessage("InvalidAssignee", "");
                        }
                    }
                    else
                        objPlanReInspection.IsAssigned = false;


                    if (IsValidAssign)
                    {
                        result = CloseModalView("SavePlanInspection");
                        SaveStateValue("SaveInsp", "true");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Leaves the "SaveInsp" flag unset, so a later save starts again at the first pass.
        /// </summary>
        public Result OnCancelClick()
        {
            return CloseModalView(false);
        }
    }
}

/*
 * Drives a planning inspection "record result" window: it loads one inspection and its application
 * into a shared component list, shows tabbed detail, attachment, log, condition and code-violation
 * views, and records the chosen result. Three components are created up front and looked up by id
 * throughout: the inspection, a re-inspection and a code-violation record. Saving runs through
 * OnRecordResultSave, which either records the result at once or opens a re-inspection or
 * compliance modal. Those modals finish through SaveInspection. Per-instance state values and
 * session entries carry the current page, the inspection-type pair, the popup source control and
 * the "Updated" flag across requests. Access rights built from application type, inspection type
 * and application status decide which tabs, grids and save buttons are usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.UI;

namespace Welririx.CDR.Planning
{
	public class PlanInspectionRecordResultApplet : InfoViewerApplet
	{
		#region 02 CONSTANTS, ENUMS, T HELPER CLASSES 
		#region 02.10 Constants
		/// <summary>
		/// Same text as m_PlanInspection, so GetByID("Inspection") and GetByID(m_PlanInspection)
		/// return the same component.
		/// </summary>
		const string m_Inspection = "Inspection";
		const string ApplicationDetailMoniker = "Welririx.CDR.Planning.ApplicationDetail";
		const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";
		const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet";
		const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailsPopupApplet";
		const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanInspectionDetailsPopupApplet";
		const string InspectionDetailMoniker = "Welririx.CDR.Planning.InspectionDetail";
		/// <summary>
		/// Component-list ids used by SetDefaultValues when registering the three working
		/// components, and by every later lookup.
		/// </summary>
		const string m_PlanInspection = "Inspection";
		const string m_PlanReInspection = "ReInspection";
		const string m_PlanComplianceInfo = "InspectionCodeViolation";

		const int m_nActionAdd = 1;
		const int m_nActionUpd = 2;

		/// <summary>
		/// State key for a flag that is false after SetDefaultValues and true once any save
		/// succeeds; OnClose and OnCancelClick hand it back to the caller.
		/// </summary>
		const string UPDATED = "Updated";

		#endregion
		#endregion

		#region 03 CONSTRUCTORS AND INITIALIZERS
		public PlanInspectionRecordResultApplet() : base()
		{
		}
		#endregion


		#region 04 PROPERTIES 
		#region 04.20 Base overrides
		/// <summary>
		/// Session keys are prefixed with the applet instance id so two open copies of this window
		/// keep separate entries; CleanUpStateSettings removes each of them.
		/// </summary>
		private string InitialValue
		{
			get { return VContext.InstanceId + "_InfoViewerInitVal"; }
		}

		public string ComponentName
		{
			get { return VContext.InstanceId + "_InfoViewerComponentName"; }
		}

		private string GridName
		{
			get { return VContext.InstanceId + "_InfoViewerGridName"; }
		}

		private string ZoomColumn
		{
			get { return VContext.InstanceId + "_LastZoomColumn"; }
		}

		protected override string PageUrl
		{
			get { return (PagePath + "/PlanInspectionRecordResult.aspx"); }
		}

		#endregion

		#region 04.50 Page-specific properties

		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		protected string CurrentInspType
		{
			get { return (string)GetStateValue("CurrentInspType"); }
			set { SaveStateValue("CurrentInspType", value); }
		}

		// The following properties impersonate the ComponentApplet as a kind of "Interface".
		public string AccessType
		{
			get { return "InspRecordResult"; }
		}

		/// <summary>
		/// Builds the rights path from the cached "appType/inspType" pair, e.g. "A/B" gives
		/// "CDR/Planning/Application Types/A/Inspection/B/Record Inspection Results/"; returns null
		/// until SetAccessFromInspectionType has stored a pair.
		/// </summary>
		public string BaseAccessPath
		{
			get
			{
				if (CurrentInspType != null)
				{
					// Only the first two segments are used, so the pair must contain at least one
					// slash.
					string appType = CurrentInspType.Split('/')[0];
					string inspType = CurrentInspType.Split('/')[1];
					return ("CDR/Planning/Application Types/" + appType + "/Inspection/" + inspType + "/Record Inspection Results/");
				}
				return null;
			}
		}

		/// <summary>
		/// Missing state reads as an empty string rather than null, so callers can compare codes
		/// without a null check.
		/// </summary>
		private string InitialResultCode
        {
			get
            {
				if (GetStateValue("InitialResultCode") == null)
                {
					return "";
                }
				else
                {
					return GetStateValue("InitialResultCode").ToString();
                }
            }
			set { SaveStateValue("InitialResultCode", value); }
		}
		#endregion
		#endregion


		#region 05 BASE CLASS OVERRIDES WITH INTERAL RELEVANCE


		protected override Result RetrieveStateSettings()
		{
			return base.RetrieveStateSettings();
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Clears every state value and per-instance session entry this applet writes, so a reused
		/// instance starts with no stale page, type pair or popup source.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("CurrentPage");
			ClearStateValue("CurrentInspType");
			ClearStateValue("InfoViewerGridName");
			ClearStateValue("InfoViewerInitVal");
			ClearStateValue("InfoViewerComponentName");
			ClearStateValue("LastZoomColumn");
			ClearStateValue("IsZoomView");
			ClearStateValue(UPDATED);
			ClearStateValue("CurrentAction");
			ClearStateValue("InitialResultCode");

			VContext.Session.Remove(SessionPopupSource);
			VContext.Session.Remove(GridName);
			VContext.Session.Remove(ZoomColumn);
			VContext.Session.Remove(ComponentName);
			VContext.Session.Remove(InitialValue);
		}

		/// <summary>
		/// Resets the component list to three fresh components: an inspection, a second inspection
		/// used as the re-inspection, and a code-violation record. Their ids are the constants
		/// above. Exceptions go to an error box, and the base result is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			// Set before the base call so validation treats the page as a tab-pane page.
			PageValidationMode = PageValidationMode.PageSupportingTabpaneV1;
			try
			{
				result = base.SetDefaultValues();

				if (CompList != null)
				{
					CompList.Clear();
				}

				IInspection oInsp = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser);
				if (oInsp != null)
				{
					CompList.Add(oInsp, m_PlanInspection);
				}

				IInspection oReInspection = (IInspection)ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser);
				if (oReInspection != null)
				{
					CompList.Add(oReInspection, m_PlanReInspection);
				}

				IInspectionCodeViolation oComplianceInfo = (IInspectionCodeViolation)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionCodeViolation", null, CurrentUser);
				if (oComplianceInfo != null)
				{
					CompList.Add(oComplianceInfo, m_PlanComplianceInfo);
				}

				// A new window starts as "nothing saved" so closing without saving reports false.
				SaveStateValue(UPDATED, false);
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}
		#endregion
		#region 08 PAGE-SPECIFIC IMPLEMENTATIONS


		/// <summary>
		/// Passing true disables, false enables both the assign and save-and-close buttons of the
		/// result navigation bar; the two command results are combined.
		/// </summary>
		Result DisableSaveButton(bool Disable)
		{
			Result result = Result.Success;
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbPlanInspectionRecordResult", "btnAssignInspection", Disable));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbPlanInspectionRecordResult", "btnSaveClose", Disable));
			return result;
		}

        /// <summary>
        /// Depth-first, pre-order search that returns the first NavigationBar found under the given
        /// control, including the control itself, or null when the subtree has none.
        /// </summary>
        private NavigationBar findNavBar(Control cont)
        {
            if (cont is NavigationBar) return cont as NavigationBar;
            if (cont.HasControls())
            {
                for (int r = 0; r < cont.Controls.Count; r++)
                {
                    NavigationBar resNav = findNavBar(cont.Controls[r]);
                    if (resNav != null) return resNav;
                } 
            }
            return null;
        }


		Result ReloadAttachments()
		{
			Result result = Result.Success;
			result = FillTab("tpResultInfo", "Attachments", PagePath + "/PlanInspViewerAttachmentsTab.ascx");
			return result;
		}

		Result ReloadLog()
		{
			Result result = Result.Success;
			result = FillTab("tpResultInfo", "Log", PagePath + "/PlanInspRecResultsTabLog.ascx");
			return result;
		}

		/// <summary>
		/// Runs on page load and branches on the page recorded in "CurrentPage". For the result
		/// page it wires tabs and sets access. For the re-inspection page it pre-fills the assigned
		/// inspector.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			string curPage = "";

			curPage = (string)GetStateValue("CurrentPage");
			if (curPage.Length > 0 && curPage.CompareTo("PlanInspectionRecordResult.aspx") == 0)
			{
				// Results portion of PlanInspectionRecordResult page

				PlanInspectionRecordResult recordResultPage = (PlanInspectionRecordResult)VContext.Page;

				// Re-enable the save buttons in case they were disabled.
				DisableSaveButton(false);

				TabPane tabPane = (TabPane)recordResultPage.FindControl("tpResultInfo");
				// Only tabs bound to this applet's moniker are claimed; they get this instance's
				// id, and the results, code-violation and condition tabs have their user controls
				// loaded now instead of on first swap.
				foreach (Control c in tabPane.Controls)
				{
					TabPage tabPage = c as TabPage;

					if (tabPage.Moniker == "Welririx.CDR.Planning.PlanInspectionRecordResultApplet")
					{
						tabPage.AppletId = VContext.InstanceId;

						switch (tabPage.Method)
						{
							case "Rule_swpResults":
								result = tabPage.LoadContent(PagePath + "/PlanInspRecResultsTabResults.ascx");
								break;
							case "Rule_swpCodeViolations":
								result = tabPage.LoadContent(PagePath + "/PlanInspRecResultsTabCodeViols.ascx");
								break;
							case "Rule_swpConditions":
								result = tabPage.LoadContent(PagePath + "/PlanInspRecResultsTabConditions.ascx");
								break;
							default:
								break;
						}
					}
				}

				// The base load runs after the tabs have content, so it can fill those controls.
				result += base.InitialLoad();
				if (result.IsSuccess)
				{
					IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");
					if (oPlanInspection != null)
					{
						// Remembers the result code as loaded so later code can tell whether the
						// user changed it.
						InitialResultCode = oPlanInspection.InspectionResult.Code;
					}
				}

				// False means tab visibility is recomputed only if the application/inspection type
				// pair differs from the cached one.
				result += SetAccessFromInspectionType(false);
			}
			else if (curPage.Length > 0 && curPage.CompareTo("PlanReInspection.aspx") == 0)
			{
				// The re-inspection defaults to whoever the application reports as the inspector
				// assigned to the original inspection; nothing is changed if that lookup fails or
				// finds nobody.
				IInspection oPlanInspection = (IInspection)CompList.GetByID(m_PlanInspection);
				IInspection oPlanReInspection = (IInspection)CompList.GetByID(m_PlanReInspection);
				if(oPlanInspection!=null&& oPlanReInspection!=null)
                {
					IEmployee employee = null;
					result = oPlanInspection.PlanningApplication.GetAssignedInspector(oPlanInspection, ref employee);
					if (result.IsSuccess && employee != null)
                    {
						oPlanReInspection.AssignedTo = employee;
                    }
                }
			}
			return result;
		}


		// Controller functions
		/// <summary>
		/// InitInfoViewer
		/// Parameters: key (PlanInspectionKey) and componentName
		/// Summary: Sets the InfoGridName that we want to find after we popup our window
		///          and the inital value so that we can select the selected row.
		/// </summary>
		public override Result InitInfoViewer(object key, string componentName)
		{
			SaveStateValue("InfoViewerGridName", GetDecoratedName("gPlanInspections"));
			SaveStateValue("InfoViewerInitVal", key);
			SaveStateValue("InfoViewerComponentName", componentName);
			SaveStateValue("LastZoomColumn", "Inspection.InspectionKey");
			return Result.Success;
		}

		/// <summary>
		/// Sets the component to the row that was clicked by setting the component's key, 
		/// loading it, and calling the handler
		/// and opening the popup window.
		/// </summary>
		public override Result InitView(object objKey)
		{
			Result result = Result.Success;
			try
			{
				int inspectionKey = (int)objKey;

				// IsZoomView is only defaulted here; a value set earlier by the array overload is
				// kept.
				if (GetStateValue("IsZoomView") == null)
				{
					SaveStateValue("IsZoomView", false);
				}

				InitInfoViewer(inspectionKey, "Inspection");

				IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");

				oPlanInspection.InspectionKey = inspectionKey;
				// Recursive collection processing loads the inspection's child collections
				// together with it.
				oPlanInspection.ProcessCollectionsRecursively = true;
				result = oPlanInspection.LoadByKey();
				if (result.IsSuccess)
				{
					// Load the application for information
					if (oPlanInspection.PlanningApplication.PlanningApplicationKey > 1)
					{
						oPlanInspection.PlanningApplication.LoadByKey();
					}

					result = OpenWindow(PagePath + "/PlanInspectionRecordResult.aspx", 800, 636);
					// Recorded after opening so InitialLoad on the new page takes the result-page
					// branch.
					SaveStateValue("CurrentPage", "PlanInspectionRecordResult.aspx");
				}
				else
				{
					throw new System.Exception(result.Description);
				}
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}

		/// <summary>
		/// Accepts { key } or { key, zoomFlag }. The key is unboxed to int and passed on as object,
		/// so the single-object overload runs. A null array returns an error result instead of
		/// opening anything.
		/// </summary>
		public Result InitView(object[] oParam)
		{
			Result result = Result.Success;
			if (oParam != null)
			{
				if (oParam.Length == 2)
				{
					SaveStateValue("IsZoomView", (bool)oParam[1]);
				}
				result = InitView((int)oParam[0]);
			}
			else
			{
				result = new Result(4730001, ResultSeverity.Error, "No Inspection Key Provided");
			}
			return result;
		}

		/// <summary>
		/// Tab-swap handlers: keys[0] is the tab name, and the user control is loaded into the tab
		/// pane that raised the event.
		/// </summary>
		public Result Rule_swpInspectionDetails(params object[] keys)
		{
			Result result = Result.Success;

			// Grid access is applied only after the content loaded, since it looks for the grid
			// control that the tab creates.
			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspectionViewerDetails.ascx");
			if (result.IsSuccess)
            {
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

        public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspectionApplicationDetails.ascx");
			if (result.IsSuccess)
            {
				result = SetAccessOnApplicationDetailArea();
			}

			return result;
		}

		public Result Rule_swpResults(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabResults.ascx");

			return result;
		}

		public Result Rule_swpComments(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabComments.ascx");

			return result;
		}

		public Result Rule_swpCodeViolations(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabCodeViols.ascx");

			return result;
		}

		public Result Rule_swpLog(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabLog.ascx");
			return result;
		}

		public Result Rule_swpConditions(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabConditions.ascx");
			return result;
		}

		public Result Rule_swpAttachments(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], PagePath + "/PlanInspViewerAttachmentsTab.ascx");
			if (result.IsSuccess)
            {
				SetAccessOnAttachmentArea();
            }
			return result;
		}


		/// <summary>
		/// Opens the inspection-detail picker filtered by this inspection's type. The source
		/// control id is stored first so the close handler knows where the choice came from.
		/// Nothing opens when the inspection has no type.
		/// </summary>
		public Result OnAddInspectionDetail()
		{
			Result result = Result.Success;

			IInspection pInspection = (IInspection)CompList.GetByID("Inspection");
			IInspectionType pInspectionType = pInspection.InspectionType;

			if (pInspectionType != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				result = CallChildApplet(InspectionDetailsPopupAppletMoniker,
				  new EventDelegate(OnInspectionDetailPopupClosed)
				  , new object[] { pInspectionType.InspectionTypeKey});
			}

			return result;
		}

		/// <summary>
		/// The picker returns the chosen detail type key in val[2], e.g. { a, b, "17" } gives 17.
		/// If the inspection already has a detail of that type nothing happens; otherwise a new
		/// detail is added to storage, appended to the in-memory list and the grid is refreshed.
		/// </summary>
		public Result OnInspectionDetailPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			int iInspectionDetailTypeKey;

			GridState oGridState = FindGridState("gridInspectionDetails");

			// Requires the grid to be on the page and a non-empty third value; fewer than three
			// values or an empty key means the picker was closed without a choice.
			if (oGridState != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool bFound = false;
				iInspectionDetailTypeKey = int.Parse(val[2].ToString());

				IInspection pInspection = (IInspection)CompList.GetByID("Inspection");

				foreach (IInspectionDetail ppItem in pInspection.InspectionDetails)
				{
					if (ppItem.InspectionDetailType.InspectionDetailTypeKey == iInspectionDetailTypeKey)
					{
						bFound = true;
						break;
					}
				}
				if (!bFound)
				{
					IInspectionDetail pInspectionDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
					pInspectionDetail.InspectionDetailType.InspectionDetailTypeKey = iInspectionDetailTypeKey;
					pInspectionDetail.Inspection.InspectionKey = pInspection.InspectionKey;
					result = pInspectionDetail.Add();
					if (result.IsSuccess)
					{
						pInspection.InspectionDetails.Add(pInspectionDetail);

						oGridState.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A non-string val is the key of the inspection being moved to; it is loaded into the
		/// shared component before the base navigation runs, and the initial result code and
		/// type-based access are refreshed for it. Attachment, application-detail and
		/// inspection-detail access are then reapplied, each step running only while the result is
		/// still successful.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			if (!(val is string))
			{
				IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
				if (oInspection != null)
				{
					oInspection.InspectionKey = (int)val;
					result += oInspection.LoadByKey();
					InitialResultCode = oInspection.InspectionResult.Code;
				}
				// True forces the save buttons to follow this inspection's rights even when its
				// type pair matches the previous one.
				result += SetAccessFromInspectionType(true);
			}

			result += base.InfoPreviousButtonClicked(val, windowClosed);
			if (result.IsSuccess)
            {
				SetAccessOnAttachmentArea();
            }

			if (result.IsSuccess)
            {
				result = SetAccessOnApplicationDetailArea();
			}

			if (result.IsSuccess)
            {
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Mirror of InfoPreviousButtonClicked for the next record: loads the inspection for a
		/// non-string key, then reapplies the same access steps in the same order.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;

			if (!(val is  string ))
			{
				IInspection oInspection = (IInspection)CompList.GetByID("Inspection");
				if (oInspection != null)
				{
					oInspection.InspectionKey = (int)val;
					result += oInspection.LoadByKey();
					InitialResultCode = oInspection.InspectionResult.Code;
				}
				result += SetAccessFromInspectionType(true);
			}

			result += base.InfoNextButtonClicked(val, windowClosed);
			if (result.IsSuccess)
            {
				SetAccessOnAttachmentArea();
            }

			if (result.IsSuccess)
            {
				result = SetAccessOnApplicationDetailArea();
			}

			if (result.IsSuccess)
            {
				result = SetAccessOnInspectionDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Opens the result-code filter popup seeded with whatever code is typed in the result box,
		/// limited to inspection-result codes for this inspection's type; PopupClosed writes the
		/// chosen code back into the source control.
		/// </summary>
		public Result OnResultCodePopup()
		{
			Result result = Result.Success;

			IInspectionResult oInspectionResult = (IInspectionResult)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionResult", null, CurrentUser);
			if (oInspectionResult != null)
			{
				oInspectionResult.Code = (string)GetControlValueContaining("ebInspectionResult");
			}

			IInspection pInspection = (IInspection)CompList.GetByID("Inspection");
			if (pInspection != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;

				result = CallChildApplet("Welririx.CDR.Planning.PlanFilterCodePopupApplet",
					new EventDelegate(PopupClosed), new object[] { CDRFilterCodeGroupType.InspectionResult
					,pInspection.InspectionType.InspectionTypeKey,oInspectionResult.Code});
			}

			return result;
		}

		/// <summary>
		/// Drops all working components before closing so nothing unsaved is carried into a later
		/// view.
		/// </summary>
		public void OnRecordResultCancel()
		{
			CompList.Clear();
			CloseView();
		}

		public Result OnCancelClick()
		{

			return CloseModalView((bool)GetStateValue(UPDATED), new object[] { });
		}

		/// <summary>
		/// OK handler of the re-inspection modal. An assignee with a blank id (null, empty or a
		/// single space) leaves the re-inspection unassigned. A non-inspector stops the close with
		/// a message. Otherwise the re-inspection is flagged assigned.
		/// </summary>
		public Result OnReInspectionOkay()
		{
			Result result = Result.Success;
			bool bPassValidation = true;

			//Validate the page
			if (ValidatePageControls())
			{
				IInspection oReInspection = (IInspection)CompList.GetByID(m_PlanReInspection);

				if (oReInspection != null)
				{
					if (oReInspection.AssignedTo != null && oReInspection.AssignedTo.EmployeeID.Length > 0 && oReInspection.AssignedTo.EmployeeID.CompareTo(" ") != 0)
					{
						if (oReInspection.AssignedTo.IsInspector)
						{
							oReInspection.IsAssigned = true;
						}
						else
						{
							bPassValidation = false;
							OpenMessageBox("The assigned employee is not an inspector");
						}

					}
					else
					{
						oReInspection.IsAssigned = false;
					}

					if (bPassValidation)
					{
						SaveStateValue(UPDATED, true);
						// Closes the modal naming SaveInspection with two false values, matching
						// its two bool parameters; the record itself is written there, not here.
						result = CloseModalView("SaveInspection", new object[] { false, false });
					}
				}
			}
			return result;
		}

		/// <summary>
		/// OK handler of the compliance-information modal: once page validation passes, it closes
		/// the same way as OnReInspectionOkay so SaveInspection records the result.
		/// </summary>
		public Result OnComplyOkay()
		{
			Result result = Result.Success;

			//Validate the page
			if (ValidatePageControls())
			{
				SaveStateValue(UPDATED, true);
				result = CloseModalView("SaveInspection", new object[] { false, false });
			}

			return result;
		}

		/// <summary>
		/// Records the inspection result together with the re-inspection and compliance record that
		/// the modal pages filled in. It runs only when all three components exist.
		/// </summary>
		public Result SaveInspection(bool bUseDefault, bool bCloseStatus)
		{
			Result result = Result.Success;

			IInspection oInspection = (IInspection)CompList.GetByID(m_PlanInspection);
			IInspection oReInspection = (IInspection)CompList.GetByID(m_PlanReInspection);
			IInspectionCodeViolation oComplianceInfo = (IInspectionCodeViolation)CompList.GetByID(m_PlanComplianceInfo);

			if (oInspection != null && oReInspection != null && oComplianceInfo != null)
			{
				// Check if the ScheduleCondition event has to be invoked for the 
				// Re-Inspection 
				if (oReInspection.ScheduledDateTime != NullDefault.DateTimeDefault && 
						oInspection.InspectionType.ScheduleConditionFormula.HandlerKey > 1)
				{
					object rObject;

					// Invoke schedule Condition event
					result = ServerApplication.InvokeSpecificEvent(oInspection.InspectionType.ScheduleConditionFormula.HandlerKey,
						CurrentUser.UserInfo, out rObject, new object[] { oInspection.PlanningApplication,
																		  oReInspection });

					// Only a boolean false answer unschedules: the date is reset to the null
					// default and the user is told; any other return leaves the date as entered.
					if (result.IsSuccess && rObject != null && rObject.GetType() == typeof(System.Boolean))
					{
						if ((bool)rObject == false)
						{
							//if not scheduled then make sure the schedule date is structured
							//to null.

							oReInspection.ScheduledDateTime = NullDefault.DateTimeDefault;
							result = OpenMessageBox(LoadLocalString("sNotSchedule"));
						}
					}
				}

				result += oInspection.RecordInspectionResult(oReInspection, oComplianceInfo);
				if (result.IsSuccess)
				{
					result += base.ToChildApplets();

					if (result.IsSuccess)
					{
						// "CurrentAction" is written by OnRecordResultSave; "Save&Close" closes
						// the window reporting an update, any other value or none reloads the
						// inspection so the page shows the saved state.
						if (GetStateValue("CurrentAction") != null)
						{
							string parameter = Welririx.Core.Converter.CastToString(GetStateValue("CurrentAction"));
							if (parameter.Equals("Save&Close"))
							{
								SaveStateValue(UPDATED, true);
								result += OnClose();
							}
							else
							{
								result += oInspection.Load();
							}
						}
						else
						{
							//Load the inspection for refresh purposes
							result += oInspection.Load();
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same as clicking save with the "Save&amp;Close" action, so a successful immediate save
		/// closes the window.
		/// </summary>
		public Result OnClickRecordCodeViolationSaveAndClose()
		{
			Result result = Result.Success;

			result += OnRecordResultSave("Save&Close");

			return result;
		}
		/// <summary>
		/// Main save entry. The result code is validated first, then the page and the inspector.
		/// After that the result's action decides the path: a re-inspection modal, a compliance
		/// modal, an automatic code violation, or a plain record. objValues[0] set to
		/// "Save&amp;Close" closes after an immediate save; any other value stays open with a
		/// success message.
		/// </summary>
		public Result OnRecordResultSave(params object[] objValues)
		{
			Result result = Result.Success;

			string res = "RecordResultSuccess";

			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");

			if (oInspection != null)
			{
				bool bPassValidation = true;

				// A blank code skips the filter-code check; a non-blank code must be valid for
				// this inspection type or the save stops after page validation.
				if (oInspection.InspectionResult.Code.Trim() != ""
						&& !CDRUtils.ValidateFilterCode(CDRProductFamily.Planning
															, CDRFilterCodeGroupType.InspectionResult
															, oInspection.InspectionType.InspectionTypeKey
															, oInspection.InspectionResult.Code
															, CurrentUser))
				{
					string sMessage = "Invalid Inspection Result";
					result += SetValidationMessage(GetDecoratedName("ebInspectionResult"), sMessage);
					bPassValidation = false;
				}

				//Validate the page
				if (ValidatePageControls())
				{
					if (bPassValidation)
					{
						// An inspected-by id that is non-blank (not null, not empty, not a single
						// space) must belong to an inspector; a blank one is accepted.
						if ((oInspection.InspectedBy.EmployeeID != null) && (oInspection.InspectedBy.EmployeeID.Length > 0) && (oInspection.InspectedBy.EmployeeID.CompareTo(" ") != 0) && (!oInspection.InspectedBy.IsInspector))
						{
							SetValidationMessage(GetDecoratedName("ebInspBy"), "Invalid Inspector");
							return result;
						}
					}
					else
					{
						return result;
					}

					string strSaveAction = NullDefault.StringDefault;
					// "CurrentAction" is written only when an action argument is passed, and
					// SaveInspection reads it later if a modal path is taken.
					if (objValues != null && objValues.Length > 0)
					{
						strSaveAction = Converter.CastToString(objValues[0]);
						if (strSaveAction.Equals("Save&Close"))
						{
							SaveStateValue("CurrentAction", "Save&Close");
						}
						else
						{
							SaveStateValue("CurrentAction", "Save");
						}
					}

					//Get the current user as the result inspector
					oInspection.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					// Loading the result by key fills ResultAction, CheckForPartial and the
					// automatic violation status used by the branches below.
					result = oInspection.InspectionResult.LoadByKey();

					bool isOpen = false;
					if (oInspection.GetOpenCodeViolationCount() > 0)
					{
						isOpen = true;
					}
					bool isPartial = false;//true when partially passing an inspection...therefore it has to be reinspected
					if (oInspection.InspectionResult.CheckForPartial && oInspection.IsPartial)
					{
						isPartial = true;
					}

					// A None action, or a partial pass on a result that checks for partials, needs
					// a re-inspection. A Violate action can reach this branch only as a partial.
					// With a blank automatic status and open violations it gets the compliance
					// re-inspection page; every other case gets the plain re-inspection page. The
					// page name is stored for InitialLoad.
					if (result.IsSuccess && (oInspection.InspectionResult.ResultAction == PlanningInspectionResultAction.None || isPartial))
					{
						//popup the REinsp. window if the result indicates None(not able to perform compliance)
						if (oInspection.InspectionResult.ResultAction == PlanningInspectionResultAction.Violate &&
							 string.IsNullOrEmpty(oInspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Trim()) &&
							 isOpen != false)
						{
							result = OpenModalWindow(PagePath + "/PlanComplianceInfoReInspection.aspx",
												   700, 636,
												   "Schedule Re-Inspection");
							SaveStateValue("CurrentPage", "PlanComplianceInfoReInspection.aspx");
						}
						else
						{
							result = OpenModalWindow(PagePath + "/PlanReInspection.aspx",
												   700, 636,
												   "Schedule Re-Inspection");
							SaveStateValue("CurrentPage", "PlanReInspection.aspx");
						}
						return result;
					}// Poup window if the result code is Violation but there is not enough information
					//   to create a code violation.

					if (result.IsSuccess && oInspection.InspectionResult.ResultAction == PlanningInspectionResultAction.Violate && isOpen != false)
					{
						if (oInspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.Length == 0 ||
							 oInspection.InspectionResult.AutoComplianceCodeViolationStatus.Code.CompareTo(" ") == 0)
						{
							result = OpenModalWindow(PagePath + "/PlanComplianceInfo.aspx",
												   500, 336,
												   "Compliance Information");
							SaveStateValue("CurrentPage", "PlanComplianceInfo.aspx");
							return result;
						}
						else
						{
							// Otherwise a code violation is built with the automatic status and
							// the current time and recorded without a re-inspection.
							IInspectionCodeViolation complianceInfo = NewComponent<IInspectionCodeViolation>();
							if (complianceInfo != null)
							{
								complianceInfo.ViolationStatus.Code = oInspection.InspectionResult.AutoComplianceCodeViolationStatus.Code;
								complianceInfo.StatusDateTime = System.DateTime.Now;
								result = oInspection.RecordInspectionResult(null, complianceInfo);
								if (result.IsSuccess)
								{
									IsClean = true;
									SaveStateValue(UPDATED, true);
									if (strSaveAction.Equals("Save&Close"))
									{
										result = OnClose();
									}
									else
									{
										OpenMessageBox(LoadLocalString(res));
										// Staying open refreshes the child code-violation grid so
										// the new violation shows.
										result = ReloadInspectionsGrid();
									}
								}
							}
							else
							{
								result = OpenMessageBox("Cannot create InspectionCodeViolation Component");
							}
						}
					}
					else if (result.IsSuccess)
					{
						// All remaining successful cases record the result alone and push
						// component values to child applets.
						result = oInspection.RecordInspectionResult();
						if (result.IsSuccess)
						{
							result = ToChildApplets();
							IsClean = true;
							SaveStateValue(UPDATED, true);
							if (strSaveAction.Equals("Save&Close"))
							{
								result += OnClose();
							}
							else
							{
								OpenMessageBox(LoadLocalString(res));
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Asks every child applet with the code-violation grid moniker to run its
		/// ReloadInspectionsGrid event with true; failures from each call are combined into the
		/// returned result.
		/// </summary>
		public Result ReloadInspectionsGrid()
		{
			Result result = Result.Success;
			foreach (VisualDelegate d in ChildDelegates)
			{
				if (d.Moniker.Equals("Welririx.CDR.Planning.PlanInspCodeViolationGridApplet"))
				{
					result += VisualApplet.CallEventProc(
							  new VisualContext(
								  VContext.InstanceId,
								  VContext.Page,
								  null,
								  d.AppletID,
								  d.Moniker,
								  null,
								  null),
							  "ReloadInspectionsGrid", null, new object[] { true });
				}
			}
			return result;
		}

		/// <summary>
		/// Opens the inspection picker with a single true argument. Before that the same-trip box
		/// is cleared when it holds 1 or a value that does not parse as a number.
		/// </summary>
		public Result OnPlanInspectionPopup()
		{
			Result result = Result.Success;

			object[] oParams = { true };

			try
			{
				object oValue = GetControlValueContaining("ebSameTripInspNo");

				if (oValue != null &&
					 Converter.CastToString(oValue).Length > 0 && int.Parse(Converter.CastToString(oValue)) == 1)
				{
					SetControlValueContaining("ebSameTripInspNo", "");
				}
			}
			catch
			{
				SetControlValueContaining("ebSameTripInspNo", "");
			}

			VContext.Session[SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionPopupApplet",
				new EventDelegate(PopupClosed), oParams);

			return result;
		}

		/// <summary>
		/// Handles two popup return shapes. A GridState puts its selected key into the source
		/// control and turns PerformToWindow off. Any other first value is written as text. In both
		/// cases the source id is removed from session so a later popup cannot write into this
		/// control.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					PerformToWindow = false;

					string strSource = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState oGridState = info[0] as GridState;

					if (oGridState.SelectedKey != null)
					{
						return SetControlValue(strSource, Converter.CastToString(oGridState.SelectedKey));
					}
				}
			}
			else if (info != null && info.Length > 0)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					string strSource = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					SetControlValue(strSource, info[0].ToString());
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Opens the application viewer only for application keys above 1, with no close handler.
		/// </summary>
		public Result OnPlanningViewer()
		{
			Result result = Result.Success;
			IInspection oInspection = (IInspection)CompList.GetByID("Inspection");

			if (oInspection != null && oInspection.PlanningApplication.PlanningApplicationKey > 1)
				CallChildApplet("Welririx.CDR.Planning.PlanApplicationViewerApplet", null, new object[] { oInspection.PlanningApplication.PlanningApplicationKey });

			return result;
		}

		/// <summary>
		/// Returns the "Updated" flag as the single close value so the caller can tell whether
		/// anything was saved.
		/// </summary>
		public Result OnClose()
		{
			object[] oRetVal = new object[1];
			if (oRetVal != null)
			{
				oRetVal[0] = (bool)GetStateValue(UPDATED);
			}

			return CloseView(true, oRetVal);
		}


		/// <summary>
		/// Finds a grid's posted state by exact id or by an id containing "_" plus the grid id, so
		/// decorated names such as "x_gridInspectionDetails" match; the value must also be of the
		/// GridState type, otherwise null is returned.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			string sGridEnding = "_" + sGridID;

			IDictionaryEnumerator en = VContext.ControlValues.GetEnumerator();
			while (en.MoveNext())
			{
				if (en.Key.ToString() == sGridID || en.Key.ToString().IndexOf(sGridEnding) != -1)
					if (en.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
						return (GridState)en.Value;
			}

			return null;
		}


		#region Project _ Functions

		/// <summary>
		/// Close handler for the application-detail editor: refreshes the details grid when its
		/// state is on the page and ignores the returned values.
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val)
		{
			Result result = Result.Success;

			GridState gs = FindGridState("gridApplicationDetails");
			if (gs != null)
				gs.Refresh(true);

			return result;
		}

		/// <summary>
		/// Opens the application-detail picker filtered by the application type. The trailing true
		/// is passed through to the popup. The source control id is stored first for the close
		/// handler.
		/// </summary>
		public Result OnAddApplicationDetail()
		{
			Result result = Result.Success;

			IPlanningApplication oPlanningApplication = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;
			if (oPlanningApplication != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;

				result = CallChildApplet(ApplicationDetailsPopupAppletMoniker,
						  new EventDelegate(OnApplicationDetailPopupClosed),
						  new object[] { oPlanningApplication.ApplicationType.ApplicationTypeKey, true });
			}

			return result;
		}

		/// <summary>
		/// Same pattern as the inspection-detail handler: val[2] holds the chosen type key.
		/// Duplicate types are ignored, and a new detail is added to storage before it joins the
		/// application's list and the grid is refreshed.
		/// </summary>
		public Result OnApplicationDetailPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			int iApplicationDetailTypeKey;

			GridState oGridState = FindGridState("gridApplicationDetails");

			if (oGridState != null && val.Length > 2 && val[2].ToString().Length > 0)
			{
				bool bFound = false;
				iApplicationDetailTypeKey = int.Parse(val[2].ToString());

				IPlanningApplication pPlanningApplication = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;

				foreach (IApplicationDetail ppItem in pPlanningApplication.ApplicationDetails)
				{
					if (ppItem.ApplicationDetailType.ApplicationDetailTypeKey == iApplicationDetailTypeKey)
					{
						bFound = true;
						break;
					}
				}
				if (!bFound)
				{
					IApplicationDetail pApplicationDetail =
						(IApplicationDetail)NewComponent(ApplicationDetailMoniker);
					pApplicationDetail.ApplicationDetailType.ApplicationDetailTypeKey = iApplicationDetailTypeKey;
					pApplicationDetail.PlanningApplication.PlanningApplicationKey = pPlanningApplication.PlanningApplicationKey;
					result = pApplicationDetail.AddApplicationDetail();
					if (result.IsSuccess)
					{
						pPlanningApplication.ApplicationDetails.Add(pApplicationDetail);
						oGridState.Refresh(true);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Hands the whole application object to the detail editor; UpdateDetailsGrid refreshes the
		/// grid when the editor closes.
		/// </summary>
		public Result OnEditApplicationDetail()
		{
			Result result = Result.Success;

			IPlanningApplication oPlanningApplication = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;
			if (oPlanningApplication != null)
			{
				CallChildApplet("Welririx.CDR.Planning.PlanApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid)
												 , new object[] { oPlanningApplication });
			}

			return result;
		}
		#endregion

		#region Other _ Functions

		/// <summary>
		/// Each right requires both the type-based path and the status-based path. When the
		/// attachments control is in the server tree, its access ids are set to 0 when allowed and
		/// -1 when denied. Otherwise client commands set the same flags and refresh its buttons.
		/// </summary>
		private Result SetAccessOnAttachmentArea()
		{
			Result result = Result.Success;

			string appType = "";//"Building Permit";
			string inspType = "";//"FRAMING";
			string appStatus = "";// "NEW";

			IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");
			if (oPlanInspection != null)
			{
				appType = oPlanInspection.PlanningApplication.ApplicationType.ApplicationType;
				inspType = oPlanInspection.InspectionType.Code;
				appStatus = oPlanInspection.PlanningApplication.PlanApplicationStatus.Code;
			}

			// Nothing changes unless the application type, inspection type and application status
			// are all non-blank.
			if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
			{
				//- Determine if user has update access
				bool View = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Attachments"
											, "View Attachments"
											) && CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "View", "Status", appStatus);

				bool Delete = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Attachments"
											 , "Delete"
											 ) && CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Delete", "Status", appStatus);

				bool Add = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Attachments"
									  , "Add"
									  ) && CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Attachments", "Add", "Status", appStatus);

				AttachmentsCtl attachmentsCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));

				if (attachmentsCtl != null)
				{
					attachmentsCtl.ViewAccessId = View ? 0 : -1;
					attachmentsCtl.DeleteAccessId = Delete ? 0 : -1;
					attachmentsCtl.AddAccessId = Add ? 0 : -1;
				}
				else
				{
					result = result + Page.AddCommand(
									new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", View));
					result = result + Page.AddCommand(
									new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", Delete));
					result = result + Page.AddCommand(
									new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", Add));
					result = result + Page.AddCommand(
									new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
				}
			}
			return result;
		}

		/// <summary>
		/// Same two-path rights check for the application-details grid. With no server-side grid,
		/// the posted grid state gets the delete and add flags, and the grid's "_Outer" wrapper is
		/// shown or hidden for view.
		/// </summary>
		private Result SetAccessOnApplicationDetailArea()
		{
			Result result = Result.Success;

			string appType = "";//"Building Permit";
			string inspType = "";//"FRAMING";
			string appStatus = "";// "NEW";

			IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");
			if (oPlanInspection != null)
			{
				appType = oPlanInspection.PlanningApplication.ApplicationType.ApplicationType;
				inspType = oPlanInspection.InspectionType.Code;
				appStatus = oPlanInspection.PlanningApplication.PlanApplicationStatus.Code;
			}

			if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
			{
				//- Determine if user has update access
				bool View = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "View Application Details")
											&& CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "View", "Status", appStatus);
				bool Delete = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "Delete")
											&& CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Delete", "Status", appStatus);
				bool Add = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Application Details", "Add")
									 && CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Application Details", "Add", "Status", appStatus);

				string gridId = "gridApplicationDetails";
				Grid gridApplicationDetails = (Grid)FindControl(GetDecoratedName(gridId));
				if (gridApplicationDetails != null)
				{
					gridApplicationDetails.ViewAccessID = View ? 0 : -1;
					gridApplicationDetails.DeleteAccessID = Delete ? 0 : -1;
					gridApplicationDetails.AddAccessID = Add ? 0 : -1;
				}
				else
				{
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(gridId));
					if (gs != null)
					{
						gs.CanDelete = Delete;
						gs.CanAdd = Add;
						result = result + ShowControl(GetDecoratedName(gridId) + "_Outer", View);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Same scheme as the application-details area, applied to the inspection-details grid and
		/// its "_Inspection Details" rights.
		/// </summary>
		private Result SetAccessOnInspectionDetailArea()
		{
			Result result = Result.Success;

			string appType = "";//"Building Permit";
			string inspType = "";//"FRAMING";
			string appStatus = "";// "NEW";

			IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");
			if (oPlanInspection != null)
			{
				appType = oPlanInspection.PlanningApplication.ApplicationType.ApplicationType;
				inspType = oPlanInspection.InspectionType.Code;
				appStatus = oPlanInspection.PlanningApplication.PlanApplicationStatus.Code;
			}

			if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(inspType.Trim()) && !string.IsNullOrEmpty(appStatus.Trim()))
			{
				//- Determine if user has update access
				bool View = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "View Inspection Details")
											&& CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "View", "Status", appStatus);
				bool Delete = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "Delete")
											&& CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Delete", "Status", appStatus);
				bool Add = CurrentUser.HasAccess("CDR", "Planning", "Application Types", appType, "Inspection", inspType, "Record Inspection Results", "View Inspection Details", "Add")
									 && CurrentUser.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Record Inspection Results", "View Inspection Details", "Add", "Status", appStatus);

				string gridId = "gridInspectionDetails";
				Grid gridInspectionDetails = (Grid)FindControl(GetDecoratedName(gridId));
				if (gridInspectionDetails != null)
				{
					gridInspectionDetails.ViewAccessID = View ? 0 : -1;
					gridInspectionDetails.DeleteAccessID = Delete ? 0 : -1;
					gridInspectionDetails.AddAccessID = Add ? 0 : -1;
				}
				else
				{
					GridState gs = GetControlValueContaining<GridState>(GetDecoratedName(gridId));
					if (gs != null)
					{
						gs.CanDelete = Delete;
						gs.CanAdd = Add;

						result = result + ShowControl(GetDecoratedName(gridId) + "_Outer", View);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Caches "appType/inspType" in state. Tab visibility and save buttons are recomputed only
		/// when that pair changes, or the buttons alone when called from next/previous navigation.
		/// The save rights need the type-based record path and the status-based view path together.
		/// </summary>
		private Result SetAccessFromInspectionType(bool cameFromNextPrevious)
		{
			Result result = Result.Success;

			IInspection oPlanInspection = (IInspection)CompList.GetByID("Inspection");
			if (oPlanInspection != null)
			{
				string appType = oPlanInspection.PlanningApplication.ApplicationType.ApplicationType; //"Building Permit";
				string inspType = oPlanInspection.InspectionType.Code;// "FRAMING";

				bool View = CurrentUser.HaveAccRight("CDR/Planning/Application Types/" + appType + "/Inspection/" + inspType + "/Record Inspection Results/Record Inspection Results"
														, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View/Status/" + oPlanInspection.PlanningApplication.PlanApplicationStatus.Code);

				if (CurrentInspType == null || CurrentInspType != appType + "/" + inspType)
				{
					CurrentInspType = appType + "/" + inspType;
					result = result + SetAccessOnTabPanes(appType, inspType, oPlanInspection.PlanningApplication.PlanApplicationStatus.Code);

					DisableSaveButton(!View);
				}
				else if (cameFromNextPrevious)
                {
					DisableSaveButton(!View); //if we went to the next or prev inspection, the save button follows
											  //the user's right for that inspection (its application's status may differ).
                }
			}
			return result;
		}

		private Result SetAccessOnTabSwap()
		{
			Result result = Result.Success;

			return result;
		}

		private Result SetAccessGridItems(string apType, string inspType)
		{
			Result result = Result.Success;

			return result;
		}

		private Result SetAccessGridItemsInOnLoad(string apType, string inspType)
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Shows or hides six tabs of tpResultInfo. Each tab needs both its type-based right under
		/// the record-results path and the matching status-based right for the given status; every
		/// tab's command result is added to the returned result.
		/// </summary>
		private Result SetAccessOnTabPanes(string apType, string inspType, string apStatus)
		{
			Result result = Result.Success;
			bool View = false;

			/************************************************
			 * Access for Inspection Details Tab
			 * ******************************************** */
			string gridAccessPath = "CDR/Planning/Application Types/" + apType
									+ "/Inspection/" + inspType
									+ "/Record Inspection Results/";

			View = CurrentUser.HaveAccRight(gridAccessPath + "View Inspection Details/View Inspection Details"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Inspection Details/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgInspectionDetailsPage", View));

			/************************************************
			 * Access for Applications Details Tab
			 * ******************************************** */
			View = CurrentUser.HaveAccRight(gridAccessPath + "View Application Details/View Application Details"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Application Details/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplDetailsPage", View));

			/************************************************
			 * Access for Attachments Tab
			 * ******************************************** */
			View = CurrentUser.HaveAccRight(gridAccessPath + "View Attachments/View Attachments"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Attachments/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", View));

			/************************************************
			 * Access for Conditions Tab
			 * ******************************************** */
			View = CurrentUser.HaveAccRight(gridAccessPath + "View Conditions/View Conditions/View Conditions"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Conditions/View Conditions/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", View));

			/************************************************
			 * Access for Logs Tab
			 * ******************************************** */
			View = CurrentUser.HaveAccRight(gridAccessPath + "View Log/View Log/View Log"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Log/View Log/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", View));

			/************************************************
			 * Access for Code Violations Tab
			 * ******************************************** */
			View = CurrentUser.HaveAccRight(gridAccessPath + "View Code Violations/View Code Violations/View Code Violations"
													, "CDR/Planning/Status Codes/Inspection/Record Inspection Results/View Code Violations/View Code Violations/View/Status/" + apStatus);
			result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgCodeViolations", View));

			return result;
		}

		/// <summary>
		/// Deletes rows of the two detail grids one key at a time, each checked against the rights
		/// of its detail type; other grids use the base delete. A type whose access id is 0 or 1 is
		/// refused with a validation message.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;
			if (gs.ID.IndexOf("gridApplicationDetails") != -1)
			{
				// foreach keeps enumerating the original key list even though DeletedKeys is
				// replaced below, so every selected key is checked once.
				foreach (int iKey in gs.DeletedKeys)
				{
					IApplicationDetail oApplicationDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
					oApplicationDetail.ApplicationDetailKey = iKey;
					result = oApplicationDetail.LoadByKey();
					if (result.IsSuccess)
					{
						int accessID = oApplicationDetail.ApplicationDetailType.AccessItem.AccessId;

						if (accessID != 0 && accessID != 1)
						{
							string accPath = "";
							Result accessPathResult = CurrentUser.GetAccPath(accessID, ref accPath);
							if (accessPathResult.IsSuccess)
							{
								// Drops the last path segment before appending "/Delete", e.g.
								// "X/Y/Z" becomes "X/Y" and then "X/Y/Delete".
								int length = accPath.LastIndexOf("/");
								accPath = accPath.Remove(length, accPath.Length - length);

								if (CurrentUser.HaveAccRight(accPath + "/Delete", "CDR/Planning/Status Codes/Application Detail/Delete/Status/" + oApplicationDetail.PlanningApplication.PlanApplicationStatus.Code))
								{
									// Only the permitted key is passed to the base delete, so
									// refused rows in the same selection stay.
									gs.DeletedKeys = new ArrayList { iKey };
									result += base.DeleteGridRows(gs);
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " + oApplicationDetail.ApplicationDetailType.Description + " application details.");
								}
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							SetValidationMessage(gs.ID, "User does not have access to delete " + oApplicationDetail.ApplicationDetailType.Description + " application details.");
						}
					}
				}//foreach end
				// Refreshed after the loop so rows that were deleted disappear and refused ones
				// stay visible.
				gs.Refresh(true);
			}
			else if (gs.ID.IndexOf("gridInspectionDetails") != -1)
			{
				// Same per-key rights check for inspection details, using the inspection-detail
				// status path of the inspection's application.
				foreach (int iKey in gs.DeletedKeys)
				{
					IInspectionDetail oInspectionDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
					oInspectionDetail.InspectionDetailKey = iKey;
					result = oInspectionDetail.LoadByKey();
					if (result.IsSuccess)
					{
						int accessID = oInspectionDetail.InspectionDetailType.AccessItem.AccessId;

						if (accessID != 0 && accessID != 1)
						{
							string accPath = "";
							Result accessPathResult = CurrentUser.GetAccPath(accessID, ref accPath);
							if (accessPathResult.IsSuccess)
							{
								int length = accPath.LastIndexOf("/");
								accPath = accPath.Remove(length, accPath.Length - length);

								if (CurrentUser.HaveAccRight(accPath + "/Delete", "CDR/Planning/Status Codes/Inspection/Inspection Detail/Delete/Status/" + oInspectionDetail.Inspection.PlanningApplication.PlanApplicationStatus.Code))
								{
									gs.DeletedKeys = new ArrayList { iKey };
									result += base.DeleteGridRows(gs);
								}
								else
								{
									SetValidationMessage(gs.ID, "User does not have access to delete " + oInspectionDetail.InspectionDetailType.Description + " inspection details.");
								}
							}
							else
							{
								OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							SetValidationMessage(gs.ID, "User does not have access to delete " + oInspectionDetail.InspectionDetailType.Description + " inspection details.");
						}
					}
				}//foreach end
				gs.Refresh(true);
			}
			else
			{
				result = base.DeleteGridRows(gs);
			}
			return result;
		}
		#endregion
		#endregion
	}
}

/*
 * Runs a popup viewer for one planning inspection at a time. The inspection component sits in the
 * component list under the "Inspection" ID. Tab contents are filled when a tab is swapped in, and
 * buttons open child applets for the parcel, property, address, asset, application and
 * result-recording screens. Access checks pair a path under the application type and inspection
 * type with a path under the application's status code. Per-window values live in applet state and
 * are cleared by CleanUpStateSettings. The session slot named by SessionPopupSource remembers
 * which control opened a popup, so PopupClosed can write the chosen value back.
 */
namespace Welririx.CDR.Planning {
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;
	using System.Collections;
	using Welririx.CDR;
	using System.Collections.Generic;
	using Welririx.Property;
	using Welririx.Property.Parcel;

	/// <summary>
	/// Builds on the info viewer base, which supplies record paging, tab filling, grid row deletion
	/// and per-instance state storage. The overrides here add access and constraint steps around
	/// those base calls.
	/// </summary>
	public class PlanInspectionViewerApplet : Welririx.UI.Web.InfoViewerApplet {
		// Internal constatnts
		private const string m_Inspection = "Inspection";

		/// <summary>
		/// Moniker used to create a fresh application detail, both when checking delete rights in
		/// DeleteGridRows and when adding a detail picked in the popup.
		/// </summary>
		private const string ApplicationDetailMoniker = "Welririx.CDR.Planning.ApplicationDetail";
		private const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";

		/// <summary>
		/// Child applet opened by OnAddApplicationDetail. Its close callback receives the chosen
		/// detail type key as the third value.
		/// </summary>
		private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet";
		private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailsPopupApplet";
		/// <summary>
		/// Child applet opened by OnAddInspectionDetail with the inspection type key. It closes
		/// into OnInspectionDetailPopupClosed.
		/// </summary>
		private const string InspectionDetailsPopupAppletMoniker = "Welririx.CDR.Planning.PlanInspectionDetailsPopupApplet";
		/// <summary>
		/// Moniker for new inspection detail components. It is used both for delete checks and for
		/// details added after the popup closes.
		/// </summary>
		private const string InspectionDetailMoniker = "Welririx.CDR.Planning.InspectionDetail";

		private const string m_INSP = "Inspection";
		/// <summary>
		/// Component-list ID of the planning template setup added in SetDefaultValues. Both
		/// InitView paths open the window only when this component is present.
		/// </summary>
		private const string m_TMPL = "TemplateSetup";

		/// <summary>
		/// License name passed to HasPurchasedServerLicense when deciding HasAsset.
		/// </summary>
		private const string m_Asset = "Asset Management";

		/// <summary>
		/// Resource key for the message shown when Record Result is pressed with nothing selected
		/// in the history grid.
		/// </summary>
		private const string NoSelectedInspectionsLocalizedKey = "NoSelectedInspections";
		/// <summary>
		/// Matched as a substring of control-value keys, so the decorated history grid ID is found
		/// without knowing its prefix.
		/// </summary>
		private const string HistoryGridKey = "historyGrid";

		// Holds the info of the calling window.
		protected string SessionPopupSource {
			// The key is the viewer's instance ID plus "_SOURCE", which gives each open viewer its
			// own session slot. Button handlers store the SourceID of the control that opened a
			// popup here. PopupClosed reads and removes that entry, and CleanUpStateSettings
			// removes it when the viewer is cleaned up.
			get {
				return VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// Decides whether the asset field and asset commands apply. It is true only when the
		/// planning template setup has ShowAsset set and the user holds the license named by
		/// m_Asset. The value is computed once and then cached in applet state.
		/// </summary>
		protected bool HasAsset {
			get {
				// A missing state value means the flag has not been computed yet. A cached false
				// is a non-null boxed bool, so it is returned without reloading the template
				// setup.
				if (GetStateValue("HasAsset") == null) {
					// This getter loads its own template setup by product family rather than
					// reading the one that SetDefaultValues stores in the component list.
					ITemplateSetup l_TemplateSetup = NewComponent<ITemplateSetup>();
					l_TemplateSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.Planning;
					l_TemplateSetup.LoadByKey();

					bool l_bHasAsset = l_TemplateSetup.ShowAsset && CurrentUser.HasPurchasedServerLicense(PlanInspectionViewerApplet.m_Asset);
					SaveStateValue("HasAsset", l_bHasAsset);

					return l_bHasAsset;
				} else {
					return (bool)GetStateValue("HasAsset");
				}
			}
			// Writing replaces the cached value. CleanUpStateSettings clears it so the next viewer
			// recomputes the flag.
			set {
				SaveStateValue("HasAsset", value);
			}
		}

		// Variables used in base class for access rights
		protected string CurrentInspType {
			// Stored as "ApplicationType/InspectionCode". It is written by
			// SetAccessFromInspectionType and by the next and previous handlers after they load a
			// record.
			get		{ return (string)GetStateValue("CurrentInspType");	}
			set		{ SaveStateValue("CurrentInspType", value);	}
		}

		public string AccessType {
			get		{ return "InspectionViewer";	}
		}

		/// <summary>
		/// Builds the type-based access prefix from CurrentInspType. For example, "RES/FINAL" gives
		/// "CDR/Planning/Application Types/RES/Inspection/FINAL/View Inspection/". Returns null
		/// before any type has been stored.
		/// </summary>
		public string BaseAccessPath {
			get {
				if (CurrentInspType != null) {
					// Only the first two pieces of the split are used. Every value this class
					// stores contains the '/' separator that index 1 depends on.
					string AppType = CurrentInspType.Split('/')[0];
					string InspType = CurrentInspType.Split('/')[1];
					return "CDR/Planning/Application Types/" + AppType + "/Inspection/" + InspType + "/View Inspection/";
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Page of this viewer, relative to the base page path. InitView opens the same .aspx name.
		/// </summary>
		protected override string PageUrl {
			get { return base.PagePath + "/PlanInspectionViewer.aspx"; }
		}

		/// <summary>
		/// Enters edit mode only when the user holds Update under both the type-based path and the
		/// status-based path. Otherwise a localized NoEditAccess message box is shown and the base
		/// edit handler is not called.
		/// </summary>
		public override Result InfoEditButtonClicked(string editID) {
			Result l_result = Result.Success;
			// The inspection's application type, inspection type code and application status code
			// fill the two paths below, so the component must already be loaded.
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			
			bool HasEditAccess = true;
			// Type path segments. For an application of type RES with inspection FINAL they are
			// CDR, Planning, Application Types, RES, Inspection, FINAL, View Inspection, Update.
			string[] ApplicationEditAccess = new string[] {
				"CDR",
				"Planning",
				"Application Types",
				l_Inspection.PlanningApplication.ApplicationType.ApplicationType,
				"Inspection",
				l_Inspection.InspectionType.Code,
				"View Inspection",
				"Update" };
			// The status path ends with the application's status code. A user may therefore be
			// able to edit under one status but not another for the same inspection type.
			string[] StatusEditAccess = new string[] {
				"CDR",
				"Planning",
				"Status Codes",
				"Inspection",
				"View Inspection",
				"Update",
				"Status",
				l_Inspection.PlanningApplication.PlanApplicationStatus.Code }; 
			// Both checks must pass; a refusal from either one blocks editing.
			HasEditAccess = CurrentUser.HasAccess(ApplicationEditAccess) && CurrentUser.HasAccess(StatusEditAccess);
			
			if(HasEditAccess) {
				l_result = base.InfoEditButtonClicked(editID);
			} else {
				string noEditAccessMsg = this.LoadLocalString("NoEditAccess");
				l_result = base.OpenMessageBox(noEditAccessMsg);
			}
			return l_result;				
		}

		/// <summary>
		/// First load of the viewer, where the order of steps matters. The InOriginalInitialLoad
		/// flag is raised so that the InitialLoad(string) override, called during base loading,
		/// skips its tab-swap step. Next, tab-pane and action-button access is set and eagerly
		/// loaded tab content is inserted. The base then loads the record. Finally the status-grid
		/// flag is applied and both flags are cleared.
		/// </summary>
		protected override Result InitialLoad() {
			Result l_oResult = Result.Success;
			// Read by InitialLoad(string) to tell a nested load from a later tab swap. It is
			// removed at the end of this method and also by CleanUpStateSettings.
			SaveStateValue("InOriginalInitialLoad",true);

			// Set the access rights from the Inspection Type and Status
			l_oResult += SetAccessFromInspectionType();

			// Need to insert the AppletId into the TabPage's (which somehow does not get to be serialized when doing the LoadContent).
			PlanInspectionViewer l_Viewer = VContext.Page as PlanInspectionViewer;
			// Walks the tpApplInfo tab pane. Only tabs whose moniker names this applet receive the
			// instance ID and, for two of them, preloaded content.
			TabPane l_TabPane = (TabPane) (l_Viewer.FindControl("tpApplInfo"));
			foreach (System.Web.UI.Control l_Control in l_TabPane.Controls) {
				TabPage l_Tab = l_Control as TabPage;
				if (l_Tab.Moniker == "Welririx.CDR.Planning.PlanInspectionViewerApplet") {
					l_Tab.AppletId = VContext.InstanceId;

					// The site tab and the code-violations tab are filled here during the first
					// load. Every other tab is filled later by its Rule_swp handler when it is
					// swapped in.
					switch (l_Tab.Method) {
						case "Rule_swpSite": {
							// Load the content
							l_oResult += l_Tab.LoadContent(PagePath + "/PlanInspViewerSiteTab.ascx");
							// Without asset support the asset box is hidden. FindControl may
							// return null when the box is not in the loaded content, so that case
							// is guarded.
							if (!HasAsset) {
								EditBox l_Asset = FindControl<EditBox>(GetDecoratedName("ebAsset"));
								if(l_Asset != null)
									l_Asset.Visible = false;
							}
							// Constraints act on server controls, so they can only run after
							// LoadContent has placed the site tab fields on the page.
							l_oResult += InitialLoadCheckConstraints("PlanInspViewerSiteTab");
							break;
						}
						case "Rule_swpCodeViol": {
							// Load the content
							l_oResult += l_Tab.LoadContent(PagePath + "/PlanInspRecResultsTabCodeViols.ascx");
							break;
						}
						default: {
							break;
						}
					}
				}
			}

			// Base loading runs after access rights and tab content are in place. The next and
			// previous handlers note that the base calls initial load, which is why access is
			// prepared first.
			l_oResult += base.InitialLoad();

			// CSBR 125080 (The base.InitialLoad() will set this value to the first Inspection item. Clear it up to get correct view).
			if (l_oResult.IsSuccess && this.GetStateValue("IsCheckStatusGrid") != null) {
				if (((bool)this.GetStateValue("IsCheckStatusGrid"))) {
					Button l_button = (Button)this.FindControl("btNext");
					Button l_button2 = (Button)this.FindControl("btPrevious");
					if (l_button != null) {
						l_button.Visible = false;
					}
					if (l_button2 != null) {
						l_button2.Visible = false;
					}
				}
				// Cleared even when it held false, so it affects only this one load.
				this.ClearStateValue("IsCheckStatusGrid");
			}

			this.ClearStateValue("InOriginalInitialLoad");
			return l_oResult;
		}

		/// <summary>
		/// Loads a record by ID through the base. When this is called outside the first
		/// InitialLoad, which leaves no InOriginalInitialLoad flag, it then runs
		/// SetAccessOnTabSwap.
		/// </summary>
		protected override Result InitialLoad(string id) {
			Result l_oResult = Result.Success;
			l_oResult += base.InitialLoad(id);

			// Do access rights when tab gets swapped on the list
			if (this.GetStateValue("InOriginalInitialLoad") == null) {
				l_oResult += SetAccessOnTabSwap();
			}
			return l_oResult;
		}

		/// <summary>
		/// Opens the viewer window at 900 by 636 when the template setup component exists. Without
		/// it nothing opens and Success is returned. IsZoomView is defaulted to false here so that
		/// OnInspRecordResults can unbox it.
		/// </summary>
		public override Result InitView() {
			Result l_oResult = Result.Success;

			if (this.GetStateValue("IsZoomView") == null) {
				this.SaveStateValue("IsZoomView", false);
			}

			// The template setup is registered by SetDefaultValues. A failed NewComponent there
			// leaves it absent, which keeps the window closed.
			ITemplateSetup l_TMPL = (ITemplateSetup)CompList.GetByID(m_TMPL);
			if (l_TMPL != null) {
				l_oResult = OpenWindow(PagePath + "/PlanInspectionViewer.aspx", 900, 636);
			}

			return l_oResult;
		}

		/// <summary>
		/// Accepts a key that may arrive wrapped in an array. Convert.ToInt32 handles numeric
		/// strings and boxed numbers: "57" becomes 57, and a null key becomes 0.
		/// </summary>
		public override Result InitView(object key) {
			key = UnwrapArray(key);
			return InitView(Convert.ToInt32(key));
		}

		/// <summary>
		/// Opens the viewer on one inspection. It prepares the info viewer with the key and
		/// component ID, loads the inspection by primary key, and opens the window through
		/// InitView(). It then flags the status-grid case for InitialLoad.
		/// </summary>
		public Result InitView(int nAPPlanInspKey) {
			Result l_oResult = Result.Success;

			InitInfoViewer(nAPPlanInspKey, m_Inspection);

			IComponent l_Inspection = CompList.GetByID(m_Inspection);
			// Setting the primary key before LoadByKey selects the record. The loaded component is
			// the one every other method reads through the component list.
			l_Inspection.PrimaryKey = nAPPlanInspKey;
			l_Inspection.LoadByKey();
			l_oResult = InitView();

			// CSBR 125080 (Determine if the first item is what the user wants to see, if the initView was called from the StatusCheckGrid)
			if (this.VContext.SourceID != null && this.VContext.SourceID.Contains("gInspStatus")) {
				this.SaveStateValue("IsCheckStatusGrid", true);
			}

			return l_oResult;
		}

		/// <summary>
		/// Dispatches by argument count. Null, no arguments, or more than two arguments open the
		/// window without loading a record. One or two arguments take the first as the key and the
		/// optional second as the zoom flag. Example: ("57", true) parses 57, stores IsZoomView as
		/// true, then loads inspection 57.
		/// </summary>
		public Result InitView(params object[] val) {
			Result l_oResult = Result.Success;
			if (val != null) {
				// If is derived from search as an arrary of 2:
				if (val.Length == 0 || val.Length > 2) {
					// Same window-opening path as InitView(), repeated here for the zero-argument
					// and three-or-more-argument cases.
					ITemplateSetup l_TMPL = (ITemplateSetup)CompList.GetByID(m_TMPL);

					if (this.GetStateValue("IsZoomView") == null) {
						this.SaveStateValue("IsZoomView", false);
					}

					if (l_TMPL != null) {
						l_oResult = OpenWindow(PagePath + "/PlanInspectionViewer.aspx", 900, 636);
					}
				} else {
					// ParseKey accepts a numeric string or a boxed int; any other type throws.
					int key = ParseKey(val[0]);

					// The Boolean is used by the zoom (where we don't want the AttachmentCtl to open another window)
					if (val.Length == 2) {
						// The second argument must be a boxed bool, or this cast throws. With only
						// one argument, IsZoomView keeps its earlier value or is defaulted to
						// false by InitView().
						if ((bool)val[1]) {
							this.SaveStateValue("IsZoomView", true);
						} else {
							this.SaveStateValue("IsZoomView", false);
						}
					}

					l_oResult = InitView(key);
				}
			} else {
				l_oResult = InitView();
			}

			return l_oResult;
		}

		/// <summary>
		/// Registers the components the viewer needs, but only when the base defaults succeeded.
		/// The inspection goes under "Inspection" and the planning template setup under
		/// "TemplateSetup".
		/// </summary>
		protected override Result SetDefaultValues() {
			Result l_oResult = base.SetDefaultValues();

			if (l_oResult.IsSuccess) {
				// The component is created from its moniker only. InitView(int) later sets its key
				// and loads it.
				CompList.Add("Welririx.CDR.Planning.Inspection", m_Inspection);

				// A null from NewComponent leaves the template setup unregistered, which in turn
				// stops InitView from opening the window.
				ITemplateSetup l_tmpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup",Context.CurrentUser);
				if (l_tmpl != null) {
					l_tmpl.PrimaryKey = CDRProductFamily.Planning;
					l_tmpl.LoadByKey();
					CompList.Add(l_tmpl, m_TMPL);
				}
			}
			return l_oResult;
		}

		/// <summary>
		/// Maps both viewer pages, the standard one and the parcel variant, to the planning
		/// application business object and the "Inspection" component ID.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) {
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("PlanInspectionViewer.aspx","Welririx.CDR.Planning.PlanningApplication","Inspection"));
			BusObjColl.Add(new BusObjPageItem("PlanInspectionViewerParcel.aspx","Welririx.CDR.Planning.PlanningApplication","Inspection"));
			return Result.Success;
		}

		/// <summary>
		/// Moves to the next record. When val is a key rather than a string, the inspection is
		/// loaded and tab access is set before the base runs. Afterwards access is set again,
		/// constraint commands are sent, and the attachment, application detail and inspection
		/// detail areas are rechecked. Each later step runs only while the result is still
		/// successful.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed) {
			Result l_oResult = Result.Success;

			// The info viewer still allow calls with val being a string.  This is to override the whole button thing.
			// Setting the access rights has to be done first, since the base class will call on initial load.
			if (l_oResult.IsSuccess && !(val is string)) {
				IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
				if (l_Inspection != null) {
					// A non-string val must be a boxed int; any other type makes this cast throw.
					l_Inspection.InspectionKey = (int)val;
					l_oResult = l_Inspection.LoadByKey();
					// Same "ApplicationType/InspectionCode" form that SetAccessFromInspectionType
					// writes.
					this.CurrentInspType = l_Inspection.InspectionType.ApplicationType.ApplicationType + "/" + l_Inspection.InspectionType.Code;
				}
				l_oResult += SetAccessFromInspectionType();
			}

			if (l_oResult.IsSuccess) {
				// The base moves to the record, and its result replaces the accumulated one.
				l_oResult = base.InfoNextButtonClicked(val, windowClosed);
			}

			// Kicks in when we are calling the InfoNextButtonClicked outside (for example from the ZoomView applet).  When the 
			// Inspection windows is already open, and the user clicks on an Info record from the list, we want to check access again.
			if (l_oResult.IsSuccess) {
				// The second pass covers callers outside this viewer, where the pre-load above was
				// skipped because val was a string.
				l_oResult += SetAccessFromInspectionType();
			}

			if(l_oResult.IsSuccess) {
				// Fields affected by constraints are already on the client at this point.
				// InfoNextPrevCheckConstraints therefore works through page commands rather than
				// server controls.
				l_oResult = InfoNextPrevCheckConstraints();
			}

			// The attachment check's own result is not kept. Only the detail-area checks that
			// follow can change the returned result.
			if(l_oResult.IsSuccess)
				SetAccessOnAttachmentArea();

			if (l_oResult.IsSuccess) {
				l_oResult = SetAccessOnApplicationDetailArea();
			}

			if (l_oResult.IsSuccess) {
				l_oResult = SetAccessOnInspectionDetailArea();
			}

			return l_oResult;
		}

		/// <summary>
		/// Mirror of InfoNextButtonClicked that calls the base previous handler instead. The two
		/// sequences match step for step, so any change should be made to both.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed) {
			Result l_oResult = Result.Success;

			// The info viewer still allow calls with val being a string.  This is to override the whole button thing.
			// Setting the access rights has to be done first, since the base class will call on initial load.
			if (l_oResult.IsSuccess && !(val is string)) {
				IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
				if (l_Inspection != null) {
					// A non-string val must be a boxed int here as well.
					l_Inspection.InspectionKey = (int)val;
					l_oResult = l_Inspection.LoadByKey();
					this.CurrentInspType = l_Inspection.InspectionType.ApplicationType.ApplicationType + "/" + l_Inspection.InspectionType.Code;
				}
				l_oResult += SetAccessFromInspectionType();
			}

			if (l_oResult.IsSuccess) {
				l_oResult = base.InfoPreviousButtonClicked(val, windowClosed);
			}

			// Kicks in when we are calling the InfoPreviousButtonClicked outside (for example from the ZoomView applet).  When the 
			// Inspection windows is already open, and the user clicks on an Info record from the list, we want to check access again.
			if(l_oResult.IsSuccess) {
				l_oResult += SetAccessFromInspectionType();
			}

			if(l_oResult.IsSuccess) {
				l_oResult = InfoNextPrevCheckConstraints();
			}

			if(l_oResult.IsSuccess)
				SetAccessOnAttachmentArea();

			if (l_oResult.IsSuccess) {
				l_oResult = SetAccessOnApplicationDetailArea();
			}

			if (l_oResult.IsSuccess) {
				l_oResult = SetAccessOnInspectionDetailArea();
			}

			return l_oResult;
		}

		/// <summary>
		/// Saves the inspection. A changed scheduled date and time must first pass
		/// CheckScheduleCondition; an unchanged one skips that check. On success the page gets an
		/// update-success command, which also happens when no inspection is in the component list.
		/// </summary>
		public Result UpdateRule() {
			Result l_oResult = Result.Success;
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");

			if(l_Inspection != null) {
				// The original value is unboxed as a DateTime, so it must be stored as a DateTime
				// for the comparison to run.
				if(l_Inspection.ScheduledDateTime != (DateTime)l_Inspection.GetOriginalDataValue("ScheduledDateTime")) {
					l_oResult = l_Inspection.CheckScheduleCondition();
				}
				
				if(l_oResult.IsSuccess) {
					l_oResult += l_Inspection.Update();
				}
			}

			if(l_oResult.IsSuccess)
				Page.AddCommand(new CmdUpdateRecordSuccess());
			return l_oResult;
		}

		/// <summary>
		/// Handles the application detail and inspection detail grids row by row. Each row is
		/// deleted only if HaveAccRight grants Delete for the detail type's access path together
		/// with the status path for the application's status. Other grids go straight to the base
		/// handler.
		/// </summary>
		protected override Result DeleteGridRows(Welririx.UI.Web.Controls.GridState gs) {
			Result l_result = Result.Success;
			//CSBR-108647: Added Application Detail Waiver Access
			if(gs.ID.IndexOf("gridApplicationDetails") != -1) {	
				// Each key is loaded to find its detail type and that type's access ID.
				foreach(int l_key in gs.DeletedKeys) {
					IApplicationDetail l_objAppDetail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
					l_objAppDetail.ApplicationDetailKey = l_key;
					// A failed load skips the row. After the loop, l_result reflects the last row
					// processed.
					l_result = l_objAppDetail.LoadByKey();
					if(l_result.IsSuccess) {
						int l_accessID= l_objAppDetail.ApplicationDetailType.AccessItem.AccessId;
						if(l_accessID != 0 && l_accessID != 1) {		// Application detail type has no access assigned.
							string accessPath = "";
							// Turns the detail type's access ID into its access path string.
							Result r = CurrentUser.GetAccPath(l_accessID,ref accessPath);
							if(r.IsSuccess){
								//before checking delete access remove the item from the access path that is not needed.
								int i = accessPath.LastIndexOf("/");
								// Strips the last segment: a path "A/B/View" becomes "A/B", and
								// the right checked is "A/B/Delete". The path must contain '/',
								// because LastIndexOf returns -1 otherwise and Remove rejects a
								// negative start.
								accessPath = accessPath.Remove(i,accessPath.Length-i);
								// The second argument is the status path, ending in the
								// application's status code.
								if(CurrentUser.HaveAccRight(accessPath+"/Delete", "CDR/Planning/Status Codes/Application Detail/Delete/Status/"+ l_objAppDetail.PlanningApplication.PlanApplicationStatus.Code)) {
									// DeletedKeys is narrowed to this single key, so the base
									// deletes only the row that passed its check.
									gs.DeletedKeys = new ArrayList { l_key };
									l_result += base.DeleteGridRows(gs);
								} else {
									// Refused rows stay in the grid, and the grid shows a message
									// naming the detail type.
									this.SetValidationMessage(gs.ID,"User does not have access to delete " + l_objAppDetail.ApplicationDetailType.Description + " application details.");
								}	
							} else
								this.OpenMessageBox("There was an error getting the access path from the access id.");

						}
						else
							this.SetValidationMessage(gs.ID,"User does not have access to delete " + l_objAppDetail.ApplicationDetailType.Description + " application details.");
					}
				}
				// Refreshed after the loop so the grid shows both the rows that were deleted and
				// those that were refused.
				gs.Refresh(true);
			} else if(gs.ID.IndexOf("gridInspectionDetails") != -1) { // CSBR-108647: Added Application Detail Waiver Access
				// Same steps as the application detail branch, using the inspection's application
				// status in the status path.
				foreach(int l_key in gs.DeletedKeys) {
					IInspectionDetail l_objInspDetail = (IInspectionDetail)NewComponent(InspectionDetailMoniker);
					l_objInspDetail.InspectionDetailKey = l_key;
					l_result = l_objInspDetail.LoadByKey();
					if(l_result.IsSuccess) {
						int l_accessID= l_objInspDetail.InspectionDetailType.AccessItem.AccessId;
						if(l_accessID != 0 && l_accessID != 1) {		// Application detail type has no access assigned.
							string accessPath = "";
							Result r = CurrentUser.GetAccPath(l_accessID,ref accessPath);
							if(r.IsSuccess){
								//before checking delete access remove the item from the access path that is not needed.
								int i = accessPath.LastIndexOf("/");
								accessPath = accessPath.Remove(i,accessPath.Length-i);
								if(CurrentUser.HaveAccRight(accessPath+"/Delete", "CDR/Planning/Status Codes/Inspection/Inspection Detail/Delete/Status/"+ l_objInspDetail.Inspection.PlanningApplication.PlanApplicationStatus.Code)) {
									gs.DeletedKeys = new ArrayList { l_key };
									l_result += base.DeleteGridRows(gs);
								} else {
									this.SetValidationMessage(gs.ID,"User does not have access to delete " + l_objInspDetail.InspectionDetailType.Description + " inspection details.");
								}	
							} else
								this.OpenMessageBox("There was an error getting the access path from the access id.");

						}
						else
							this.SetValidationMessage(gs.ID,"User does not have access to delete " + l_objInspDetail.InspectionDetailType.Description + " inspection details.");
					}
				}
				gs.Refresh(true);
			} else {
				// Any other grid is deleted without the per-row detail check.
				l_result = base.DeleteGridRows(gs);
			}

			return l_result;
		}

		/// <summary>
		/// Clears every state value this class writes and removes its popup-source entry from the
		/// session. It then drops the cached asset flag so a new viewer starts from scratch.
		/// </summary>
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
			
			this.ClearStateValue("CurrentInspType");
			this.ClearStateValue("InOriginalInitialLoad");
			this.ClearStateValue("IsZoomView");
			this.ClearStateValue("IsCheckStatusGrid");
			this.VContext.Session.Remove(this.SessionPopupSource);

			this.ClearStateValue("HasAsset");
		}
		#region Parsing Input
		/// <summary>
		/// Converts a key from a numeric string or a boxed int: "42" and 42 both give 42. A
		/// non-numeric string throws FormatException, a null key throws on GetType, and any other
		/// boxed type throws on the cast.
		/// </summary>
		private static int ParseKey(object key) {
			int l_nKey=0;

			// If we encounter a string.
			if(key.GetType() == typeof(string))
				l_nKey = int.Parse((string)key);
			else if(key.GetType() == typeof(int))
				l_nKey = (int)key;
			else
				l_nKey = (int)key;

			return l_nKey;
		}

		#endregion

		#region Buttons rules

		/// <summary>
		/// Opens the parcel viewer for the inspection's application. The inspection is loaded first
		/// if needed. A parcel key of 1 or less returns Success without opening anything.
		/// </summary>
		public Result OnParcelInfoViewer() {
			Result l_oResult = Result.Success;

			// Declare the local vars.
			object l_nParcelKey;

			// Get the current component:
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if (l_Inspection == null)
				return l_oResult;

			// Need to load the inspection and parcel if neccessary.
			if(!l_Inspection.IsLoaded)
				l_Inspection.LoadByKey();

			// ParcelKey is held as an object and passed unchanged to the child; ParseKey converts
			// it only for the check.
			l_nParcelKey = l_Inspection.PlanningApplication.Parcel.ParcelKey;

			// Check the parcelkey before calling the applet.
			if(PlanInspectionViewerApplet.ParseKey(l_nParcelKey) <= 1)
				return l_oResult;


			// Call the child applet.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			// The source control was saved under SessionPopupSource just before this call, so a
			// value returned through PopupClosed can reach it.
			l_oResult = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, l_nParcelKey);

			return l_oResult;
		}

		/// <summary>
		/// Same flow as OnParcelInfoViewer, for the application's property and the property viewer.
		/// </summary>
		public Result OnPropertyInfoViewer() {
			Result l_oResult = Result.Success;

			// Declare the local vars.
			object l_nPropertyKey;

			// Get the current component:
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if (l_Inspection == null)
				return l_oResult;

			// Need to load the inspection and parcel if neccessary.
			if(!l_Inspection.IsLoaded)
				l_Inspection.LoadByKey();

			// Kept as an object and checked through ParseKey, so both a string key and an int key
			// work.
			l_nPropertyKey = l_Inspection.PlanningApplication.Property.PropertyKey;

			// Check the propertykey before calling the applet.
			if(PlanInspectionViewerApplet.ParseKey(l_nPropertyKey) <= 1)
				return l_oResult;

			// Call the child applet.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			l_oResult = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, l_nPropertyKey);

			return l_oResult;
		}

		/// <summary>
		/// Address version. The key is an int, so no parsing is needed before the 1-or-less check,
		/// and an extra true argument is passed to the child.
		/// </summary>
		public Result OnAddressInfoViewer() {
			Result l_oResult = Result.Success;

			// Declare the local vars.
			int l_nAddressKey;

			// Get the current component:
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if (l_Inspection == null)
				return l_oResult;

			// Need to load the inspection and parcel if neccessary.
			if(!l_Inspection.IsLoaded)
				l_Inspection.LoadByKey();

			l_nAddressKey = l_Inspection.PlanningApplication.Address.AddressKey;

			// Check the parcelkey before calling the applet.
			if(l_nAddressKey <= 1)
				return l_oResult;

			// Call the child applet.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			l_oResult = CallChildApplet("Welririx.Property.AddressViewerApplet", null, l_nAddressKey, true);
			return l_oResult;
		}

		/// <summary>
		/// Opens the result-recording applet for the current inspection when its key is above 1,
		/// with ReloadInfoViewer as the close callback. In zoom view a trailing true is added to
		/// the child call.
		/// </summary>
		public Result OnInspRecordResults() {
			Result l_oResult = Result.Success;

			// Get the current component:
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if(l_Inspection != null && l_Inspection.InspectionKey > 1) {
				// IsZoomView must already be in state, as the InitView overloads store it. A
				// missing value makes this unbox throw.
				bool IsZoomView = (bool)this.GetStateValue("IsZoomView");

				if(IsZoomView) {
					// Call the child applet.
					CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", new EventDelegate(ReloadInfoViewer), l_Inspection.InspectionKey, true);
				}
				else {
					// Call the child applet.
					CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", new EventDelegate(ReloadInfoViewer), l_Inspection.InspectionKey);
				}
			}

			return l_oResult;
		}

		/// <summary>
		/// Close callback after results are recorded. It reloads the application details,
		/// inspection details, attachments, code violations and log in turn, stopping at the first
		/// failure. It then copies result and scheduling fields from a fresh database load onto the
		/// in-memory inspection. Grids are refreshed next, and OnRecordResultCallback always
		/// receives the values passed in.
		/// </summary>
		public Result ReloadInfoViewer(params object[] val) {
			Result l_oResult = Result.Success;

			// Get the Current Component in the Info Viewer and the DB
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			// A separate component reads the saved values, so the inspection in the component list
			// keeps its identity and its loaded collections.
			IInspection l_DBInspection = (IInspection)NewComponent("Welririx.CDR.Planning.Inspection");

			// Update all the necessary data in the current Inspection
			if(l_Inspection != null && l_DBInspection != null && l_Inspection.InspectionKey > 1) {
				// Each reload runs only if the previous one succeeded; after a failure, the later
				// collections are left as they were.
				l_oResult += l_Inspection.PlanningApplication.ApplicationDetails.Load();
				if(l_oResult.IsSuccess) {
					l_oResult += l_Inspection.InspectionDetails.Load();
				}

				if(l_oResult.IsSuccess)
					l_oResult += l_Inspection.InspectionAttachments.Load();

				if(l_oResult.IsSuccess)
					l_oResult += l_Inspection.InspectionCodeViolations.Load();

				if(l_oResult.IsSuccess)
					l_oResult += l_Inspection.Log.Load();
				
				// Reload insp results tab
				l_DBInspection.InspectionKey = l_Inspection.InspectionKey;
				// This load's result is kept apart, so a failure here leaves the fields unchanged
				// without failing the method.
				Result l_result = l_DBInspection.LoadByKey();
				if(l_result.IsSuccess) {
					// Only the fields below are copied: inspector, result, start and completion
					// times, odometer readings, status, assignment and schedule. Other fields keep
					// their in-memory values.
					l_Inspection.InspectedBy = l_DBInspection.InspectedBy;
					l_Inspection.StartDateTime = l_DBInspection.StartDateTime;
					l_Inspection.CompletedDateTime = l_DBInspection.CompletedDateTime;
					l_Inspection.InspectionResult = l_DBInspection.InspectionResult;
					l_Inspection.ResultDateTime = l_DBInspection.ResultDateTime;
					l_Inspection.ResultBy = l_DBInspection.ResultBy;
					l_Inspection.InspectionHours = l_DBInspection.InspectionHours;
					l_Inspection.OdometerStart = l_DBInspection.OdometerStart;
					l_Inspection.OdometerStop = l_DBInspection.OdometerStop;
					l_Inspection.SameTripInspection = l_DBInspection.SameTripInspection;
					l_Inspection.Comments = l_DBInspection.Comments;
					l_Inspection.InspectionStatus = l_DBInspection.InspectionStatus;
					l_Inspection.AssignedTo = l_DBInspection.AssignedTo;
					l_Inspection.IsAssigned = l_DBInspection.IsAssigned;
					l_Inspection.ScheduledBy = l_DBInspection.ScheduledBy;
					l_Inspection.ScheduledDateTime = l_DBInspection.ScheduledDateTime;
					l_Inspection.TimePreference = l_DBInspection.TimePreference;
					l_Inspection.LastModifiedDateTime = l_DBInspection.LastModifiedDateTime;
				}	
			}
			
			if(l_oResult.IsSuccess) {
				// Grid states and the code-violation child grid are refreshed only when all the
				// collection reloads succeeded.
				this.UpdateGridStates();
				ReloadInspCodeViolationsGrid();
			}

			// Allow child applets to also reload
			l_oResult += this.OnRecordResultCallback(val);

			// Returns the combined result of the reloads and the callback.
			return l_oResult;
		}

		/// <summary>
		/// Asks each child applet of the code-violation grid type to run its ReloadInspectionsGrid
		/// event. The call goes through a visual context built from this viewer's instance and page
		/// and the child's applet ID. With no such child, it returns Success.
		/// </summary>
		public Result ReloadInspCodeViolationsGrid() {
			Result result = Result.Success;
			foreach (VisualDelegate vd in this.ChildDelegates) {
				if (vd.Moniker == "Welririx.CDR.Planning.PlanInspCodeViolationGridApplet") {
					result += VisualApplet.CallEventProc(new VisualContext(this.VContext.InstanceId, this.VContext.Page, null, vd.AppletID, vd.Moniker, null, null),
						   "ReloadInspectionsGrid", null, true);
				}
			}
			return result;
		}

		public Result OnApplicationViewer() {
			Result l_oResult = Result.Success;

			// Get the current component:
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			// Opens the application viewer only for an application key above 1. No popup source is
			// saved, so nothing is written back on close.
			if(l_Inspection != null && l_Inspection.PlanningApplication.PlanningApplicationKey > 1) {

				// Call the child applet.
				CallChildApplet("Welririx.CDR.Planning.PlanApplicationViewerApplet", null, l_Inspection.PlanningApplication.PlanningApplicationKey);
			}

			return l_oResult;
		}

		/// <summary>
		/// Tab-swap handler. keys[0] is the tab ID passed to FillTab along with the content file,
		/// so at least one string argument is required. Once the content is in place, access on the
		/// inspection detail grid is applied, since the grid now exists.
		/// </summary>
		public Result Rule_swpInspectionDetails( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspectionViewerDetails.ascx");
			if (l_Result.IsSuccess) {
				l_Result = SetAccessOnInspectionDetailArea();
			}
			return l_Result;
		}
		/// <summary>
		/// Same pattern for the application details tab, applying the application detail grid
		/// access once the tab is filled.
		/// </summary>
		public Result Rule_swpApplicationDetails( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspectionApplicationDetails.ascx");
			if (l_Result.IsSuccess) {
				l_Result = SetAccessOnApplicationDetailArea();
			}
			return l_Result;
		}
		/// <summary>
		/// Fills the inspection tab; no extra access step follows.
		/// </summary>
		public Result Rule_swpInsp( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspViewerInspectionTab.ascx");
			return l_Result;
		}
		/// <summary>
		/// Fills the info tab and then applies the constraints for its fields, which need the tab's
		/// controls to exist.
		/// </summary>
		public Result Rule_swpInfo( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspViewerInfoTab.ascx");
			if (l_Result.IsSuccess) {
				l_Result = InitialLoadCheckConstraints("PlanInspViewerInfoTab");
			}
			return l_Result;
		}
		/// <summary>
		/// Fills the results tab only.
		/// </summary>
		public Result Rule_swpResults( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspViewerResultsTab.ascx");
			return l_Result;
		}
		/// <summary>
		/// Fills the attachments tab, then sets the attachment buttons' access now that the control
		/// is present. The access step's result is not returned.
		/// </summary>
		public Result Rule_swpAttachments( params object[] keys) {

			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspViewerAttachmentsTab.ascx");

			if(l_Result.IsSuccess)
				this.SetAccessOnAttachmentArea();

			return l_Result;
		}
		/// <summary>
		/// Fills the history tab. It then shows the record-results link only when the user holds
		/// Record Results under View History on both the type path and the status path.
		/// </summary>
		public Result Rule_swpHistory( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string) keys[0], PagePath + "/PlanInspectionHistory.ascx");

			IInspection l_Inspection = CompList.GetById<IInspection>(m_INSP);
			// Read straight from the component, so the inspection must be in the component list
			// when this tab is swapped in.
			string l_sInspType = l_Inspection.InspectionType.Code;
			string l_sAppType = l_Inspection.PlanningApplication.ApplicationType.ApplicationType;

			bool HasAccess = CurrentUser.HasAccess(new string[]
                {
                    "CDR",
                    "Planning",
                    "Application Types",
                    l_sAppType,
                    "Inspection",
                    l_sInspType,
                    "View Inspection",
                    "View History",
                    "Record Results"
                })
                &&
                CurrentUser.HasAccess(new string[]
                {
                    "CDR",
                    "Planning",
                    "Status Codes",
                    "Inspection",
                    "View Inspection",
                    "View History",
                    "Record Results",
                    "Status",
                    l_Inspection.PlanningApplication.PlanApplicationStatus.Code
                });

			// Visibility is set on the link whether or not FillTab succeeded.
			SetControlAttribute("recordResultsLink", "Visible", HasAccess);

			return l_Result;
		}
		/// <summary>
		/// Fills the log tab only.
		/// </summary>
		public Result Rule_swpLog( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspRecResultsTabLog.ascx");
			return l_Result;
		}
		/// <summary>
		/// Fills the no-access tab content.
		/// </summary>
		public Result Rule_swpPermission( params object[] keys) {
			Result l_Result = Result.Success;
			l_Result = FillTab( VContext.SourceID, (string)keys[0], PagePath + "/PlanInspectionNoAccessTab.ascx");
			return l_Result;
		}
		
		// gets a grid state given the id. Will find for example "gridApplicationDetails" even if the "_Items" is appended
		// to the end of the id.
		private GridState FindGridState(string sGridID) {
			// Searches the control values for a grid state. A key matches when it equals the ID or
			// when it contains "_" plus the ID anywhere; for example,
			// "ctl1_gridApplicationDetails_Items" matches "gridApplicationDetails". Only values
			// whose type full name is GridState are returned, and the result is null when none
			// match.
			string searchstring = "_" + sGridID;

			IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
			while (enumerator.MoveNext()) {
				if (enumerator.Key.ToString() == sGridID || enumerator.Key.ToString().IndexOf(searchstring) != -1) {
					// Matching on the type name skips other control values that share the key
					// pattern.
					if (enumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
						return (GridState)enumerator.Value;
				}
			}

			return null;
		}

		/// <summary>
		/// Close callback of the application detail editor. It refreshes the application detail
		/// grid when one is found and always returns Success.
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val) {
			Result l_result = Result.Success;
			GridState l_gsDetails= FindGridState("gridApplicationDetails");

			if (l_gsDetails != null)
				l_gsDetails.Refresh(true);

			return l_result;
		}

		/// <summary>
		/// Opens the inspection detail picker for the current inspection type, with
		/// OnInspectionDetailPopupClosed as the callback. The calling control is saved in session
		/// first.
		/// </summary>
		public Result OnAddInspectionDetail() {
			Result l_Result = Result.Success;
			IInspectionType l_InspType = ((IInspection)CompList.GetByID("Inspection")).InspectionType;
			if(l_InspType != null) {
				VContext.Session[this.SessionPopupSource] = VContext.SourceID;			
				l_Result = CallChildApplet(PlanInspectionViewerApplet.InspectionDetailsPopupAppletMoniker, new EventDelegate(this.OnInspectionDetailPopupClosed), l_InspType.InspectionTypeKey, true);
			}
			return l_Result;
		}

		/// <summary>
		/// Adds one inspection detail of the type chosen in the popup. The third value holds the
		/// detail type key, and nothing is added when the inspection already has a detail of that
		/// type. Example: values ending in "15", with no type-15 detail present, create one for the
		/// current inspection, append it to the collection and refresh the grid.
		/// </summary>
		public Result OnInspectionDetailPopupClosed(params object[] val) {
			Result l_Result = Result.Success;
			
			GridState l_gsDetails= FindGridState("gridInspectionDetails");
			if(l_gsDetails != null) {
				// Requires at least three values, with a non-empty third one. int.Parse throws if
				// that value is not numeric.
				if(val.Length>2 && val[2].ToString().Length>0) {

					bool Found = false;
					int DetailTypeKey = int.Parse(val[2].ToString());

					IInspection l_objInspection = (IInspection)CompList.GetByID("Inspection");

					// Duplicate check by detail type key, against the details already loaded on
					// the inspection.
					foreach(IInspectionDetail l_oDetail in l_objInspection.InspectionDetails) {
						if(l_oDetail.InspectionDetailType.InspectionDetailTypeKey == DetailTypeKey) {
							Found = true;
							break;
						}
					}

					if(!Found) {
						IInspectionDetail l_objInspDetail;
						l_objInspDetail=(IInspectionDetail)NewComponent(PlanInspectionViewerApplet.InspectionDetailMoniker);

						// The new detail is tied to the type and to the current inspection before
						// Add saves it.
						l_objInspDetail.InspectionDetailType.InspectionDetailTypeKey = DetailTypeKey;
						l_objInspDetail.Inspection.InspectionKey = l_objInspection.InspectionKey;
						l_Result = l_objInspDetail.Add();
						if(l_Result.IsSuccess) {
							// The in-memory collection is extended only after a successful Add,
							// which keeps it in step with what was saved.
							l_objInspection.InspectionDetails.Add(l_objInspDetail);
							l_gsDetails.Refresh(true);
						}
					}
				}
			} 
			return l_Result;
		}

		/// <summary>
		/// Opens the application detail picker for the application's type, with
		/// OnApplicationDetailPopupClosed as the callback.
		/// </summary>
		public Result OnAddApplicationDetail() {
			Result l_Result = Result.Success;
			IPlanningApplication l_objApplication = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;
			if(l_objApplication != null) {
				VContext.Session[this.SessionPopupSource] = VContext.SourceID;			
				l_Result = CallChildApplet(PlanInspectionViewerApplet.ApplicationDetailsPopupAppletMoniker, new EventDelegate(this.OnApplicationDetailPopupClosed), l_objApplication.ApplicationType.ApplicationTypeKey, true);
			}
			return l_Result;
		}

		/// <summary>
		/// Application counterpart of OnInspectionDetailPopupClosed. The third value is the detail
		/// type key and duplicates by type are skipped. A new detail is saved with
		/// AddApplicationDetail before it joins the collection.
		/// </summary>
		public Result OnApplicationDetailPopupClosed(params object[] val) {
			Result l_Result = Result.Success;
			
			GridState l_gsDetails= FindGridState("gridApplicationDetails");
			if(l_gsDetails != null) {
				
				if(val.Length>2 && val[2].ToString().Length>0) {

					bool Found = false;
					int DetailTypeKey = int.Parse(val[2].ToString());

					IPlanningApplication l_objApp = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;

					foreach(IApplicationDetail l_oDetail in l_objApp.ApplicationDetails) {
						if(l_oDetail.ApplicationDetailType.ApplicationDetailTypeKey == DetailTypeKey) {
							Found = true;
							break;
						}
					}

					if(!Found) {
						IApplicationDetail l_objAppDetail;
						l_objAppDetail=(IApplicationDetail)NewComponent(PlanInspectionViewerApplet.ApplicationDetailMoniker);

						l_objAppDetail.ApplicationDetailType.ApplicationDetailTypeKey = DetailTypeKey;
						l_objAppDetail.PlanningApplication.PlanningApplicationKey = l_objApp.PlanningApplicationKey;
						l_Result = l_objAppDetail.AddApplicationDetail();
						if(l_Result.IsSuccess) {
							l_objApp.ApplicationDetails.Add(l_objAppDetail);
							l_gsDetails.Refresh(true);
						}
					}
				}
			} 
			return l_Result;
		}
		/// <summary>
		/// Opens the application detail editor on the application object itself, refreshing the
		/// details grid through UpdateDetailsGrid on close. The child's result is not kept.
		/// </summary>
		public Result OnEditApplicationDetail() {
			Result l_Result = Result.Success;
			IPlanningApplication l_objApplication = ((IInspection)CompList.GetByID("Inspection")).PlanningApplication;
			if(l_objApplication != null) {
				CallChildApplet("Welririx.CDR.Planning.PlanApplicationDetailApplet", new EventDelegate(this.UpdateDetailsGrid), l_objApplication);
			}
			return l_Result;
		}

		/// <summary>
		/// Opens the inspection popup. Before that, the same-trip field is cleared when it holds 1,
		/// or when its value cannot be read or parsed. For example, "1" is cleared, "0" is kept,
		/// and "abc" throws in int.Parse and is cleared by the catch.
		/// </summary>
		public Result OnPlanInspectionPopup() {
			Result l_Result = Result.Success;
			//We need to clear out the SameTripInspection value so that the user doesn't get asked to synch up records
			object[] l_OpenWindow = new object[]{true};
			try {
				object oSameTripInspValue = this.GetControlValueContaining("ebInspSameTripInsp");
				if (oSameTripInspValue != null && Converter.CastToString(oSameTripInspValue).Length > 0 && int.Parse(Converter.CastToString(oSameTripInspValue)) == 1) {
					this.SetControlValueContaining("ebInspSameTripInsp", "");
				}
			}
			catch {
				this.SetControlValueContaining("ebInspSameTripInsp", "");
			}

			// The caller's control is saved for PopupClosed. The popup receives a single argument,
			// the boxed true in l_OpenWindow.
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;
			l_Result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionPopupApplet",
				new EventDelegate(this.PopupClosed), l_OpenWindow);

			return l_Result;
		}

		/// <summary>
		/// Writes a popup's result into the control that opened it. When the first value is a
		/// GridState, its selected key is written and PerformToWindow is turned off; any other
		/// first value is written as text. The session entry is removed in both cases, and nothing
		/// happens when no source was saved.
		/// </summary>
		public Result PopupClosed(params object[] info) {
			if (info != null && info.Length > 0 && info[0] is GridState) {
				if (VContext.Session[this.SessionPopupSource] != null) {
					this.PerformToWindow = false;
					string l_sSourceName = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(this.SessionPopupSource);
					GridState gridState = info[0] as GridState;
					// A grid state with no selection still consumes the session entry but writes
					// nothing.
					if (gridState.SelectedKey != null) {
						return SetControlValue(l_sSourceName, Converter.CastToString(gridState.SelectedKey));
					}
				}
			} else if (info != null && info.Length > 0 && VContext.Session[this.SessionPopupSource] != null) {
				string l_sSourceName = (string)VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);
				SetControlValue(l_sSourceName, info[0].ToString());
			}
			// Success is also returned for null or empty info, which leaves the session entry in
			// place.
			return Result.Success;
		}

		#endregion
		#region Access Methods

		// This method controls access on the buttons within the attachments area on the tab.
		private Result SetAccessOnAttachmentArea() {
			// Grants view, delete and add on the attachments control, each as the AND of a
			// type-path right and a status-path right. The single & evaluates both HasAccess
			// calls. Example: Add granted on the type path but denied for the current status gives
			// no Add.
			Result l_oResult = Result.Success;
			string l_sAppType = "";
			string l_sInspType = "";
			string l_sInspStatus = "";

			// The status used on the status path is the application's status code.
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if(l_Inspection != null) {
				l_sAppType = l_Inspection.PlanningApplication.ApplicationType.ApplicationType;
				l_sInspType = l_Inspection.InspectionType.Code;
				l_sInspStatus = l_Inspection.PlanningApplication.PlanApplicationStatus.Code;
			}

			// Whitespace-only values count as empty. With no inspection all three stay empty, so
			// no rights are changed at all.
			if(l_sAppType.Trim() != "" && l_sInspType.Trim() != "" && l_sInspStatus.Trim() != "") {
				// Get "View" access rights
				bool HasViewAccess = CurrentUser.HasAccess(new string[] 
                    { 
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Attachments",
                        "View Attachments" }) &

				CurrentUser.HasAccess(new string[] 
                    { 
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Attachments",
                        "View",
                        "Status",
                        l_sInspStatus }); 

				// Get "Delete" access rights
				bool HasDeleteAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Attachments",
                        "Delete" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Attachments",
                        "Delete",
                        "Status",
                        l_sInspStatus }); 

				// Get "Add" access rights
				bool HasAddAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Attachments",
                        "Add" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Attachments",
                        "Add",
                        "Status",
                        l_sInspStatus }); 

				// When the control is on the server page, its access IDs are set directly, with
				// granted mapping to 0 and denied to -1. Otherwise, commands set the client-side
				// flags and then invoke RefreshButtonAccess on the control.
				AttachmentsCtl l_ctlAttachments = (AttachmentsCtl)this.FindControl(GetDecoratedName("AttachmentsCtl1"));
				// Refresh the Maintain Attachments control to adjust button visibility -- By applet?
				if(l_ctlAttachments != null) {
					// Sets the access rights.
					l_ctlAttachments.ViewAccessId = (HasViewAccess ? 0 : -1);
					l_ctlAttachments.DeleteAccessId = (HasDeleteAccess ? 0 : -1);
					l_ctlAttachments.AddAccessId = (HasAddAccess ? 0 : -1);
				} else {
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanView",HasViewAccess));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanDelete",HasDeleteAccess));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"),"CanAdd",HasAddAccess));
					l_oResult += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"),"RefreshButtonAccess"));
				}
			}
			return l_oResult;
		}

		// This method controls access on the buttons and grid within the application details area on the tab.
		private Result SetAccessOnApplicationDetailArea() {
			// Same two-path check as the attachment area, applied to the application detail grid.
			Result l_oResult = Result.Success;
			string l_sAppType = "";
			string l_sInspType = "";
			string l_sInspStatus = "";

			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if(l_Inspection != null) {
				l_sAppType = l_Inspection.PlanningApplication.ApplicationType.ApplicationType;
				l_sInspType = l_Inspection.InspectionType.Code;
				l_sInspStatus = l_Inspection.PlanningApplication.PlanApplicationStatus.Code;
			}
			
			// Nothing changes unless the application type, inspection type and status are all
			// non-blank.
			if(l_sAppType.Trim() != "" && l_sInspType.Trim() != "" && l_sInspStatus.Trim() != "") {
				// Get "View" access rights.
				bool HasViewAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Application Details",
                        "View Application Details" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Application Details",
                        "View",
                        "Status",
                        l_sInspStatus }); 

				// Get "Delete" access rights.
				bool HasDeleteAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Application Details",
                        "Delete" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Application Details",
                        "Delete",
                        "Status",
                        l_sInspStatus }); 

				// Get "Add" access rights.
				bool HasAddAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Application Details",
                        "Add" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Application Details",
                        "Add",
                        "Status",
                        l_sInspStatus }); 

				// Get the Application Details grid and sets the access rights.
				string l_sGridName = "gridApplicationDetails";

				// A grid present on the server takes access IDs directly, 0 for granted and -1 for
				// denied.
				Grid l_Grid = (Grid)this.FindControl(GetDecoratedName(l_sGridName));
							
				if(l_Grid != null) {
					l_Grid.ViewAccessID = (HasViewAccess ? 0 : -1);
					l_Grid.DeleteAccessID = (HasDeleteAccess ? 0 : -1);
					l_Grid.AddAccessID = (HasAddAccess ? 0 : -1);
				} else {
					// Otherwise the grid's stored state gets the delete and add flags, and view
					// access shows or hides the grid's "_Outer" wrapper. When no state is found,
					// nothing changes.
					GridState l_gsGridState = base.GetControlValueContaining<GridState>(GetDecoratedName(l_sGridName)); 
					if(l_gsGridState != null) {
						l_gsGridState.CanDelete = HasDeleteAccess;
						l_gsGridState.CanAdd = HasAddAccess;

						l_oResult += ShowControl(GetDecoratedName(l_sGridName) + "_Outer", HasViewAccess);
					}
				}
			}
			return l_oResult;
		}

		// This method controls access on the buttons and grid within the inspection details area on the tab.
		private Result SetAccessOnInspectionDetailArea() {
			// Inspection detail counterpart of SetAccessOnApplicationDetailArea, using the View
			// Inspection Details segment and the gridInspectionDetails grid.
			Result l_oResult = Result.Success;
			string l_sAppType = "";
			string l_sInspType = "";
			string l_sInspStatus = "";

			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if(l_Inspection != null) {
				l_sAppType = l_Inspection.PlanningApplication.ApplicationType.ApplicationType;
				l_sInspType = l_Inspection.InspectionType.Code;
				l_sInspStatus = l_Inspection.PlanningApplication.PlanApplicationStatus.Code;
			}

			if(l_sAppType.Trim() != "" && l_sInspType.Trim() != "" && l_sInspStatus.Trim() != "") {
				// Get "View" access rights.
				bool HasViewAccess = CurrentUser.HasAccess(new string[] 
                        {
                            "CDR",
                            "Planning",
                            "Application Types",
                            l_sAppType,
                            "Inspection",
                            l_sInspType,
                            "View Inspection",
                            "View Inspection Details",
                            "View Inspection Details" }) &

				CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Status Codes",
                        "Inspection",
                        "View Inspection",
                        "View Inspection Details",
                        "View",
                        "Status",
                        l_sInspStatus }); 

				// Get "Delete" access rights.
				bool HasDeleteAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Inspection Details",
                        "Delete" }) &

				CurrentUser.HasAccess(new string[] 
                        {
                            "CDR",
                            "Planning",
                            "Status Codes",
                            "Inspection",
                            "View Inspection",
                            "View Inspection Details",
                            "Delete",
                            "Status",
                            l_sInspStatus }); 

				// Get "Add" access rights.
				bool HasAddAccess = CurrentUser.HasAccess(new string[] 
                    {
                        "CDR",
                        "Planning",
                        "Application Types",
                        l_sAppType,
                        "Inspection",
                        l_sInspType,
                        "View Inspection",
                        "View Inspection Details",
                        "Add" }) &

				CurrentUser.HasAccess(new string[] 
                        {
                            "CDR",
                            "Planning",
                            "Status Codes",
                            "Inspection",
                            "View Inspection",
                            "View Inspection Details",
                            "Add",
                            "Status",
                            l_sInspStatus }); 

				// Get the Inspection Details grid and sets the access rights.
				string l_sGridName = "gridInspectionDetails";
				// Same server-control or grid-state split as in the application detail area.
				Grid l_Grid = (Grid)this.FindControl(GetDecoratedName(l_sGridName));
							
				if(l_Grid != null) {
					l_Grid.ViewAccessID = (HasViewAccess ? 0 : -1);
					l_Grid.DeleteAccessID = (HasDeleteAccess ? 0 : -1);
					l_Grid.AddAccessID = (HasAddAccess ? 0 : -1);
				} else {
					GridState l_gsGridState = base.GetControlValueContaining<GridState>(GetDecoratedName(l_sGridName)); 
					if(l_gsGridState != null) {
						l_gsGridState.CanDelete = HasDeleteAccess;
						l_gsGridState.CanAdd = HasAddAccess;

						l_oResult += ShowControl(GetDecoratedName(l_sGridName) + "_Outer", HasViewAccess);
					}
				}
			}
			return l_oResult;
		}

		// This method controls access on the tab panes on the tab.
		private Result SetAccessFromInspectionType() {
			// Records the current type pair, then applies tab and action-button access from the
			// loaded inspection. It runs on first load and around paging, so it reads whichever
			// inspection is loaded at the time.
			Result l_oResult = Result.Success;
			IInspection l_Inspection = (IInspection)CompList.GetByID("Inspection");
			if(l_Inspection != null) {
				string l_sAppType = l_Inspection.PlanningApplication.ApplicationType.ApplicationType;
				string l_sInspType = l_Inspection.InspectionType.Code;
				// Written before the access calls, so BaseAccessPath already reflects this
				// inspection.
				this.CurrentInspType = l_sAppType + "/" + l_sInspType;
				l_oResult += SetAccessOnTabPanes(l_sAppType,l_sInspType,l_Inspection.PlanningApplication.PlanApplicationStatus.Code);

				// Using the same approach to set the access for the action buttons as for the tabpanes. Need this
				// since this method is not only called on initial load, but when the info viewer is already open
				// and the user is hit the next/previous buttons, which was the cause of the bug: CSBR-69573.
				l_oResult += SetAccessOnActionButtons(l_sAppType,l_sInspType,l_Inspection.PlanningApplication.PlanApplicationStatus.Code);
			}
			return l_oResult;
		}


		// This method controls access when a tab gets swapped in the list grid (not nexr/previous buttons).
		private Result SetAccessOnTabSwap() {
			Result l_oResult = Result.Success;

			return l_oResult;
		}

		private Result SetAccessGridItems(string apType, string inspType) {
			Result l_oResult = Result.Success;
			
			return l_oResult;
		}

		private Result SetAccessGridItemsInOnLoad(string apType, string inspType) {
			Result l_oResult = Result.Success;

			return l_oResult;
		}

		// This method controls access on the tab panes on the tab.
		private Result SetAccessOnTabPanes(string apType, string inspType, string apStatus) {
			// Shows or hides each tab of tpApplInfo. HaveAccRight is given two paths: the type
			// prefix plus a tab suffix, and a status path ending in apStatus. If no tab is
			// allowed, a placeholder tab is shown and selected, and the reports button is
			// disabled.
			Result l_oResult = Result.Success;
			bool l_bIsAllowed;

			// Example with apType "RES" and inspType "FINAL": "CDR/Planning/Application
			// Types/RES/Inspection/FINAL/View Inspection/". The results tab then appends "View
			// Results/View Results".
			string l_sAccessPath = "CDR/Planning/Application Types/" + apType + "/Inspection/" + inspType + "/View Inspection/";
			// Set by any allowed tab; it decides between showing the normal tabs and the
			// placeholder.
			bool bAtLeastOneIsVisible = false;

			IInspection l_Inspection = (IInspection)CompList.GetByID(m_Inspection);
			if(l_Inspection != null) {
				// Inspection Details
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Inspection Details/View Inspection Details", "CDR/Planning/Status Codes/Inspection/View Inspection/View Inspection Details/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tpgInspectionDetailsPage",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Application Details
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Application Details/View Application Details", "CDR/Planning/Status Codes/Inspection/View Inspection/View Application Details/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tpgApplicationDetailsPage",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Inspection Attachments
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Attachments/View Attachments", "CDR/Planning/Status Codes/Inspection/View Inspection/View Attachments/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage6",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Inspection Log
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Log/View Log/View Log", "CDR/Planning/Status Codes/Inspection/View Inspection/View Log/View Log/View/Status/" + apStatus);
				// Log and code-violation rights sit one level deeper than the other tabs, with the
				// last segment repeated three times, as in "View Log/View Log/View Log".
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage7",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Inspection Code Violation
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Code Violations/View Code Violations/View Code Violations", "CDR/Planning/Status Codes/Inspection/View Inspection/View Code Violations/View Code Violations/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage5",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Inspection Results
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Results/View Results", "CDR/Planning/Status Codes/Inspection/View Inspection/View Results/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage4",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Site Property
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Site Property/View Site Property", "CDR/Planning/Status Codes/Inspection/View Inspection/View Site Property/View/Status/" + apStatus);
				// CSBR-110151: Check the Constraint/View Site Property setting , if it is set to "Hide" set bool to false to hide the Site Property tab
				if (l_bIsAllowed && l_Inspection.PlanningApplication.ProcessState.ProcessStateKey > 1) {
					// The site tab can still be hidden after access is granted. This happens when
					// the application has a process state above 1 and its ViewSiteProperty
					// constraint for that state is set to Hide.
					IConstraint l_ViewSitePropertyConstraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint", null, this.CurrentUser);
					if (l_ViewSitePropertyConstraint != null) {
						Welririx.Core.Data.DBOperativeCollection l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.ViewSiteProperty));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_ViewSitePropertyConstraint.Load(l_col_ConstraintDB);
						// No constraint row, a failed load, or any other setting leaves the access
						// decision unchanged.
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_ViewSitePropertyConstraint.Setting == CDRConstraintsEnum.Hide) {
							l_bIsAllowed = false;
						}
					}
				}
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage3",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Application Information
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Application Information/View Application Information", "CDR/Planning/Status Codes/Inspection/View Inspection/View Application Information/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage2",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Planning Inspection
				l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "View Planning Inspection/View Planning Inspection", "CDR/Planning/Status Codes/Inspection/View Inspection/View Planning Inspection/View/Status/" + apStatus);
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPage1",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// History Results
				l_bIsAllowed = CurrentUser.HasAccess(new string[] { "CDR", "Planning","Application Types", apType, "Inspection", inspType, "View Inspection", "View History", "View History" }) &&
					CurrentUser.HasAccess(new string[] {  "CDR", "Planning", "Status Codes", "Inspection", "View Inspection", "View History", "View", "Status", apStatus });
				// The history tab uses the array form of the access check, joined with a
				// short-circuit &&.
				l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabHistory",l_bIsAllowed));
				if (l_bIsAllowed) { bAtLeastOneIsVisible = true; }

				// Hides all tabpanels of the tabpane if the user does not have access to at least one tabpane.
				if (bAtLeastOneIsVisible) {
					// With at least one tab allowed, the placeholder is hidden.
					l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPageHidden",false));
				} else {
					// No tab is allowed, so the placeholder is shown, made current and the reports
					// button disabled; otherwise the pane would have no visible tab.
					l_oResult += Page.AddCommand(new CmdShowTab("tpApplInfo","tabPageHidden",true));
					this.SetCurrentTab(GetDecoratedName("tpApplInfo"),"tabPageHidden");
					l_oResult += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
				}
			}
			return l_oResult;
		}

		// This method controls access on the action buttons.
		private Result SetAccessOnActionButtons(string apType, string inspType, string apStatus) {
			// Shows or hides the Record Results entry of the btAction menu. HaveAccRight receives
			// the type path under Action Menu and the matching status path.
			Result l_oResult = Result.Success;

			// Action Buttons
			string l_sAccessPath = "CDR/Planning/Application Types/" + apType + "/Inspection/" + inspType + "/View Inspection/Action Menu/";

			// Record Result
			bool l_bIsAllowed = CurrentUser.HaveAccRight(l_sAccessPath + "Record Results", "CDR/Planning/Status Codes/Inspection/View Inspection/Action Menu/Record Results/Status/" + apStatus);
			l_oResult += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction",true,"mcInspRecordResults",l_bIsAllowed));

			return l_oResult;
		}

		/// <summary>
		/// Applies per-field constraints on server controls for either the info tab or the site
		/// tab, depending on loadingPage. For each field, a constraint is loaded for its control
		/// type and the application's process state. If one exists and is not DoNotShow, Hide makes
		/// the field invisible and ReadOnly disables it. Runs only for process state keys above 1,
		/// after the tab content is loaded.
		/// </summary>
		private Result InitialLoadCheckConstraints(string loadingPage) {
			Result l_oResult = Result.Success;

			IInspection l_objInspection = (IInspection)CompList.GetByID(m_Inspection);
			if(l_objInspection != null && l_objInspection.PlanningApplication.ProcessState.ProcessStateKey > 1) {
				
				// One constraint component is reused for every field, with Clear() called and a
				// new criteria collection built before each Load.
				IConstraint l_Constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint",null,this.CurrentUser);
				if (l_Constraint != null) {
					Welririx.Core.Data.DBOperativeCollection l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
					// Any other loadingPage value leaves every field untouched.
					if (loadingPage == "PlanInspViewerInfoTab") {
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.CalculatedValuation));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						// Other settings, a failed load, or no matching row change nothing for
						// this field.
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_ebCalcValuation = (EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
							if (l_ebCalcValuation != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_ebCalcValuation.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_ebCalcValuation.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY DECLARED VALUATION
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.DeclaredValuation));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_ebDeclaredValuation = (EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
							if (l_ebDeclaredValuation != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_ebDeclaredValuation.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_ebDeclaredValuation.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY SIZEAREA AND UOM
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.AreaMeasure));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_ebSizeArea = (EditBox)FindControl(GetDecoratedName("ebSizeArea"));
							if (l_ebSizeArea != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_ebSizeArea.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_ebSizeArea.Enabled = false;
										break;
								}
							}
							// The area measure constraint also governs the unit-of-measure box.
							EditBox l_UOM = (EditBox)FindControl(GetDecoratedName("ebUOM"));
							if (l_UOM != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_UOM.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_UOM.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY SIZE DESCRIPTION
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.AreaMeasureDescription));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_ebSizeDescription = (EditBox)FindControl(GetDecoratedName("ebSizeDescription"));
							if (l_ebSizeDescription != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_ebSizeDescription.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_ebSizeDescription.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY PlanApplicationWorksheet
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationWorksheetName));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oEdit = (EditBox)FindControl(GetDecoratedName("ebPhaseName"));
							if (l_oEdit != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oEdit.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oEdit.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY PlanApplicationWorksheetNumber
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationWorksheetNumber));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oEdit = (EditBox)FindControl(GetDecoratedName("ebPhaseNumber"));
							if (l_oEdit != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oEdit.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oEdit.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY PlanAppSubdivision
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationSubdivision));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oEdit = (EditBox)FindControl(GetDecoratedName("ebSubdivision"));
							if (l_oEdit != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oEdit.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oEdit.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY WorkType
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.WorkType));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oWorkType = (EditBox)FindControl(GetDecoratedName("ebWorkType"));
							if (l_oWorkType != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oWorkType.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oWorkType.Enabled = false;
										break;
								}
							}
							EditBox l_oWorkType_Desc = (EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));
							// The work type description box is only ever hidden, never disabled.
							if (l_oWorkType_Desc != null && l_Constraint.Setting == CDRConstraintsEnum.Hide) l_oWorkType_Desc.Visible = false;
						}
						//READ ONLY NumberOfPlanSets
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NumberOfPlanSets));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oEdit = (EditBox)FindControl(GetDecoratedName("ebNoOfPlans"));
							if (l_oEdit != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oEdit.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oEdit.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY NumberOfPages
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NumberOfPages));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oEdit = (EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
							if (l_oEdit != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oEdit.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oEdit.Enabled = false;
										break;
								}
							}
						}
						//READ ONLY PlanningPriority
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanningPriority));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oPriority = (EditBox)FindControl(GetDecoratedName("ebPriority"));
							if (l_oPriority != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oPriority.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oPriority.Enabled = false;
										break;
								}
							}
							EditBox l_oPriorityDesc = (EditBox)FindControl(GetDecoratedName("ebPriorityDesc"));
							// Like the work type description, the priority description follows the
							// Hide setting only.
							if (l_oPriorityDesc != null && l_Constraint.Setting == CDRConstraintsEnum.Hide) l_oPriorityDesc.Visible = false;
						}
						//READ ONLY OccupancyType
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.OccupancyType));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oOccType = (EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
							if (l_oOccType != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_oOccType.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oOccType.Enabled = false;
										break;
								}
							}
							EditBox l_oOccType_Desc = (EditBox)FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
							if (l_oOccType_Desc != null && l_Constraint.Setting == CDRConstraintsEnum.Hide) l_oOccType_Desc.Visible = false;
						}
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.WorkComments));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							// The comments field is an HTMLComments control rather than an
							// EditBox, but it takes the same Hide and ReadOnly handling.
							HTMLComments l_ebComments = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
							if (l_ebComments != null) {
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:
										l_ebComments.Visible = false;
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_ebComments.Enabled = false;
										break;
								}
							}
						}
					}
					// Site tab: a single ViewSiteProperty constraint governs the address, parcel,
					// property, location and, when present, asset fields.
					if (loadingPage == "PlanInspViewerSiteTab") {
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.ViewSiteProperty));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_objInspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound && l_Constraint.Setting != CDRConstraintsEnum.DoNotShow) {
							EditBox l_oParcelAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
							EditBox l_oParcel = (EditBox)FindControl(GetDecoratedName("ebParcel"));
							EditBox l_oProperty = (EditBox)FindControl(GetDecoratedName("ebPropertyID"));
							EditBox l_oSiteLocation = (EditBox)FindControl(GetDecoratedName("ebApplLocation"));
							// All four site controls must be found before any change is made; the
							// asset box is optional.
							if (l_oParcelAddress != null && l_oParcel != null && l_oProperty != null && l_oSiteLocation != null) {
								EditBox l_oAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));
								switch (l_Constraint.Setting) {
									case CDRConstraintsEnum.Hide:

										l_oParcelAddress.Visible = false;
										l_oParcel.Visible = false;
										l_oProperty.Visible = false;
										l_oSiteLocation.Visible = false;
										if (l_oAsset != null) { l_oAsset.Visible = false; }
										break;
									case CDRConstraintsEnum.ReadOnly:
										l_oParcelAddress.Enabled = false;
										l_oParcel.Enabled = false;
										l_oProperty.Enabled = false;
										l_oSiteLocation.Enabled = false;
										if (l_oAsset != null) { l_oAsset.Enabled = false; }
										break;
								}
							}
						}
					}
				}
			}
			return l_oResult;
		}

		/// <summary>
		/// Constraint handling while paging, sent as page commands rather than changes to server
		/// controls. For each field type with a constraint for the application's process state,
		/// Hide sends Visible false and any other setting sends Visible true; Required is always
		/// set to false. Without a constraint row no command is sent, so the field keeps its
		/// previous client state.
		/// </summary>
		private Result InfoNextPrevCheckConstraints() {
			Result l_oResult = Result.Success;

			IInspection l_Inspection = (IInspection)CompList.GetByID(m_Inspection);
			if(l_Inspection != null) {
				// A process state key of 1 or less takes the else branch, which shows every field.
				if(l_Inspection.PlanningApplication.ProcessState.ProcessStateKey > 1) {
					IConstraint l_Constraint = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint",null,this.CurrentUser);
					if (l_Constraint != null) {
						Welririx.Core.Data.DBOperativeCollection l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.CalculatedValuation));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							// CSBR-106864
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
							}
						}
						//READ ONLY DECLARED VALUATION
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.DeclaredValuation));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
							}
						}
						//READ ONLY SIZEAREA AND UOM
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.AreaMeasure));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							// Size area and unit of measure share the AreaMeasure constraint.
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", true));
							}
						}
						//READ ONLY SIZE DESCRIPTION
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.AreaMeasureDescription));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", true));
							}
						}
						//READ ONLY PlanApplicationWorksheet
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationWorksheetName));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", true));
							}
						}
						//READ ONLY PlanApplicationWorksheetNumber
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationWorksheetNumber));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", true));
							}
						}
						//READ ONLY PlanAppSubdivision
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanApplicationSubdivision));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", true));
							}
						}
						//READ ONLY WorkType
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.WorkType));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
							}
						}
						//READ ONLY NumberOfPlanSets
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NumberOfPlanSets));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));
							}
						}
						//READ ONLY NumberOfPages
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NumberOfPages));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
							}
						}
						//READ ONLY PlanningPriority
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PlanningPriority));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
							}
						}
						//READ ONLY OccupancyType
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.OccupancyType));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
							}
						}
						// Comments follow the InspApplWorkComments control type in this method.
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.InspApplWorkComments));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
							}
						}
						l_col_ConstraintDB = new Welririx.Core.Data.DBOperativeCollection();
						l_Constraint.Clear();
						// Site fields follow one ViewSiteProperty constraint. Asset commands are
						// sent only when HasAsset is true, and the location box gets a Visible
						// command but no Required command.
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType", Welririx.Core.Data.ComparisonOperator.EqualsTo, CDRConstraintControlEnum.ViewSiteProperty));
						l_col_ConstraintDB.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ProcessStateKey", Welririx.Core.Data.ComparisonOperator.EqualsTo, l_Inspection.PlanningApplication.ProcessState.ProcessStateKey));
						l_oResult = l_Constraint.Load(l_col_ConstraintDB);
						if (l_oResult.IsSuccess && !l_oResult.IsNoDataFound) {
							if (l_Constraint.Setting == CDRConstraintsEnum.Hide) {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", false));
								if (HasAsset) {
									l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
									l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", false));
								}
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", false));
							} else {
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));
								if (HasAsset) {
									l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
									l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
								}
								l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
							}
						}
					}
				} else {
					// CSBR-106864
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
					// Process state key of 1 or less: every constrained field is set visible and
					// not required, which also reverses anything hidden while showing an earlier
					// record.
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPlans"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));
					// The asset box is touched only when asset support is on, consistent with its
					// hiding in InitialLoad.
					if (HasAsset) {
						l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
						l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
					}
					l_oResult += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
				}
			}
			return l_oResult;
		}

		#endregion

		/// <summary>
		/// Opens the asset viewer for the application's asset. The application is loaded first if
		/// needed, and an asset key of 1 or less opens nothing.
		/// </summary>
		public Result OnAssetInfoViewer() {
			// Declare the Results
			Result l_oResult = Result.Success;

			IInspection l_Inspection = CompList.GetById<IInspection>(m_INSP);
			if(l_Inspection != null) {
				if(!l_Inspection.PlanningApplication.IsLoaded) 
					l_Inspection.PlanningApplication.LoadByKey();

				// Make sure that there is data to view (asset key must be more than 1)
				int l_AssetKey = l_Inspection.PlanningApplication.Asset.AssetKey;
				if(l_AssetKey > 1) {
					// When both linear positions are 0 or below, the whole-asset viewer opens.
					// Otherwise the roadway viewer gets the from and to feet; for example, 0 and
					// 250 open the roadway stretch from 0 to 250.
					if(l_Inspection.PlanningApplication.LinearFromFeet <= 0 && l_Inspection.PlanningApplication.LinearToFeet <= 0) {
						// View Whole Asset
						l_oResult = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, l_Inspection.PlanningApplication.Asset.AssetKey);
					} else {
						// View Roadway, must pass in from and to
						l_oResult = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, l_Inspection.PlanningApplication.Asset.AssetKey,
							l_Inspection.PlanningApplication.LinearFromFeet, l_Inspection.PlanningApplication.LinearToFeet, true);
					}
				}
			}

			return l_oResult;
		}

		/// <summary>
		/// This method is meant to specially handle the record result button from info viewer tab
		/// 
		/// When an inspection already has inspection results, for editing, only one inspection may be selected
		/// </summary>
		/// <returns></returns>
		public Result OnRecordResult() {
			// Fetch grid state information
			Result l_oResult = Result.Success;

			// The history grid state is refreshed before its selection is read.
			GridState l_gsInspectionHistory = this.GetControlValContaining<GridState>(HistoryGridKey);
			l_gsInspectionHistory.Refresh(true);
			// One selected key opens the single-result applet and several keys open the group
			// applet; both return through ReloadInfoViewer. With nothing selected, a localized
			// message is shown.
			if (l_gsInspectionHistory.SelectedKeys != null && l_gsInspectionHistory.SelectedKeys.Length > 0) {
				// Call the child applet, passing the selected keys
				if (l_gsInspectionHistory.SelectedKeys.Length == 1) {
					this.CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", new EventDelegate(this.ReloadInfoViewer), l_gsInspectionHistory.SelectedKeys);
				} else {
					this.CallChildApplet("Welririx.CDR.Planning.PlanInspectionRecordResultGroupApplet", new EventDelegate(this.ReloadInfoViewer), l_gsInspectionHistory.SelectedKeys);
				}
			} else {
				OpenMessageBox(LoadLocalString(PlanInspectionViewerApplet.NoSelectedInspectionsLocalizedKey));
			}
			return l_oResult;
		}

		/// <summary>
		/// Reloads the application's inspection list and refreshes the history grid when the first
		/// value converts to true. Convert.ToBoolean accepts a bool, a nonzero number, or the text
		/// "True" or "False"; other text throws. With null or no values, nothing happens.
		/// </summary>
		public Result OnRecordResultCallback(params object[] values) {
			Result l_oResult = Result.Success;
			if (values != null && values.Length > 0) {
				if (Convert.ToBoolean(values[0])) {
					IInspection l_Inspection = this.CompList.GetById<IInspection>(m_INSP);
					// The inspection must be in the component list when this callback runs.
					l_oResult = l_Inspection.PlanningApplication.Inspections.Load();
					if (l_oResult.IsSuccess) {
						try {
							// A history grid that is not found is not an error. Only an exception
							// thrown while looking it up becomes a severe result wrapping that
							// exception.
							GridState l_gsInspectionHistory = base.GetControlValContaining<GridState>(HistoryGridKey);
							if (l_gsInspectionHistory != null)
								l_oResult = l_gsInspectionHistory.Refresh(true);
						} catch (Exception ex) {
							l_oResult = new Result(-1L, ResultSeverity.Severe, "Could not find history gridstate.", ex);
						}
					}
				}
			}
			return l_oResult;
		}
	}
}

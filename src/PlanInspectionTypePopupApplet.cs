/*
 * Runs the inspection type lookup popup. Every InitView overload shows the same popup control;
 * several also record a planning application type key in a per-instance session entry. Result
 * restriction, a required application type and a process state key are kept as applet state
 * values. PerformSearch turns these into filters on application type, process state and, when the
 * effective-only box is checked, effective and expiry dates. LoadGridData then drops rows the user
 * may not create inspections for, or every row when an application type is required but none is
 * set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.CDR.Planning;
using Welririx.Search;

namespace Welririx.CDR.Planning {
    /// <summary>
    /// Description of PlanInspectionTypePopupApplet.
    /// </summary>
    public class PlanInspectionTypePopupApplet : SearchApplet {
        /// <summary>
        /// CompList ID of the inspection passed in by the inspection-based InitView; also used as a
        /// segment in both access paths.
        /// </summary>
        private const string m_Inspection = "Inspection";


        public PlanInspectionTypePopupApplet() {
            DefaultTitle = "Inspection Type Popup";
        }

        /// <summary>
        /// Per-instance session key for the planning application type key. A missing entry is read
        /// as 1.
        /// </summary>
        protected string SessionApplTypeKey {
            get {
                return VContext.InstanceId + "_APPLTYPEKEY";
            }
        }

        /// <summary>
        /// Backed by applet state. It reads false when unset, and when true LoadGridData applies
        /// the access filter.
        /// </summary>
        protected bool RestrictResults {
            get {
                return GetStateValue("RestrictResults") != null && ((bool)GetStateValue("RestrictResults"));
            }
            set {
                SaveStateValue("RestrictResults", value);
            }
        }

        /// <summary>
        /// Backed by applet state and false when unset. When true, LoadGridData empties the grid
        /// unless the session holds an application type key above 1.
        /// </summary>
        protected bool MustHaveApplicationType {
            get {
                if (GetStateValue("MustHaveApplicationType") == null)
                    return false;
                return (bool)GetStateValue("MustHaveApplicationType");
            }
            set {
                SaveStateValue("MustHaveApplicationType", value);
            }
        }

        /// <summary>
        /// Shows the gcApplicationType column when no application type key is in the session or the
        /// key equals 1.
        /// </summary>
        protected override Result InitialLoad() {
            int appTypeKey = (int)(VContext.Session[SessionApplTypeKey] ?? 1);
            if (appTypeKey == 1) {
                GridColumn gcAppType = (GridColumn)FindControl("gcApplicationType");
                if (gcAppType != null)
                    gcAppType.HideAlways = false;
            }
            return base.InitialLoad();
        }

        public override Result InitView() {
            return base.InitView(true, this.PagePath + "/PlanInspectionTypePopup.ascx");
        }

        public Result InitView(bool modal) {
            return base.InitView(modal, true, this.PagePath + "/PlanInspectionTypePopup.ascx");
        }

        public Result InitView(bool modal, DBOperativeCollection wheres) {
            return base.InitView(modal, true, this.PagePath + "/PlanInspectionTypePopup.ascx", wheres);
        }

        /// <summary>
        /// The session key is written only after the view has been initialised.
        /// </summary>
        public Result InitView(bool modal, int nPlanApplTypeKey) {
            Result oResult = InitView(modal);
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            return oResult;
        }

        /// <summary>
        /// Also saves the process state key. PerformSearch filters on it only when it is greater
        /// than 1.
        /// </summary>
        public Result InitView(bool modal, int nPlanApplTypeKey, int nProcessStateKey) {
            Result oResult = InitView(modal);
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;

            SaveStateValue("ProcessStateKey", nProcessStateKey);

            return oResult;
        }

        public Result InitView(bool modal, int nPlanApplTypeKey, bool restrictResults) {
            Result oResult = InitView(modal);
            RestrictResults = restrictResults;
            VContext.Session[SessionApplTypeKey] = nPlanApplTypeKey;
            return oResult;
        }

        /// <summary>
        /// Sets the flag first, then delegates to the restrictResults overload.
        /// </summary>
        public Result InitView(bool modal, int nPlanApplTypeKey, bool restrictResults, bool mustHaveApplType) {
            MustHaveApplicationType = mustHaveApplType;
            return InitView(modal, nPlanApplTypeKey, restrictResults);
        }

        /// <summary>
        /// Builds Contains filters from the non-empty code and description. With neither, the
        /// unfiltered view opens. For example, code "FR" with an empty description adds one
        /// InspectionType.Code Contains "FR" filter.
        /// </summary>
        public Result InitView(bool modal, IInspection oInspection, bool restrictResults, string InspCode, string InspDescription) {
            Result oResult = Result.Success;

            DBOperativeCollection wheres = new DBOperativeCollection();
            if (InspCode.Length > 0)
                wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.Code", ComparisonOperator.Contains, InspCode));
            if (InspDescription.Length > 0)
                wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.Description", ComparisonOperator.Contains, InspDescription));

            if (wheres.Count > 0)
                oResult = InitView(modal, wheres);
            else
                oResult = InitView(modal);

            RestrictResults = restrictResults;
            // Takes the application type key from the inspection's planning application and
            // registers the inspection, which RemoveTypesWithoutAccess needs in order to read its
            // status.
            VContext.Session[SessionApplTypeKey] = oInspection.PlanningApplication.ApplicationType.ApplicationTypeKey;
            CompList.Add(oInspection, m_Inspection);

            return oResult;
        }

        /// <summary>
        /// processStateKey and appTypeKey both start at 1, a value that adds no filter; only stored
        /// values above 1 add conditions.
        /// </summary>
        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute) {
            Result result = Result.Success;
            int processStateKey = 1;
            int appTypeKey = (int)(VContext.Session[SessionApplTypeKey] ?? 1);

            if (GetStateValue("ProcessStateKey") != null)
                processStateKey = (int)GetStateValue("ProcessStateKey");

            // A null list becomes a new empty one. If the first operative has an empty value, it
            // is dropped. Otherwise it is retargeted to InspectionType.Code.
            if (wheres == null)
                wheres = new DBOperativeCollection();
            else if (wheres.Count > 0 && wheres[0].Value != null && wheres[0].Value.ToString().Length == 0)
                wheres.RemoveAt(0);
            else if (wheres.Count > 0) {
                IDOperativeByCommonID cidOp = wheres[0] as IDOperativeByCommonID;
                cidOp.QualifiedCommonID = "InspectionType.Code";
            }

            if (wheres != null) {
                if (appTypeKey > 1)
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equals, appTypeKey));

                if (processStateKey > 1)
                    wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.AddOnProcessState.ProcessStateKey", ComparisonOperator.Equals, processStateKey));

                // The effective-date filters apply when the checkbox is checked or when no
                // decorated name is found for it.
                string sControlName = GetDecoratedName("ckEffectiveOnly");
                if (sControlName == null || (bool)GetControlValue(sControlName)) {
                    string sAppId = "CDR.Planning";
                    string sComponentAttribute = "InspectionType";

                    // Matches types whose effective date is null or on or before today. The next
                    // group matches an expiry date that is null or on or after today, so only
                    // types current today remain.
                    DBOperativeCollection effTier = new DBOperativeCollection();
                    effTier.Add(new IDOperativeByCommonID(sAppId, sComponentAttribute + ".EffectiveDate", ComparisonOperator.IsNull, "null"));
                    effTier.Add(new IDOperativeByCommonID(sAppId, sComponentAttribute + ".EffectiveDate", ComparisonOperator.LessThanOrEquals, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(effTier));

                    DBOperativeCollection nterm = new DBOperativeCollection();
                    nterm.Add(new IDOperativeByCommonID(sAppId, sComponentAttribute + ".ExpireDate", ComparisonOperator.IsNull, "null"));
                    nterm.Add(new IDOperativeByCommonID(sAppId, sComponentAttribute + ".ExpireDate", ComparisonOperator.GreaterThanOrEquals, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(nterm));
                }

                result = base.PerformSearch(wheres, substitute);
            }
            return result;
        }

        /// <summary>
        /// The session entry is removed before the base cleanup, and the three state values are
        /// cleared after it.
        /// </summary>
        protected override void CleanUpStateSettings() {
            if (VContext.Session != null && VContext.Session[SessionApplTypeKey] != null)
                VContext.Session.Remove(SessionApplTypeKey);

            base.CleanUpStateSettings();

            ClearStateValue("RestrictResults");
            ClearStateValue("MustHaveApplicationType");
            ClearStateValue("ProcessStateKey");
        }

        /// <summary>
        /// The access filter runs only when RestrictResults is set. The application type check runs
        /// after it, and both run before the base load.
        /// </summary>
        protected override Result LoadGridData(DataTablePager table, GridState gridState) {
            Result oResult = Result.Success;

            if (RestrictResults)
                oResult += RemoveTypesWithoutAccess(ref table);

            if (MustHaveApplicationType) {
                int appTypeKey = (int)(VContext.Session[SessionApplTypeKey] ?? 1);

                // A key of 1 or below, including a missing one, clears every row.
                if (appTypeKey <= 1)
                    table.Rows.Clear();
            }

            oResult += base.LoadGridData(table, gridState);

            return oResult;
        }

        /// <summary>
        /// Does nothing unless an ApplicationType component can be created, the session holds a key
        /// and an inspection is registered. In that case the type is loaded by key to get its code
        /// for the access paths.
        /// </summary>
        private Result RemoveTypesWithoutAccess(ref DataTablePager table) {
            Result oResult = Result.Success;

            ArrayList rowsForRemoving = new ArrayList();

            IApplicationType appType = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType");
            if ((appType != null) && (VContext.Session[SessionApplTypeKey] != null)) {
                IInspection inspection = (IInspection)CompList.GetByID(m_Inspection);
                if (inspection != null) {
                    int applTypeKey = (int)VContext.Session[SessionApplTypeKey];
                    appType.ApplicationTypeKey = applTypeKey;
                    appType.LoadByKey();

                    string appTypeCode = appType.ApplicationType;
                    foreach (DataRow row in table.Rows) {
						string inspCode = (string)row["INSPTYPE"];
                        // The first path checks the right to create this inspection type under the
                        // application type. The second checks the right for the inspection's
                        // current planning application status code.
                        string[] accessPath1 = new string[] { "CDR", "Planning", "Application Types", appTypeCode, m_Inspection, inspCode, "Create Inspection", "Create Inspection" };
                        string[] accessPath2 = new string[] { "CDR", "Planning", "Status Codes", m_Inspection, "Create Inspection", "Create", "Status", inspection.PlanningApplication.PlanApplicationStatus.Code };

                        // A row is kept only when the user has both rights.
                        if (!CurrentUser.HasAccess(accessPath1) || !CurrentUser.HasAccess(accessPath2))
                            rowsForRemoving.Add(row);
                    }

                    // Removal happens after the loop, because the row collection cannot change
                    // while it is being enumerated.
                    foreach (DataRow row in rowsForRemoving)
                        table.Rows.Remove(row);
                }
            }

            return oResult;
        }
    }
}

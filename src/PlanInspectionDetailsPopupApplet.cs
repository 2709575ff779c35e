/*
 * An applet that opens a modal popup listing inspection detail types, fills its grid from a
 * database query and returns the chosen row to the caller. SetDefaultValues registers an
 * inspection detail type component under m_DETAIL. InitView(key) then stores the inspection type
 * key on it and opens the window, and InitialLoad runs the query and disables the Select button.
 * OnRowSelected turns Select on or off as rows are picked, and OnGridSelected closes the popup
 * with the split class name and selected key. The RestrictResults and SelectBtnDisabled flags live
 * in applet state across requests until CleanUpStateSettings clears them.
 */
using System;
using System.Data;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{

    public class PlanInspectionDetailsPopupApplet : ChildVisualApplet
    {
        private const string POPUPTITLE = "Inspection Detail Types";
        private const string m_DETAIL = "InspectionDetailType";
        /// <summary>
        /// Registered in CompList under the id m_DETAIL; m_DETAIL also prefixes every column and
        /// table path used in the query.
        /// </summary>
        private const string InspectionDetailTypeMoniker = "Welririx.CDR.Planning.InspectionDetailType";

        // Navigation Bar
        private const string NavigationBarID = "PageNavBar";
        /// <summary>
        /// Select button inside the navigation bar, toggled through CmdSetInternalButtonDisabled
        /// commands.
        /// </summary>
        private const string NavigationBarSelectButtonID = "NavBarSelectButton";

        //Grid
        private const string InspectionDetailTypeGridID = "InspectionDetailTypeGrid";

        public PlanInspectionDetailsPopupApplet()
        {
        }

        protected override string PageUrl
        {
            get
            {
                return (PagePath + "/PlanInspectionDetailsPopup.aspx");
            }
        }

        protected bool RestrictResults
        {
            get
            {
                // An unset state value reads as false, so results are only restricted after
                // InitView(key, true) has stored the flag.
                return (GetStateValue("RestrictResults") != null && (bool)GetStateValue("RestrictResults"));
            }
            set
            {
                SaveStateValue("RestrictResults", value);
            }
        }
        protected bool SelectBtnDisabled
        {
            get
            {
                // Defaults to false (button enabled) when nothing has been saved yet.
                if (null == GetStateValue("SelectBtnDisabled"))
                    return false;
                return (bool)GetStateValue("SelectBtnDisabled");
            }
            set
            {
                SaveStateValue("SelectBtnDisabled", value);
            }
        }
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                // The component is only registered when the base defaults succeed; InitView(key)
                // and InitialLoad look it up by m_DETAIL and skip their work when it is null.
                CompList.Add(InspectionDetailTypeMoniker, m_DETAIL);
            }

            return result;

        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Clearing both flags makes a later opening start unrestricted and with the Select
            // button enabled.
            ClearStateValue("RestrictResults");
            ClearStateValue("SelectBtnDisabled");
        }

        public override Result InitView()
        {
            Result result = Result.Success;
            try
            {
                // Opens a 625 by 296 modal window; an exception is shown through OpenErrorBox and
                // the method then returns the initial Success.
                result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        public override Result InitView(object key)
        {
            Result result = Result.Success;
            try
            {
                IInspectionDetailType iInspectionDetailType = (IInspectionDetailType) CompList.GetByID(m_DETAIL);
                if (iInspectionDetailType != null)
                {
                    // The key must be a boxed int; any other type throws on the cast and lands in
                    // the catch below.
                    iInspectionDetailType.InspectionType.InspectionTypeKey = (int) key;
                }
                result = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return result;
        }

        public Result InitView(Object key, bool restrictResults)
        {
            // Saved to state before opening, so that InitialLoad on the popup's own request sees
            // it.
            this.RestrictResults = restrictResults;
            return InitView(key);
        }

        protected override Result InitialLoad()
        {

            Result result = Welririx.Core.Result.Success;

            // Results are combined with +=, so a failure in the base load carries into the final
            // result.
            result += base.InitialLoad();
            IInspectionDetailType inspectionDetailType = (IInspectionDetailType) CompList.GetByID(m_DETAIL);
            if (inspectionDetailType != null)
            {
                result += LoadInspectionDetailType(inspectionDetailType);
            }
            if (result.IsSuccess)
            {
                // No row is selected after loading, so Select starts disabled and the state flag
                // is kept in step with the command sent to the page.
                SelectBtnDisabled = true;
                result += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
            }

            return result;
        }

        public Result OnRowSelected()
        {
            Result res = Result.Success;
            bool disableButton = false;

            GridState inspectionDetailTypeGrid = (GridState)GetControlValueContaining(InspectionDetailTypeGridID);
            if (inspectionDetailTypeGrid != null)
            {
                // One or more selected rows give false (enabled); zero rows give true. If the grid
                // state is missing, disableButton stays false and the button is enabled.
                disableButton = (inspectionDetailTypeGrid.SelectedRows.Count > 0) ? false : true;
            }
            SelectBtnDisabled = disableButton;
            res += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, disableButton));
            return res;
        }

        public Result OnGridSelected()
        {
            // Value returned when no row is selected: empty namespace, empty class name and key 1.
            object[] ret = new object[] { "", "", 1 };

            GridState grid = (GridState)GetControlValue(InspectionDetailTypeGridID);
            if (grid.SelectedRows.Count > 0)
            {
                string className = grid.SelectedRows[0].Cells[m_DETAIL + ".ClassName"].Value.ToString();
                if (className.Length > 0)
                {
                    // Splits at the last dot, for example "A.B.Handler" gives "A.B" and "Handler".
                    ret[0] = className.Substring(0, className.LastIndexOf("."));
                    ret[1] = className.Substring(className.LastIndexOf(".") + 1);
                }
                // The grid's selected key replaces the default 1.
                ret[2] = grid.SelectedKey;
            }

            // The array becomes the modal result handed back to the applet that opened the popup.
            return this.CloseModalView(ret);
        }

        private Result LoadInspectionDetailType(IInspectionDetailType inspectionDetailType)
        {
            Result result = Result.Success;

            // The query runs against the current user's default data provider.
            SqlBuilder sqlBuilder = new SqlBuilder(inspectionDetailType.UserInfo.UsersDefaultProvider);
            sqlBuilder.InitializeQuery();

            DBOperativeCollection operatives = new DBOperativeCollection();

            //If NOT general library filter by application type
            if (inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey > 1)
            {
                operatives.Add(new IDOperativeByCommonID(Configuration.AppId, m_DETAIL + ".InspectionType.ApplicationType", ComparisonOperator.Equal, inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey));
            }
            else
            {
                operatives.Add(new IDOperativeByCommonID(Configuration.AppId, m_DETAIL + ".ClassName", ComparisonOperator.NotEqual, "null"));
            }

            if (operatives.Count > 0)
            {
                sqlBuilder.SetAllWhereOperatives(operatives);
            }

            // Joins the detail type to its application type, condition formula and process state
            // so the handler display name column can be selected.
            sqlBuilder.AddTableToQuery(Configuration.AppId, m_DETAIL);
            sqlBuilder.AddTableToQuery(Configuration.AppId, "InspectionDetailType.InspectionType.ApplicationType");
            sqlBuilder.AddTableToQuery(Configuration.AppId, "InspectionDetailType.AddOnConditionFormula");
            sqlBuilder.AddTableToQuery(Configuration.AppId, "InspectionDetailType.InspectionType.AddOnProcessState");

            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.InspectionDetailTypeKey");
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.Description");
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.AddOnConditionFormula.HandlerDisplayName");
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.DisplayOrder");
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.PagePath");
            // ClassName is what OnGridSelected splits, and AccessItem is what the restriction pass
            // below checks.
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.ClassName");
            sqlBuilder.AddSelectColumn(Configuration.AppId, "InspectionDetailType.AccessItem");
            sqlBuilder.AddOrderBy(Configuration.AppId, "InspectionDetailType.Description");

            DataSetPager pager;
            result = sqlBuilder.ExecuteSql(out pager);

            ArrayList primaryKeys;
            DataTablePager tmpPager;
            int tmpTypeKey;
            int tmpAccessKey;
            Result secResult;
            String accessPath = null;
            String newAccessPath;

            // With restriction on, the first query's rows are scanned to collect keys the user may
            // not add, and the query is then run again without them.
            if (result.IsSuccess && RestrictResults)
            {
                primaryKeys = new ArrayList();
                tmpPager = pager.Tables[0];
                foreach (DataRow tmpRow in tmpPager.Rows)
                {
                    // Rows are read by database column names here, not by the logical paths used
                    // in AddSelectColumn.
                    tmpTypeKey = Converter.CastToInt(tmpRow["APPLANINSPDTLTYPEKEY"]);
                    tmpAccessKey = this.CurrentUser.GetProvider().GetInt(tmpRow["ACCESSID"]);
                    // Access keys 0 and 1 are always excluded; any other key is checked against
                    // the user's rights.
                    if (tmpAccessKey != 0 && tmpAccessKey != 1)        //0 - NONE, 1 - CDM
                    {
                        secResult = this.CurrentUser.GetAccPath(tmpAccessKey, ref accessPath);
                        if (secResult.IsSuccess)
                        {
                            // Drops the last path segment and checks an Add right on what remains,
                            // for example "X/Y/View" becomes "X/Y" and is checked as "X/Y/Add".
                            newAccessPath = accessPath.Remove(accessPath.LastIndexOf("/"), accessPath.Length - accessPath.LastIndexOf("/"));
                            if (!this.CurrentUser.HaveAccRight(newAccessPath + "/Add"))
                            {
                                primaryKeys.Add(tmpTypeKey);
                            }
                        }
                        else
                        {
                            // A failed access path lookup also excludes the row.
                            primaryKeys.Add(tmpTypeKey);
                        }
                    }
                    else
                    {
                        primaryKeys.Add(tmpTypeKey);
                    }
                }

                if (result.IsSuccess && primaryKeys.Count > 0)
                {
                    // NotIn is appended to the same operatives list, so the application type or
                    // ClassName filter still applies on the second run; if nothing was excluded,
                    // the first pager is kept.
                    operatives.Add(new IDOperativeByCommonID(Configuration.AppId, m_DETAIL + ".InspectionDetailTypeKey", ComparisonOperator.NotIn, primaryKeys));
                    sqlBuilder.SetAllWhereOperatives(operatives);
                    result = sqlBuilder.ExecuteSql(out pager);
                }
            }

            if (result.IsSuccess)
            {
                // Fills the grid's posted state when present, and otherwise falls back to the Grid
                // control found by ID; a failed query leaves the grid unfilled.
                GridState grid = (GridState)GetControlValue(InspectionDetailTypeGridID);
                if (pager.Tables.Count > 0)
                {
                    DataTablePager table = pager.Tables[0];
                    if (grid != null)
                    {
                        grid.AddData(table);
                    }
                    else
                    {
                        Grid gridControl = (Grid)FindControl(InspectionDetailTypeGridID);
                        if (gridControl != null)
                        {
                            gridControl.AddData(table);
                        }
                    }
                }
            }

            return result;
        }
    }
}

/*
 * Supplies an inspector's to-do list of open inspections through the IToDoList methods.
 * InitializeToDoListGrid defines the grid columns, saves the grid ID and inspector in state, and
 * fills the grid; UpdateToDoListGrid refills a GridState for a given user. Every load goes through
 * ReturnDataTable. It selects inspections assigned to one employee whose result equals a single
 * space and whose application's expiry date is after today or null. The "Record Results" command
 * opens a child applet for the selected row. When that child closes, ReloadInspection reruns the
 * query and pushes the rows into the Grid control or into its GridState, depending on InViewPage.
 */
using System;
using System.Collections.Specialized;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.CDR.Planning
{
    public class PlanInspectionCheckToDoListApplet : Welririx.UI.Web.VisualApplet, IToDoList
    {
        #region Private Members

		/// <summary>
		/// CompList ID of the inspection created in SetDefaultValues; GetMainBusObjPageCollection
		/// names the same ID.
		/// </summary>
		private const string m_INSP 			= "Inspection";
		private const string m_INSP_GRID_ID		= "gPlanInspections";


		/// <summary>
		/// Grid ID saved by SetToDoListGridId and read by LoadNotResolvedInspection; it is null
		/// until that method has run.
		/// </summary>
		private string m_DispGridId
		{
			get { return GetStateValue(m_INSP_GRID_ID) as string; }
			set { SaveStateValue (m_INSP_GRID_ID, value); }
		}

        #endregion // Private Members

        #region SetDefaultValue
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();

				if (result.IsSuccess)
				{
					// Components from an earlier use are dropped first; if Clear fails, no new
					// inspection is created.
					result = CompList.Clear();
					if (result.IsSuccess)
					{
					
						
						IInspection oInspection = (IInspection) ServerApplication.NewComponent("Welririx.CDR.Planning.Inspection", null, CurrentUser);
						if(oInspection != null)
						{
							// The new inspection is preassigned to the current user's employee
							// before it is registered; if creation returns null, CompList stays
							// empty.
							oInspection.AssignedTo.EmployeeID = CurrentUser.Employee.EmployeeID;
							CompList.Add(oInspection, m_INSP);
						}
						
				
					
					}

				}
 
            }
            catch ( Exception e )
			{
                OpenErrorBox ( e );
            }
            return result;
        }
        #endregion // SetDefaultValue

		#region CleanUpStateSettings()
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes the grid IDs and inspector saved by InitializeToDoListGrid and
			// SetToDoListGridId, together with "CurrentPage".
			ClearStateValue( m_INSP_GRID_ID );
			ClearStateValue( "CurrentPage" );
			ClearStateValue( "InspectorID" );
			ClearStateValue("GridID");
			
		}
		#endregion // CleanUpStateSettings()

		#region GetMainBusObjPageCollection()
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
						
			// Declares the page and the CompList ID "Inspection" as this applet's main business
			// object.
			BusObjColl.Add(new BusObjPageItem("PlanInspectionCheckToDoList.aspx", "Welririx.CDR.Planning", m_INSP));

			return Result.Success;
		}
		#endregion // GetMainBusObjPageCollection()

		#region InitView(object)
		public Result InitView(object key)
		{
			return Result.Success;
		}
		#endregion // InitView()

        #region UpdateToDoListGrid
        public Result UpdateToDoListGrid ( string gridId, GridState gstate, IAccessUser user, StringDictionary parameters )
        {
            DataTablePager table;
			// Runs the same query as the initial load, for the employee of the user passed in
			// rather than CurrentUser.
			Result result = ReturnDataTable(user.Employee.EmployeeID, out table);

            // The GridState is filled only when one was passed and the query succeeded.
            if ( gstate != null && result.IsSuccess)
            {
                gstate.AddData ( table, false );
            }
            return result;
        }
        #endregion // UpdateToDoListGrid

		#region SetToDoListGridId()
		public Result SetToDoListGridId ( string gridId )
		{
			// Kept in applet state through m_DispGridId, which LoadNotResolvedInspection later
			// uses to find the grid to refresh.
			m_DispGridId = gridId;
			return Result.Success;
		}
		#endregion // SetToDoListGridId

		#region InitializeToDoListGrid()
		public Result InitializeToDoListGrid ( Grid grid, IAccessUser user, StringDictionary parameters )
		{
			Grid inspGrid = grid;
			// Existing columns are cleared first, so calling this again rebuilds the set instead
			// of adding duplicates.
			inspGrid.Columns.Clear();
			inspGrid.UseBindForId = true;
			inspGrid.MultiSelect=false;
			// The default sort uses the ID of the "Scheduled On" column added below.
			inspGrid.SortColumn="SCHEDDTTM";	

			// Saved so LoadDataTableToGridState can still find the grid when SetToDoListGridId has
			// not stored an ID.
			SaveStateValue( "GridID", grid.ID );

			string sEmployeeID = user.Employee.EmployeeID; 
			SaveStateValue( "InspectorID", sEmployeeID );

			DataTablePager dt ;
			// The rows are fetched before the columns are defined and are bound by AddData at the
			// end.
			ReturnDataTable(user.Employee.EmployeeID, out dt);

			// Each column's third argument names a field that ReturnDataTable puts into
			// resultFields. This column also serves as the grid's key column and zooms into the
			// inspection viewer.
			GridColumn columnInspKey = new GridColumn("APPROJINSPKEY", "Inspection #", "Inspection.InspectionKey");					
			columnInspKey.DataType = DataType.String;
			columnInspKey.ZoomColumn = "APPROJINSPKEY";	
			columnInspKey.DecimalPlaces = 0;	
			columnInspKey.Moniker = "Welririx.CDR.Planning.Inspection";			
			columnInspKey.Zoom = "Welririx.CDR.Planning.PlanInspectionViewerApplet";	
			inspGrid.Columns.Add(columnInspKey);											


			// The address is rendered by the property module's address applet in compact form; its
			// fields come from IAddress.GetSearchParams in ReturnDataTable.
			GridColumn columnAddress = new GridColumn("ADDRKEY", "Address", "Inspection.PlanningApplication.Address");					
			columnAddress.SourceMoniker="Welririx.Property.AddressColumnsApplet";
			columnAddress.SourceMode="Compact";
			columnAddress.Moniker = "Welririx.CDR.Planning.Inspection";
			inspGrid.Columns.Add(columnAddress);		


			GridColumn columnLoc = new GridColumn("LOC", "Location", "Inspection.Location");					
			columnLoc.Moniker = "Welririx.CDR.Planning.Inspection";									
			inspGrid.Columns.Add(columnLoc);



			GridColumn columnInspType = new GridColumn("INSPTYPE", "Inspection Type", "Inspection.InspectionType.Code");					
			columnInspType.Moniker = "Welririx.CDR.Planning.Inspection";			
			inspGrid.Columns.Add(columnInspType);																		

			GridColumn columnInspTypeNum = new GridColumn("TYPENO", "Inspection Type #", "Inspection.InspectionTypeNumber");					
			columnInspTypeNum.Moniker = "Welririx.CDR.Planning.Inspection";			
			inspGrid.Columns.Add(columnInspTypeNum);										

			GridColumn columnSchedDttm = new GridColumn("SCHEDDTTM", "Scheduled On", "Inspection.ScheduledDateTime");					
			columnSchedDttm.Moniker = "Welririx.CDR.Planning.Inspection";			
			inspGrid.Columns.Add(columnSchedDttm);									

			// Zooms into the application viewer, using the hidden "APPROJKEY" column defined
			// further down as the zoom key.
			GridColumn columnAppNo = new GridColumn ( "APNO", "A/P #", "Inspection.PlanningApplication.ApplicationNumber");			
			columnAppNo.ZoomColumn = "APPROJKEY";							
            columnAppNo.Zoom = "Welririx.CDR.Planning.PlanApplicationViewerApplet";
			columnAppNo.Moniker = "Welririx.CDR.Planning.Inspection";	
			columnAppNo.Width = System.Web.UI.WebControls.Unit.Pixel ( 100 );
			inspGrid.Columns.Add(columnAppNo);	

			GridColumn columnAppType = new GridColumn ("APTYPE", "Application Type", "Inspection.PlanningApplication.ApplicationType.ApplicationType" );			
			columnAppType.Moniker = "Welririx.CDR.Planning.Inspection";			
			inspGrid.Columns.Add ( columnAppType );


			// Hidden column that only carries the application key for the A/P # zoom.
			GridColumn columnKey = new GridColumn ("APPROJKEY", "", "Inspection.PlanningApplication.PlanningApplicationKey" );			
			columnKey.HideAlways = true;									
			columnKey.Moniker = "Welririx.CDR.Planning.Inspection";			
			inspGrid.Columns.Add ( columnKey );									
			
			// Row keys come from the inspection key column, which OnRecordResult reads back as
			// SelectedKey.
			inspGrid.KeyColumn = "APPROJINSPKEY"; 
			inspGrid.AddData(dt); 
			
			
			return Result.Success;
		}
		#endregion // InitializeToDoListGrid()

		#region PopulateToDoListActionCommands()
		public Result PopulateToDoListActionCommands ( MenuCommandCollection commands )
		{
			// The command's method name must match OnRecordResult below, which receives the grid
			// ID.
			commands.Add( new MenuCommand ( "Record Results", "OnRecordResult" ) );
			return Result.Success;
		}
		#endregion // PopulateToDoListActionCommands()
		/// <summary>
		/// Open the result recording applet for the selected inspection
		/// </summary>
		/// <param name="sGridId"></param>
		/// <returns></returns>
		#region OnRecordResult()
		public Result OnRecordResult ( string sGridId )
		{
			Result result = Result.Success;

			//Get Current Grid State
			GridState gsState = GetControlValue ( sGridId ) as GridState;
      
			// With no selection the key stays 0. A key of 1 or less also opens nothing:
			// SelectedKey 57 opens the child with 57, while SelectedKey 1 just returns Success.
			int nInspectionKey = 0 ;
            //Get the Key from gridstate
			object oKey = gsState.SelectedKey;
			if ( oKey != null )
			{
				nInspectionKey = ( int ) oKey ; 
			}
			
			
			if ( nInspectionKey > 1 )
			{
				// When the child applet closes, ReloadInspection2 reruns the query and refreshes
				// the grid.
				CallChildApplet ( "Welririx.CDR.Planning.PlanInspectionRecordResultApplet", 
									new EventDelegate(ReloadInspection2), nInspectionKey);
			}
			
			return result;
		}
		#endregion // OnRecordResult()
		#region Onvalidate
		public Result OnValidate()
		{
			
			return Result.Success;
		}

		#endregion // OnValidate()


		#region Reload the Search Grid after close of child applets
		/// <summary>
		/// Reload the Search 
		/// </summary>
		/// <returns></returns>
		public Result ReloadInspection()
		{
			Result result = Result.Success;
			try
			{	
				// Get Value from the control
				object oValue = GetControlValue("ebInspector");
				// Uses the employee ID in the "ebInspector" control when it has a value; a null
				// value makes LoadNotResolvedInspection fall back to the current user.
				string sEmpKey=null;
				if(oValue != null)
				{
					sEmpKey = oValue.ToString();
					
				}
				result = LoadNotResolvedInspection(sEmpKey);
			}
			catch(Exception e)
			{
				OpenErrorBox (e);
			}
			return result;

		}
		#endregion //ReloadInspection
		#region public Result ReloadInspection2(params object[] obj)
		/// <summary>
		/// Reload the Inspection 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Result ReloadInspection2(params object[] obj)
		{
			// Adapts ReloadInspection to the EventDelegate signature; the arguments from the
			// closing child are not passed on.
			return ReloadInspection();
		}
		#endregion // public Result ReloadInspection2(params object[] obj)
		#region Result InspectorPopupSearch()
		/// <summary>
		/// Display Popup  for Assigned Party Internal
		/// </summary>
		/// <returns></returns>
		public Result InspectorPopupSearch() 
		{
			// Opens the inspector search popup over Employee records, and SystemPopupClosed
			// receives the result.
			return CallChildApplet ( "Welririx.Resources.InspectorPopupApplet", new EventDelegate ( this.SystemPopupClosed ),
				true, true, "Welririx.Resources.Employee","Employee.EmployeeID" );
		}
		#endregion //Close Search Popup

		#region LoadNotResolvedInspection
		private Result LoadNotResolvedInspection(string sEmployeeID)
		{
			Result result = Result.Success;
			try
			{
				// InViewPage picks the target. When it is set, the Grid control is found on the
				// page; otherwise the grid's GridState is updated through GetControlValue.
				bool bInViewPage  = InViewPage;
				DataTablePager dtInspection;

				// A null employee ID means the current user's own list.
				if(sEmployeeID == null)
				{
					sEmployeeID = CurrentUser.Employee.EmployeeID;
				}

				// If the query fails, the grid is not touched and the failing Result is returned.
				result = ReturnDataTable(sEmployeeID, out dtInspection); 
				if(result.IsSuccess)
				{
					if(bInViewPage)
					{
						result = LoadDataTableToGrid(dtInspection, m_DispGridId);
					}
					else
					{
						result = LoadDataTableToGridState(dtInspection, m_DispGridId);
					}
				}
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}
        #endregion // NotResolvedInspection

		#region LoadDataTableToGrid

		private Result LoadDataTableToGrid(DataTablePager table, string sGridName)
		{
			Result result = Result.Success;
			try
			{
				Grid dgInspectionSearchResults;
				// A grid ID that matches no control gives null here, which ends in the error
				// result below.
				dgInspectionSearchResults = (Grid)FindControl(sGridName);


				if(table != null && dgInspectionSearchResults != null)
				{
					result = dgInspectionSearchResults.AddData(table);
				}
				else
				{
					// A null table or a grid that was not found yields an error Result instead of
					// an exception.
					result = new Result(32004,
						ResultSeverity.Error,
						"Invalid data table or grid found while loading search results.");
				}

			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}
		#endregion // LoadDataTableToGrid

		#region LoadDataTableToGridState

		private Result LoadDataTableToGridState(DataTablePager table, string sGridName)
		{
			Result result = Result.Success;
			try
			{
				if(sGridName == null)
				{
					// Falls back to the grid ID saved by InitializeToDoListGrid when
					// SetToDoListGridId has not stored one.
					sGridName = (string)GetStateValue("GridID");
				}
				// The as cast yields null when the control value is not a GridState, which also
				// ends in the error result below.
				GridState dgInspectionSearchResults =  GetControlValue ( sGridName ) as GridState;

				if(table != null && dgInspectionSearchResults != null)
				{
					result = dgInspectionSearchResults.AddData(table);
				}
				else
				{
					result = new Result(32004,
						ResultSeverity.Error,
						"Invalid data table or grid found while loading search results.");
				}

			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}
		#endregion // LoadDataTableToGridState


		#region ReturnDataTable()
		private Result ReturnDataTable(string sEmployeeID,out DataTablePager dt)
		{
			Result result = Result.Success;
			// dt stays null on every early return and when an exception is caught.
			dt = null;

			// The selected fields; their IDs match the data IDs of the grid columns built in
			// InitializeToDoListGrid.
			DBOperativeCollection resultFields = new DBOperativeCollection();

			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionKey"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionType.Code"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionTypeNumber"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.PlanningApplication.ApplicationNumber"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.PlanningApplication.ApplicationType.ApplicationType"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.ScheduledDateTime"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.Location"));
			resultFields.Add(new IDOperativeByCommonID("CDR.Planning","Inspection.PlanningApplication.PlanningApplicationKey"));
 
			try
			{
				//for getting fields from address as search param
				IAddress oPAaddress = (IAddress) Welririx.Core.ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
				// Appends the fields of the application's address to resultFields; these fields
				// feed the address column.
				result = oPAaddress.GetSearchParams("CDR.Planning", "Inspection.PlanningApplication.Address", resultFields, null, null, false, false); 
				
  
				DBOperativeCollection criteria = new DBOperativeCollection();
				// Selects only inspections assigned to the given employee whose result equals a
				// single space.
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.AssignedTo", ComparisonOperator.EqualTo, sEmployeeID));
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "Inspection.InspectionResult", ComparisonOperator.EqualTo, " "));				

				DBOperativeCollection criteria2 = new DBOperativeCollection();
				// The two expiry conditions, one for a date after today and one for no expiry
				// date, go into a nested collection that is added to the criteria as a single
				// group.
				criteria2.Add<IInspection>( x => x.PlanningApplication.ExpireDateTime > ServerApplication.GetDateToday());
				criteria2.Add<IInspection>( x => x.PlanningApplication.ExpireDateTime == (DateTime?) null);
				criteria.Add(new IDOpNestCollection(criteria2));

				DataSource dsInspection = new DataSource();
				
				if ( dsInspection != null )
				{

					// get the schema loader
					SchemaLoader schemaLoader = ServerApplication.GetSchemaLoader((((IReadOnlyComponent) CurrentUser).GetProvider()));

					// generate the base schema
					CDBSchema schema = null;
					// The schema is built in order from the planning application, then its type,
					// the address tables and the inspection type. Any failing step returns at once
					// with dt still null.
					result = schemaLoader.GenerateSchemaByCommonID ( "CDR.Planning", "Inspection.PlanningApplication", ref schema );
					if ( !result.IsSuccess ) { return result; }

					result = schemaLoader.AddToSchemaByCommonID ( "CDR.Planning", "Inspection.PlanningApplication.ApplicationType", ref schema );
					if ( !result.IsSuccess ) { return result; }

					// Add the tables in the address to the same result table schema
					result = oPAaddress.AddTablesToSchema(schemaLoader, "CDR.Planning", "Inspection.PlanningApplication.Address", ref schema);	
					if (!result.IsSuccess)  { return result; }

					// add inspectiontype to schema and extend associations
					result = schemaLoader.AddToSchemaByCommonID ( "CDR.Planning", "Inspection.InspectionType", ref schema );
					if ( !result.IsSuccess ) { return result; }

            

					result = dsInspection.Init ( schema, ((IReadOnlyComponent) CurrentUser).GetProvider() );
					if ( result.IsSuccess )
					{
                        DataSetPager pager = null;

						// Selects the result fields under the criteria as one flat table, and the
						// pager's first table becomes dt.
						result = dsInspection.Select_AsSingleTable ( resultFields, criteria, null , ref pager);
						
						if ( result.IsSuccess )
						{
							dt = pager.Tables[0];
							

						}
					}
                } 
            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
            }		

            return result;
        }
        #endregion // 
	}
}

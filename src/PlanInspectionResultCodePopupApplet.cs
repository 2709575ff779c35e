/*
 * Runs a modal popup in which a user searches, selects and deletes inspection result codes shown
 * in the gInspResult grid. SetDefaultValues registers three shared components: a single
 * InspectionResult holding the search code and description, the InspectionResults collection
 * behind the grid, and a filter-group collection. Either InitView overload seeds the criteria and
 * opens the window, and the second one also narrows the filter groups from the chosen inspections.
 * InitialLoad and OnInspectionResultSearch then fill the grid through LoadFilterCode. Row deletion
 * runs OnInspectionResultDelete first, and selection closes the window and hands back the grid
 * state.
 */
using System;
using System.Collections;
using System.ComponentModel;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class PlanInspectionResultCodePopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Both InitView overloads open this page; only the window width differs.
		/// </summary>
		protected override string PageUrl																	{ get { return base.PagePath + "/PlanInspectionResultCodePopup.aspx"; } }

		protected string SessionPopupSource																	{ get { return VContext.InstanceId + "_SOURCE"; } }
		private const string CODEINUSE																		= "The result code cannot be deleted because it is currently in use.";
		/// <summary>
		/// CompList id of the filter-group collection; SetDefaultValues registers it, and InitView
		/// and LoadFilterCode look it up by this same id.
		/// </summary>
		private const string filterGroup																	= "FilterGroupCollection";
		public PlanInspectionResultCodePopupApplet()
		{}
		/// <summary>
		/// Deletes only when OnInspectionResultDelete ends with a success that found no data,
		/// meaning the last inspection query matched nothing. The base delete then runs, and the
		/// grid collection is reloaded so it no longer lists the removed codes. Every other
		/// outcome, including the severe result for a missing grid or no deleted keys, refreshes
		/// the grid and shows CODEINUSE instead.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result result																					= Result.Success;
			result																							= OnInspectionResultDelete();
			if (result.IsSuccess && result.IsNoDataFound)
			{
				result																						= base.DeleteGridRows(gs);
				// The reload result is added to the delete result, so a failure in either reaches
				// the caller.
				IInspectionResultCollection inspRes															= (IInspectionResultCollection)CompList.GetByID("InspectionResults");
				if (inspRes != null)
					result																					+= inspRes.Load();
			}
			else
			{
				gs.Refresh(true);
				base.OpenMessageBox(CODEINUSE);
			}
			return result;
		}
		/// <summary>
		/// The ids given here are the keys every CompList.GetByID call in this class relies on;
		/// registration is skipped if the base defaults fail.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result																					= base.SetDefaultValues();
			if (result.IsSuccess)
			{
				CompList.Add("Welririx.CDR.Planning.InspectionResult", "InspectionResult");
				CompList.Add("Welririx.CDR.Planning.InspectionResultCollection", "InspectionResults");
				CompList.Add("Welririx.CDR.Planning.FilterGroupCollection", filterGroup);
			}
			return result;
		}
		/// <summary>
		/// Runs the first search when the popup loads, using the code and description that InitView
		/// copied into the criteria object.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result																					= Result.Success;
			result																							+= base.InitialLoad();
			IInspectionResult oInspectionResult																= (IInspectionResult)CompList.GetByID("InspectionResult");
			result																							+= LoadFilterCode(oInspectionResult);
			return result;
		}
		/// <summary>
		/// Copies the caller's code and description into the shared criteria object and opens a
		/// 600-wide window. The filter-group collection is left as it is, so LoadFilterCode uses
		/// whatever groups it already holds.
		/// </summary>
		public Result InitView(IInspectionResult oInspRes)
		{
			Result result																					= Result.Success;
			IsClean																							= true;
			if (result.IsSuccess)
			{
				//initialize filter result code object
				IInspectionResult oIR																		= (IInspectionResult)CompList.GetByID("InspectionResult");
				oIR.Code																					= oInspRes.Code;
				oIR.Description																				= oInspRes.Description;
				result																						= OpenModalWindow(PageUrl, 600, 536, "Result Code Popup");
			}
			return result;
		}
		/// <summary>
		/// Limits the search to the filter groups of the inspections' single inspection type, then
		/// opens an 800-wide window. With types 1, 3 and 3 the set ends as {3} and type 3's groups
		/// are used. With types 3 and 4 the set is emptied, the filter collection stays cleared and
		/// every result code is searched.
		/// </summary>
		public Result InitView(IInspectionResult oInspRes, IInspectionCollection objInspections)
		{
			Result result																					= Result.Success;
			IsClean																							= true;
			int inspTypeKeyValue																			= 0;
			if (result.IsSuccess)
			{
				//initialize filter result code object
				IInspectionResult oIR																		= (IInspectionResult)CompList.GetByID("InspectionResult");
				oIR.Code																					= oInspRes.Code;
				oIR.Description																				= oInspRes.Description;

				bool hasNoFilterGroups																		= false;
				bool hasShowAllFilterGroups																	= false;
				IFilterGroupCollection filterGroupColl														= (IFilterGroupCollection)CompList.GetByID(filterGroup);
				IInspectionTypeCollection uniqueInspTypes													= (IInspectionTypeCollection)NewComponent("Welririx.CDR.Planning.InspectionTypeCollection", CurrentUser.UserInfo);
				IInspectionType insType																		= null;
				IFilterGroup currentFilterGroup																= null;
				if (filterGroupColl != null && uniqueInspTypes != null)
				{
					//get unique inspection types (excluding the Core Inspection Type) for the selected inspection components
					foreach (IInspection oInspection in objInspections)
					{
						inspTypeKeyValue														= Converter.CastToInt(oInspection.InspectionType.InspectionTypeKey);
						// Keys of 1 or less are skipped, so they never count toward the
						// single-type test.
						if (inspTypeKeyValue > 1)
						{
							// The code takes a null insType after this lookup to mean the type is
							// not yet in the set.
							uniqueInspTypes.FindByKey(inspTypeKeyValue, ref insType);
							if (insType == null)
								uniqueInspTypes.Add(oInspection.InspectionType);

							//when more than one unique inspection type break loop
							if (uniqueInspTypes.Count > 1)
							{
								// An emptied set means the loop below adds no groups, so the
								// filter collection, cleared just after this loop, stays empty.
								uniqueInspTypes.Clear();
								break;
							}
						}
					}
					//combine the filter groups that are applicable to the user selected inspection type
					filterGroupColl.Clear();
					// After the loop above, this set holds at most one type, so this body runs at
					// most once.
					foreach (IInspectionType oInspType in uniqueInspTypes)
					{
						IFilterGroupCollection tempFilterGroupColl								= (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);
						if (filterGroupColl != null && tempFilterGroupColl != null)
						{
							IDBOperativeCollection dbOperativeColl								= new DBOperativeCollection();
							dbOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.Equals, CDRFilterCodeGroupType.PlanningInspectionCode));
							dbOperativeColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.Equals, oInspType.InspectionTypeKey));
							result															+= tempFilterGroupColl.Load(dbOperativeColl);
							// A type with no linked group, or any group flagged ShowAllCode, ends
							// the narrowing and leaves the collection cleared afterwards.
							if (tempFilterGroupColl.Count == 0)
							{
								hasNoFilterGroups											= true;
								break;
							}
							foreach(IFilterGroup oFilterGroup in tempFilterGroupColl)
							{
								if (oFilterGroup.ShowAllCode)
								{
									hasShowAllFilterGroups									= true;
									break;
								}
								filterGroupColl.FindByKey(oFilterGroup.FilterGroupKey, ref currentFilterGroup);
								if (currentFilterGroup == null)
									result													+= filterGroupColl.Add(oFilterGroup);
							}
							if (hasShowAllFilterGroups)
								break;
						}
					}
					// An empty filter collection is what makes LoadFilterCode search every result
					// code instead of going through group links.
					if (hasShowAllFilterGroups || hasNoFilterGroups)
						result															+= filterGroupColl.Clear();
				}
				// This assignment replaces the results gathered from the filter-group loads, so
				// only the window's result reaches the caller.
				result																			= OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
			}
			return result;
		}
		/// <summary>
		/// Blanks every control value whose key ends in ebResultCode or ebCodeDesc; matching by
		/// suffix finds the controls under their decorated names. Keys are gathered before any
		/// value is set, so ControlValues is not changed while it is being enumerated. The loop
		/// stops at the first failed set, and the criteria object itself is not touched.
		/// </summary>
		public Result OnClearSearchCriteria()
		{
			Result result																					= Result.Success;
			IDictionaryEnumerator controlValues																= VContext.ControlValues.GetEnumerator();
			ArrayList keySet																				= new ArrayList();
			while (controlValues.MoveNext())
			{
				if ((controlValues.Key.ToString().EndsWith("ebResultCode")) ||
					(controlValues.Key.ToString().EndsWith("ebCodeDesc")))
				{
					keySet.Add(controlValues.Key.ToString());
				}
			}
			foreach (object key in keySet)
			{
				if (((string)key).Length > 0)
					result																					= SetControlValue((string)key, "");
				if (!result.IsSuccess)
					break;
			}
			return result;
		}
		/// <summary>
		/// Returns Success without searching when the criteria object is not registered.
		/// </summary>
		public Result OnInspectionResultSearch()
		{
			Result result																					= Result.Success;
			IInspectionResult oInspRes																		= (IInspectionResult)CompList.GetByID("InspectionResult");
			if (oInspRes != null)
				result																						= LoadFilterCode(oInspRes);
			return result;
		}
		/// <summary>
		/// Refills the grid collection from the criteria object. When filter groups are present, it
		/// queries InspectionResultGroupLink rows whose group name matches any of the groups and
		/// then loads each linked code by key. When there are none, it queries PLANINSPRESULT
		/// directly, sorted by code. A code or description that is empty or a single space adds no
		/// criterion. Date criteria apply when the checkbox is checked or GetDecoratedName returns
		/// null.
		/// </summary>
		private Result LoadFilterCode(IInspectionResult objInsResult)
		{
			Result result																					= Result.Success;
			IInspectionResultCollection oInspResults														= (IInspectionResultCollection)CompList.GetByID("InspectionResults");
			IFilterGroupCollection oFilterGroups															= (IFilterGroupCollection)CompList.GetByID(filterGroup);
			IDBOperativeCollection dbOperatives																= new DBOperativeCollection();
			IInspectionResult currentInspectionResult														= null;
			if (result.IsSuccess && oFilterGroups != null && oInspResults != null && result.IsSuccess)
			{
				// Clearing first makes every search replace the grid contents instead of adding to
				// them.
				oInspResults.Clear();
				
				GridState gs																				= (GridState)GetControlValueContaining("gInspResult");
				if (oFilterGroups.Count > 0)
				{
					string dataAlias																		= "InspectionResultGroupLink";
					string collName																			= "InspectionResult";
					if (oInspResults != null)
					{
						IDBOperativeCollection filterNameIDBOpColl											= new DBOperativeCollection();
						IInspectionResultGroupLinkCollection inspResultGroupLinkColl						= (IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLinkCollection", CurrentUser);
						filterNameIDBOpColl																	= new DBOperativeCollection();
						foreach(IFilterGroup oFilterGroup in oFilterGroups)
						{
							// One Equals criterion per group name, gathered into a single nest
							// built with Or.
							filterNameIDBOpColl.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + ".FilterGroup.Name", ComparisonOperator.Equals, oFilterGroup.Name));
						}
						dbOperatives.Add(new IDOpNestCollection(filterNameIDBOpColl, Concatinator.Or, Concatinator.Or));
						if (objInsResult != null && (objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" ")))
							dbOperatives.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".Code", ComparisonOperator.Like, objInsResult.Code));
						if ((objInsResult.Description != null && objInsResult.Description.Length > 0) && !objInsResult.Description.Equals(" "))
							dbOperatives.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".Description", ComparisonOperator.Like, objInsResult.Description));
						
						string effectiveOnlyId												= GetDecoratedName("cbEffectiveOnly");
						if (effectiveOnlyId == null || (bool)GetControlValue(effectiveOnlyId))
						{
							// Each of the two nests pairs an IsNotNull test with a comparison
							// against today: effective on or before it, and expiring after it.
							IDBOperativeCollectionNest EffectiveDateNest1							= new DBOperativeCollection();
							EffectiveDateNest1.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".EffectiveDate", ComparisonOperator.IsNotNull, "null"));
							EffectiveDateNest1.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateToday()));

							dbOperatives.Add( new IDOpNestCollection(EffectiveDateNest1, Concatinator.And, Concatinator.Or));
						
							IDBOperativeCollectionNest EffectiveDateNest2							= new DBOperativeCollection();
							EffectiveDateNest2.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".ExpireDate", ComparisonOperator.IsNotNull, "null"));
							EffectiveDateNest2.Add(new IDOperativeByCommonID("CDR.Planning", dataAlias + "." + collName + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
							dbOperatives.Add( new IDOpNestCollection(EffectiveDateNest2, Concatinator.And, Concatinator.Or));
						}
						// Replaces earlier results; the per-link loads below are then added to it.
						result																				= inspResultGroupLinkColl.Load(dbOperatives);
						foreach (IInspectionResultGroupLink oInspResGroupLink in inspResultGroupLinkColl)
						{
							// Links are used only for their code. The full record comes from a
							// by-key load, and codes whose load fails or finds nothing are left
							// out.
							IInspectionResult tempInspRes		= (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser);
							tempInspRes.Code					= oInspResGroupLink.InspectionResult.Code;
							Result loaded						= tempInspRes.LoadByKey();
							result								+= loaded;
							if (loaded.IsSuccess && !loaded.IsNoDataFound)
							{
								// A code reached through several group links is added only once.
								oInspResults.FindByKey(tempInspRes.Code, ref currentInspectionResult);
								if (currentInspectionResult == null)
									result															= oInspResults.Add(tempInspRes);
							}
						}
					}
				}
				else
				{
					IDBOperativeCollection oInspResCollName													= new DBOperativeCollection();
					oInspResCollName.Add(new IDOperative("CDR.Planning", "PLANINSPRESULT"));

					if (objInsResult != null && (objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" ")))
						dbOperatives.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.Code", ComparisonOperator.Like, objInsResult.Code));
					if ((objInsResult.Description != null && objInsResult.Description.Length > 0) && !objInsResult.Description.Equals(" "))
						dbOperatives.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.Description", ComparisonOperator.Like, objInsResult.Description));
					
					string effectiveOnlyId																= GetDecoratedName("ckEffectiveOnly");
					if (effectiveOnlyId == null || (bool)GetControlValue(effectiveOnlyId))
					{
						IDBOperativeCollectionNest EffectiveDateNest1									= new DBOperativeCollection();
						EffectiveDateNest1.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.EffectiveDate", ComparisonOperator.IsNotNull, "null"));
						EffectiveDateNest1.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.EffectiveDate", ComparisonOperator.LessThanOrEqualTo, ServerApplication.GetDateNow()));

						dbOperatives.Add( new IDOpNestCollection(EffectiveDateNest1, Concatinator.And, Concatinator.Or));
						
						IDBOperativeCollectionNest EffectiveDateNest2									= new DBOperativeCollection();
						EffectiveDateNest2.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.ExpireDate", ComparisonOperator.IsNotNull, "null"));
						EffectiveDateNest2.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
						dbOperatives.Add( new IDOpNestCollection(EffectiveDateNest2, Concatinator.And, Concatinator.Or));
					}
					// Only this direct path sorts; the linked path adds codes in link order.
					IDBOperativeCollection sortOrder													= new DBOperativeCollection();
					sortOrder.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.Code"));
					result																				= oInspResults.Load(oInspResCollName, dbOperatives, sortOrder);
				}
				if (gs != null)
					gs.Refresh(true);
			}
			return result;
		}
		/// <summary>
		/// Closes the window and hands back the grid state only when at least one row is selected;
		/// otherwise the popup stays open and Success is returned.
		/// </summary>
		public Result OnInspectionResultSelect()
		{
			Result result																					= Result.Success;
			string decoratedName																			= GetDecoratedName("gInspResult");
			if (decoratedName != null)
			{
				GridState gs																				= GetControlValue(decoratedName) as GridState;
				if (gs != null && gs.SelectedRows.Count > 0)
					base.CloseModalView(new object[]{gs});
			}
			return result;
		}
		/// <summary>
		/// Closes the window without returning a grid state.
		/// </summary>
		public void OnInspectionResultClose()
		{
			base.CloseModalView();
		}
		/// <summary>
		/// Looks up inspections whose RESULT column holds each deleted code. With keys A and B, an
		/// unused A gives no data found and the loop moves on; an A in use gives data, so B is
		/// never checked and DeleteGridRows refuses the delete. Empty or single-space keys run no
		/// query and keep the previous result.
		/// </summary>
		public Result OnInspectionResultDelete()
		{
			Result result																					= Result.Success;
			GridState gs																					= (GridState)GetControlValueContaining("gInspResult");
			// Returns a severe result with code 100 when the grid or its deleted keys are absent.
			if (gs == null || gs.DeletedKeys.Count == 0)
				return new Result(100, ResultSeverity.Severe, "Could not find grid or grids deleted keys in control list");

			// every code marked for deletion is checked; the first one in use stops the delete
			foreach (string inspResult in gs.DeletedKeys)
			{
				if (inspResult != null && inspResult.Length > 0 && inspResult.CompareTo(" ") != 0)
				{
					IInspectionCollection inspectionList														= (IInspectionCollection)NewComponent("Welririx.CDR.Planning.InspectionCollection");
					if (inspectionList != null)
					{
						IDBOperativeCollection dbJoins															= new DBOperativeCollection();
						IDBOperativeCollection dbWheres															= new DBOperativeCollection();
						if (dbJoins != null && dbWheres != null)
						{  
							dbJoins.Add(new IDOperative("CDR.Planning", "PLANINSP"));
							// Single quotes are doubled for the SQL literal, so O'K becomes
							// 'O''K'.
							dbWheres.Add(new IDOpFreeForm(" PLANINSP.RESULT = '" + inspResult.Replace("'", "''") + "'"));
							result																				= inspectionList.Load(dbJoins, dbWheres);
						}
					}
				}
				if (!result.IsNoDataFound)
					break;
			}
			return result;
		}
	}
}

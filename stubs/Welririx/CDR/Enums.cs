// Stand-in of the CDR enumerations and utilities (Welririx.CDR, Welririx.CDR.Planning).
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.Core.Data;

namespace Welririx.CDR
{
	public enum CDRProductFamily
	{
		Planning = 1,
		PLANNING = Planning
	}

	public enum CDRFilterCodeGroupType
	{
		InspectionResult = 1,
		EventOfficial = 2,
		PlanningInspectionCode = 3
	}

	// How a constrained control shows
	public enum CDRConstraintsEnum
	{
		DoNotShow = 0,
		Hide = 1,
		ReadOnly = 2
	}

	// The controls a constraint can apply to
	public enum CDRConstraintControlEnum
	{
		ViewSiteProperty = 1,
		CalculatedValuation,
		DeclaredValuation,
		AreaMeasure,
		AreaMeasureDescription,
		NumberOfPages,
		NumberOfPlanSets,
		OccupancyType,
		PlanApplicationSubdivision,
		PlanApplicationWorksheetName,
		PlanApplicationWorksheetNumber,
		PlanningPriority,
		WorkComments,
		InspApplWorkComments,
		WorkType
	}

	// Where an application's site is given
	public enum ApplicationSiteOption
	{
		PROPERTY = 0,
		PARCEL = 1
	}

	public static class CDRUtils
	{
		// True when code is in the filter group of that type for the key (e.g. a result code allowed for an inspection type).
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType groupType, int key, string code, IAccessUser user)
		{
			IFilterGroupCollection groups = ServerApplication.NewComponent<IFilterGroupCollection>(user);
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.InspectionType", ComparisonOperator.EqualsTo, key));
			wheres.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EqualsTo, groupType));
			groups.Load(wheres);
			foreach (FilterGroup group in groups)
			{
				if (group.ShowAllCode)
				{
					return true;
				}
				IInspectionResultGroupLinkCollection links = ServerApplication.NewComponent<IInspectionResultGroupLinkCollection>(user);
				DBOperativeCollection linkWheres = new DBOperativeCollection();
				linkWheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResultGroupLink.FilterGroup", ComparisonOperator.EqualsTo, group.FilterGroupKey));
				linkWheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResultGroupLink.InspectionResult.Code", ComparisonOperator.EqualsTo, code));
				links.Load(linkWheres);
				if (links.Cast<object>().Any())
				{
					return true;
				}
			}
			return false;
		}
	}
}

namespace Welririx.CDR.Planning
{
	// What recording an inspection result with this result code leads to
	public enum PlanningInspectionResultAction
	{
		None = 0,
		ReInspect = 1,
		Reinspection = ReInspect,
		Comply = 2,
		Violate = 3
	}
}

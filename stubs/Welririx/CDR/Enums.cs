// Stand-in of the CDR enumerations and utilities (Welririx.CDR, Welririx.CDR.Planning).
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;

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
			throw new NotImplementedException();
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

// Stand-in of the CDR Planning business components' interfaces (Welririx.CDR.Planning): the entities and
// collections this module loads and saves, with the properties and business operations it calls.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.Property.Parcel;
using Welririx.AssetManagement;
using Welririx.Core.AccessControl;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	// Planning application and what hangs off it

	public interface IPlanningApplication : IComponent
	{
		int PlanningApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		IApplicationType ApplicationType { get; set; }
		IPlanApplicationStatus PlanApplicationStatus { get; set; }
		IProcessState ProcessState { get; set; }
		DateTime? ExpireDateTime { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IProperty Property { get; set; }
		IAsset Asset { get; set; }
		decimal LinearFromFeet { get; set; }
		decimal LinearToFeet { get; set; }
		IInspectionCollection Inspections { get; }
		IApplicationDetailCollection ApplicationDetails { get; }

		Result AddInspection(IInspection inspection);
		Result DeleteInspection(IInspection inspection);
		Result ProcessNextState();
		Result GetAssignedInspector(IInspection inspection, ref IEmployee employee);
	}

	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
	}

	public interface IPlanApplicationStatus : IComponent
	{
		string Code { get; set; }
	}

	public interface IProcessState : IComponent
	{
		int ProcessStateKey { get; set; }
	}

	public interface IApplicationDetail : IComponent
	{
		int ApplicationDetailKey { get; set; }
		IPlanningApplication PlanningApplication { get; set; }
		IApplicationDetailType ApplicationDetailType { get; set; }

		Result AddApplicationDetail();
	}

	public interface IApplicationDetailType : IComponent
	{
		int ApplicationDetailTypeKey { get; set; }
		string Description { get; set; }
		IAccessItem AccessItem { get; set; }
	}

	public interface IApplicationDetailCollection : IComponent, IEnumerable
	{
		Result Add(IApplicationDetail detail);
	}

	// Inspection

	public interface IInspection : IComponent
	{
		int InspectionKey { get; set; }
		IPlanningApplication PlanningApplication { get; set; }
		IInspectionType InspectionType { get; set; }
		IInspectionResult InspectionResult { get; set; }
		IInspectionStatus InspectionStatus { get; set; }
		IEmployee AssignedTo { get; set; }
		IEmployee ScheduledBy { get; set; }
		IEmployee InspectedBy { get; set; }
		IEmployee ResultBy { get; set; }
		bool IsAssigned { get; set; }
		DateTime CallDateTime { get; set; }
		DateTime ScheduledDateTime { get; set; }
		DateTime StartDateTime { get; set; }
		DateTime CompletedDateTime { get; set; }
		DateTime ResultDateTime { get; set; }
		string TimePreference { get; set; }
		string Location { get; set; }
		decimal InspectionHours { get; set; }
		int OdometerStart { get; set; }
		int OdometerStop { get; set; }
		// The inspection done on the same trip.
		IInspection SameTripInspection { get; set; }
		string Comments { get; set; }
		bool IsPartial { get; }
		IInspectionCodeViolationCollection InspectionCodeViolations { get; }
		IInspectionDetailCollection InspectionDetails { get; }
		ILogCollection Log { get; }
		IAttachmentCollection InspectionAttachments { get; }

		Result CheckScheduleCondition();
		int GetOpenCodeViolationCount();
		bool CheckForUniqueLocationAndCode(IInspectionCodeViolation codeViolation);
		Result UpdateInspectionCodeViolation(IInspectionCodeViolation codeViolation);
		Result RecordInspectionResult();
		Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo);
		// Group recording: takes the result of resultSource, the compliance info and re-inspection to use.
		Result RecordInspectionResult(IInspection resultSource, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool partialResults, bool validate);
	}

	public interface IInspectionCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Add(IInspection inspection);
	}

	public interface IInspectionStatus : IComponent
	{
	}

	public interface IInspectionType : IComponent
	{
		int InspectionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		IProcessState AddOnProcessState { get; set; }
		IFormula ScheduleConditionFormula { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }

		Result ValidateInspectionType();
	}

	public interface IInspectionTypeCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Add(IInspectionType inspectionType);
		Result FindByKey(object key, ref IInspectionType inspectionType);
	}

	public interface IInspectionResult : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		PlanningInspectionResultAction ResultAction { get; set; }
		bool CheckForPartial { get; set; }
		ICodeViolationStatus AutoComplianceCodeViolationStatus { get; set; }
	}

	public interface IInspectionResultCollection : IComponent
	{
		Result Add(IInspectionResult inspectionResult);
		Result FindByKey(object key, ref IInspectionResult inspectionResult);
	}

	// Filter groups: the result codes allowed for an inspection type
	public interface IFilterGroup : IComponent
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		bool ShowAllCode { get; set; }
	}

	public interface IFilterGroupCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Add(IFilterGroup filterGroup);
		Result FindByKey(object key, ref IFilterGroup filterGroup);
	}

	public interface IInspectionResultGroupLink : IComponent
	{
		IInspectionResult InspectionResult { get; set; }
	}

	public interface IInspectionResultGroupLinkCollection : IComponent, IEnumerable
	{
	}

	// Code violations

	public interface ICodeViolation : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		string CodeText { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	public interface ICodeViolationGroup : IComponent
	{
		string Code { get; set; }
	}

	public interface ICodeViolationCollection : IComponent
	{
	}

	public interface ICodeViolationStatus : IComponent
	{
		string Code { get; set; }
	}

	public interface IInspectionCodeViolation : IComponent
	{
		int InspectionCodeViolationKey { get; set; }
		IInspection Inspection { get; set; }
		ICodeViolation CodeViolation { get; set; }
		ICodeViolationStatus ViolationStatus { get; set; }
		string Location { get; set; }
		string Comments { get; set; }
		DateTime ViolationDateTime { get; set; }
		DateTime StatusDateTime { get; set; }
	}

	// The parent (inspection) key a code-violation collection loads by
	public interface IInspectionCodeViolationCollectionBase : IComponent
	{
		int Inspection { get; set; }
	}

	public interface IInspectionCodeViolationCollection : IInspectionCodeViolationCollectionBase, IEnumerable
	{
		int Count { get; }
		Result Add(IInspectionCodeViolation codeViolation);
		Result ManageBulkAddCodeViolation();
		Result ManageBulkUpdateCodeViolation();
	}

	// Inspection details

	public interface IInspectionDetail : IComponent
	{
		int InspectionDetailKey { get; set; }
		IInspection Inspection { get; set; }
		IInspectionDetailType InspectionDetailType { get; set; }

		Result RemoveAgencyChildren();
	}

	public interface IInspectionDetailType : IComponent
	{
		int InspectionDetailTypeKey { get; set; }
		string Description { get; set; }
		string ClassName { get; set; }
		IInspectionType InspectionType { get; set; }
		IAccessItem AccessItem { get; set; }
	}

	public interface IInspectionDetailCollection : IComponent, IEnumerable
	{
		Result Add(IInspectionDetail detail);
	}

	// The parent (inspection detail) key the detail log loads by
	public interface IInspectionDetailLogCollection : IComponent
	{
		int InspectionDetail { get; set; }
	}

	// Inspection event log

	public interface ILog : IComponent
	{
		int LogKey { get; set; }
		IInspection Inspection { get; set; }
		IPlanningApplication PlanningApplication { get; set; }

		Result AddLog();
		Result UpdateLog();
	}

	// The parent (inspection) key the log loads by
	public interface ILogCollection : IComponent
	{
		int Inspection { get; set; }
	}

	public interface IConstraint : IComponent
	{
		CDRConstraintsEnum Setting { get; set; }
	}
}

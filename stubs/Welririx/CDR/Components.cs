// Stand-in of the CDR business components (generated from their interfaces): one class per entity, a row
// of the stand-in CDR database, with plain properties; the business operations are in PlanningOperations.cs.
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR.Planning;
using Welririx.Property;
using Welririx.Property.Parcel;
using Welririx.AssetManagement;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	public partial class PlanningApplication : Component, IPlanningApplication
	{
		public int PlanningApplicationKey { get; set; }
		public string ApplicationNumber { get; set; }
		public IApplicationType ApplicationType { get { return Reference<IApplicationType>(); } set { SetReference(value); } }
		public IPlanApplicationStatus PlanApplicationStatus { get { return Reference<IPlanApplicationStatus>(); } set { SetReference(value); } }
		public IProcessState ProcessState { get { return Reference<IProcessState>(); } set { SetReference(value); } }
		public DateTime? ExpireDateTime { get; set; }
		public IAddress Address { get { return Reference<IAddress>(); } set { SetReference(value); } }
		public IParcel Parcel { get { return Reference<IParcel>(); } set { SetReference(value); } }
		public IProperty Property { get { return Reference<IProperty>(); } set { SetReference(value); } }
		public IAsset Asset { get { return Reference<IAsset>(); } set { SetReference(value); } }
		public decimal LinearFromFeet { get; set; }
		public decimal LinearToFeet { get; set; }
		public IInspectionCollection Inspections { get { return Children<IInspectionCollection>("PlanningApplication"); } }
		public IApplicationDetailCollection ApplicationDetails { get { return Children<IApplicationDetailCollection>("PlanningApplication"); } }
	}

	public partial class ApplicationType : Component, IApplicationType
	{
		public int ApplicationTypeKey { get; set; }
	}

	public partial class PlanApplicationStatus : Component, IPlanApplicationStatus
	{
		public string Code { get; set; }
	}

	public partial class ProcessState : Component, IProcessState
	{
		public int ProcessStateKey { get; set; }
	}

	public partial class ApplicationDetail : Component, IApplicationDetail
	{
		public int ApplicationDetailKey { get; set; }
		public IPlanningApplication PlanningApplication { get { return Reference<IPlanningApplication>(); } set { SetReference(value); } }
		public IApplicationDetailType ApplicationDetailType { get { return Reference<IApplicationDetailType>(); } set { SetReference(value); } }
	}

	public partial class ApplicationDetailType : Component, IApplicationDetailType
	{
		public int ApplicationDetailTypeKey { get; set; }
		public string Description { get; set; }
		public IAccessItem AccessItem { get { return Reference<IAccessItem>(); } set { SetReference(value); } }
	}

	public partial class ApplicationDetailCollection : ComponentCollection<IApplicationDetail>, IApplicationDetailCollection
	{
	}

	public partial class Inspection : Component, IInspection
	{
		public int InspectionKey { get; set; }
		public IPlanningApplication PlanningApplication { get { return Reference<IPlanningApplication>(); } set { SetReference(value); } }
		public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
		public IInspectionResult InspectionResult { get { return Reference<IInspectionResult>(); } set { SetReference(value); } }
		public IInspectionStatus InspectionStatus { get { return Reference<IInspectionStatus>(); } set { SetReference(value); } }
		public IEmployee AssignedTo { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public IEmployee ScheduledBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public IEmployee InspectedBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public IEmployee ResultBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public bool IsAssigned { get; set; }
		public DateTime CallDateTime { get; set; }
		public DateTime ScheduledDateTime { get; set; }
		public DateTime StartDateTime { get; set; }
		public DateTime CompletedDateTime { get; set; }
		public DateTime ResultDateTime { get; set; }
		public string TimePreference { get; set; }
		public string Location { get; set; }
		public decimal InspectionHours { get; set; }
		public int OdometerStart { get; set; }
		public int OdometerStop { get; set; }
		public IInspection SameTripInspection { get { return Reference<IInspection>(); } set { SetReference(value); } }
		public string Comments { get; set; }
		public IInspectionCodeViolationCollection InspectionCodeViolations { get { return Children<IInspectionCodeViolationCollection>("Inspection"); } }
		public IInspectionDetailCollection InspectionDetails { get { return Children<IInspectionDetailCollection>("Inspection"); } }
		public ILogCollection Log { get { return Children<ILogCollection>("Inspection"); } }
		public IAttachmentCollection InspectionAttachments { get { return Children<IAttachmentCollection>("Inspection"); } }
	}

	public partial class InspectionCollection : ComponentCollection<IInspection>, IInspectionCollection
	{
	}

	public partial class InspectionStatus : Component, IInspectionStatus
	{
	}

	public partial class InspectionType : Component, IInspectionType
	{
		public int InspectionTypeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }
		public IApplicationType ApplicationType { get { return Reference<IApplicationType>(); } set { SetReference(value); } }
		public IProcessState AddOnProcessState { get { return Reference<IProcessState>(); } set { SetReference(value); } }
		public IFormula ScheduleConditionFormula { get { return Reference<IFormula>(); } set { SetReference(value); } }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
	}

	public partial class InspectionTypeCollection : ComponentCollection<IInspectionType>, IInspectionTypeCollection
	{
	}

	public partial class InspectionResult : Component, IInspectionResult
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public PlanningInspectionResultAction ResultAction { get; set; }
		public bool CheckForPartial { get; set; }
		public ICodeViolationStatus AutoComplianceCodeViolationStatus { get { return Reference<ICodeViolationStatus>(); } set { SetReference(value); } }
	}

	public partial class InspectionResultCollection : ComponentCollection<IInspectionResult>, IInspectionResultCollection
	{
	}

	public partial class FilterGroup : Component, IFilterGroup
	{
		public int FilterGroupKey { get; set; }
		public string Name { get; set; }
		public bool ShowAllCode { get; set; }
	}

	public partial class FilterGroupCollection : ComponentCollection<IFilterGroup>, IFilterGroupCollection
	{
	}

	public partial class InspectionResultGroupLink : Component, IInspectionResultGroupLink
	{
		public IInspectionResult InspectionResult { get { return Reference<IInspectionResult>(); } set { SetReference(value); } }
	}

	public partial class InspectionResultGroupLinkCollection : ComponentCollection<IInspectionResultGroupLink>, IInspectionResultGroupLinkCollection
	{
	}

	public partial class CodeViolation : Component, ICodeViolation
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public string CodeText { get; set; }
		public ICodeViolationGroup CodeViolationGroup { get { return Reference<ICodeViolationGroup>(); } set { SetReference(value); } }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
	}

	public partial class CodeViolationGroup : Component, ICodeViolationGroup
	{
		public string Code { get; set; }
	}

	public partial class CodeViolationCollection : ComponentCollection<ICodeViolation>, ICodeViolationCollection
	{
	}

	public partial class CodeViolationStatus : Component, ICodeViolationStatus
	{
		public string Code { get; set; }
	}

	public partial class InspectionCodeViolation : Component, IInspectionCodeViolation
	{
		public int InspectionCodeViolationKey { get; set; }
		public IInspection Inspection { get { return Reference<IInspection>(); } set { SetReference(value); } }
		public ICodeViolation CodeViolation { get { return Reference<ICodeViolation>(); } set { SetReference(value); } }
		public ICodeViolationStatus ViolationStatus { get { return Reference<ICodeViolationStatus>(); } set { SetReference(value); } }
		public string Location { get; set; }
		public string Comments { get; set; }
		public DateTime ViolationDateTime { get; set; }
		public DateTime StatusDateTime { get; set; }
	}

	public partial class InspectionCodeViolationCollection : ComponentCollection<IInspectionCodeViolation>, IInspectionCodeViolationCollection
	{
		public int Inspection { get { return ParentKey; } set { ParentField = "Inspection"; ParentKey = value; } }
	}

	public partial class InspectionDetail : Component, IInspectionDetail
	{
		public int InspectionDetailKey { get; set; }
		public IInspection Inspection { get { return Reference<IInspection>(); } set { SetReference(value); } }
		public IInspectionDetailType InspectionDetailType { get { return Reference<IInspectionDetailType>(); } set { SetReference(value); } }
		public string Comments { get; set; }
	}

	public partial class InspectionDetailType : Component, IInspectionDetailType
	{
		public int InspectionDetailTypeKey { get; set; }
		public string Description { get; set; }
		public string ClassName { get; set; }
		public int DisplayOrder { get; set; }
		public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
		public IAccessItem AccessItem { get { return Reference<IAccessItem>(); } set { SetReference(value); } }
	}

	public partial class InspectionDetailCollection : ComponentCollection<IInspectionDetail>, IInspectionDetailCollection
	{
	}

	public partial class InspectionDetailLogCollection : ComponentCollection<InspectionDetailLog>, IInspectionDetailLogCollection
	{
		public int InspectionDetail { get { return ParentKey; } set { ParentField = "InspectionDetail"; ParentKey = value; } }
	}

	public partial class Log : Component, ILog
	{
		public int LogKey { get; set; }
		public IInspection Inspection { get { return Reference<IInspection>(); } set { SetReference(value); } }
		public IPlanningApplication PlanningApplication { get { return Reference<IPlanningApplication>(); } set { SetReference(value); } }
		public string LogType { get; set; }
		public DateTime LogFromDate { get; set; }
		public DateTime LogToDate { get; set; }
		public decimal TotalTime { get; set; }
		public IEmployee StartedBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public IEmployee StoppedBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public string Comments { get; set; }
	}

	public partial class LogCollection : ComponentCollection<ILog>, ILogCollection
	{
		public int Inspection { get { return ParentKey; } set { ParentField = "Inspection"; ParentKey = value; } }
	}

	public partial class Constraint : Component, IConstraint
	{
		public CDRConstraintsEnum Setting { get; set; }
		// The control it applies to and the process state (milestone) of the application it applies at.
		public CDRConstraintControlEnum ConstraintControlType { get; set; }
		public IProcessState Milestone { get { return Reference<IProcessState>(); } set { SetReference(value); } }
	}
}

namespace Welririx.CDR
{
	public partial class TemplateSetup : Component, ITemplateSetup
	{
		public CDRProductFamily CDRProductFamily { get; set; }
		public ApplicationSiteOption PropertyOption { get; set; }
		public bool ShowAsset { get; set; }
	}

	public partial class Formula : Component, IFormula
	{
		public int HandlerKey { get; set; }
	}

	public partial class AttachmentCollection : ComponentCollection<Attachment>, IAttachmentCollection
	{
	}
}

namespace Welririx.Resources
{
	public partial class Employee : Component, IEmployee
	{
		public string EmployeeID { get; set; }
		public bool IsInspector { get; set; }
	}
}

namespace Welririx.Property
{
	public partial class Address : Component, IAddress
	{
		public int AddressKey { get; set; }
	}

	public partial class Property : Component, IProperty
	{
		public int PropertyKey { get; set; }
	}
}

namespace Welririx.Property.Parcel
{
	public partial class Parcel : Component, IParcel
	{
		public int ParcelKey { get; set; }
	}
}

namespace Welririx.AssetManagement
{
	public partial class Asset : Component, IAsset
	{
		public int AssetKey { get; set; }
	}
}

namespace Welririx.Core.AccessControl
{
	public partial class AccessItem : Component, IAccessItem
	{
		public int AccessId { get; set; }
	}
}

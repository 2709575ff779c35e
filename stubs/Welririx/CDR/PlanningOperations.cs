// Stand-in of the CDR Planning business operations: what the module's applets call on the components
// (adding and deleting inspections, recording results, schedule conditions, code violations), written
// from what their callers expect, over the stand-in CDR database.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	public partial class PlanningApplication
	{
		/// <summary>
		/// Adds the inspection to this application (given by its key or only its number); code 4730003 when its
		/// type is not one of the application's type.
		/// </summary>
		public Result AddInspection(IInspection inspection)
		{
			Result result = Result.Success;
			if (Query.IsBlank(this) && !Query.IsBlank(ApplicationNumber))
			{
				result += LoadByID();
			}
			if (inspection.InspectionType.InspectionTypeKey <= 1 && !Query.IsBlank(inspection.InspectionType.Code))
			{
				inspection.InspectionType.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
				inspection.InspectionType.ValidateInspectionType();
			}
			if (inspection.InspectionType.InspectionTypeKey <= 1 || inspection.InspectionType.ApplicationType.ApplicationTypeKey != ApplicationType.ApplicationTypeKey)
			{
				return new Result(4730003, ResultSeverity.Error, "Invalid inspection type for application " + ApplicationNumber + ".");
			}
			inspection.PlanningApplication = this;
			Inspection row = (Inspection)inspection;
			row.IsAssigned = !Query.IsBlank(row.AssignedTo) || !Query.IsBlank(row.AssignedTo.EmployeeID);
			result += inspection.Add();
			return result;
		}

		/// <summary>Deletes the inspection; code 6012 while other rows still refer to it.</summary>
		public Result DeleteInspection(IInspection inspection)
		{
			return inspection.Delete();
		}

		/// <summary>Moves the application to its process state's next state and that state's status.</summary>
		public Result ProcessNextState()
		{
			ProcessState state = (ProcessState)ProcessState;
			if (state.NextProcessState.ProcessStateKey <= 1)
			{
				return Result.Success;
			}
			ProcessState = state.NextProcessState;
			PlanApplicationStatus = ((ProcessState)state.NextProcessState).PlanApplicationStatus;
			return Update();
		}

		/// <summary>The inspector a new inspection of the application goes to: the one the inspection is assigned to.</summary>
		public Result GetAssignedInspector(IInspection inspection, ref IEmployee employee)
		{
			if (inspection.AssignedTo.IsInspector)
			{
				employee = ServerApplication.NewComponent<IEmployee>(User);
				employee.PrimaryKey = inspection.AssignedTo.PrimaryKey;
				return employee.LoadByKey();
			}
			employee = null;
			return Result.NoDataFound;
		}
	}

	public partial class PlanningApplication
	{
		public string Priority { get; set; }
	}

	public partial class ProcessState
	{
		public IProcessState NextProcessState { get { return Reference<IProcessState>(); } set { SetReference(value); } }
		public IPlanApplicationStatus PlanApplicationStatus { get { return Reference<IPlanApplicationStatus>(); } set { SetReference(value); } }
	}

	public partial class ApplicationType
	{
		public string Name { get; set; }

		string IApplicationType.ApplicationType
		{
			get { return Name; }
			set { Name = value; }
		}
	}

	/// <summary>A filter group: the codes (of its group type) an inspection type allows.</summary>
	public partial class FilterGroup
	{
		public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
		public CDRFilterCodeGroupType GroupType { get; set; }

		/// <summary>The group's links to inspection types: in this database a group is linked to the one type it names.</summary>
		public FilterGroup InspectionTypeLinks
		{
			get { return this; }
		}
	}

	public partial class InspectionResult
	{
		/// <summary>A result code is keyed by its code: without a key, the row of the code set.</summary>
		public override Result LoadByKey()
		{
			return Key <= 1 && !Query.IsBlank(Code) ? LoadByID() : base.LoadByKey();
		}

		/// <summary>A code leaves its filter groups as it is deleted; a code used elsewhere stays refused.</summary>
		public override Result Delete()
		{
			string link = typeof(InspectionResultGroupLink).Name;
			if (!MemoryDatabase.IsReferenced(Key, ComponentRegistry.ReferencesTo(GetType()).Where(tc => tc.Key != link)))
			{
				MemoryDatabase.Rows(link).RemoveAll(r => r.ContainsKey("InspectionResult") && System.Convert.ToString(r["InspectionResult"]) == Key.ToString());
			}
			return base.Delete();
		}
	}

	public partial class InspectionResultGroupLink
	{
		public IFilterGroup FilterGroup { get { return Reference<IFilterGroup>(); } set { SetReference(value); } }
	}

	public partial class CodeViolationStatus
	{
		public bool IsOpen { get; set; }
	}

	public partial class ApplicationDetail
	{
		public Result AddApplicationDetail()
		{
			return Add();
		}
	}

	public partial class Inspection
	{
		/// <summary>Scheduled: it has a scheduled date.</summary>
		public bool IsScheduled
		{
			get { return ScheduledDateTime != NullDefault.DateTimeDefault; }
		}

		/// <summary>Partly passed: code violations are still open.</summary>
		public bool IsPartial
		{
			get { return GetOpenCodeViolationCount() > 0; }
		}

		/// <summary>Runs the inspection type's schedule condition on the scheduled date; code 4730992 when it refuses.</summary>
		public Result CheckScheduleCondition()
		{
			Result result = Result.Success;
			if (InspectionType.ScheduleConditionFormula.HandlerKey > 1)
			{
				object allowed;
				result = ServerApplication.InvokeSpecificEvent(InspectionType.ScheduleConditionFormula.HandlerKey, UserInfo, out allowed, PlanningApplication, this);
				if (result.IsSuccess && allowed is bool && !(bool)allowed)
				{
					result = new Result(4730992, ResultSeverity.Error, InspectionType.Code + " cannot be scheduled.");
				}
			}
			return result;
		}

		public int GetOpenCodeViolationCount()
		{
			return InspectionCodeViolations.Cast<IInspectionCodeViolation>().Count(v => ((CodeViolationStatus)v.ViolationStatus).IsOpen);
		}

		/// <summary>False when another violation of the inspection has the same code at the same location.</summary>
		public bool CheckForUniqueLocationAndCode(IInspectionCodeViolation codeViolation)
		{
			InspectionCodeViolationCollection recorded = new InspectionCodeViolationCollection { User = User, ParentField = "Inspection", ParentKey = Key };
			recorded.Load();
			return !recorded.Any(v => v.InspectionCodeViolationKey != codeViolation.InspectionCodeViolationKey
				&& string.Equals(v.CodeViolation.Code.Trim(), codeViolation.CodeViolation.Code.Trim(), StringComparison.OrdinalIgnoreCase)
				&& string.Equals(v.Location.Trim(), codeViolation.Location.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public Result UpdateInspectionCodeViolation(IInspectionCodeViolation codeViolation)
		{
			codeViolation.Inspection = this;
			return codeViolation.InspectionCodeViolationKey > 1 ? codeViolation.Update() : codeViolation.Add();
		}

		public Result RecordInspectionResult()
		{
			return RecordInspectionResult(null, null);
		}

		/// <summary>
		/// Saves the result: the result code, who inspected, dates and hours. A re-inspection with a scheduled date
		/// is added to the same application; the open code violations get the compliance info's status and date,
		/// or the result code's automatic compliance status.
		/// </summary>
		public Result RecordInspectionResult(IInspection reInspection, IInspectionCodeViolation complianceInfo)
		{
			Result result = Result.Success;
			if (Query.IsBlank(InspectionResult) && !Query.IsBlank(InspectionResult.Code))
			{
				result += InspectionResult.LoadByID();
			}
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return new Result(4730004, ResultSeverity.Error, "Invalid Inspection Result");
			}
			if (ResultDateTime == NullDefault.DateTimeDefault)
			{
				ResultDateTime = ServerApplication.GetDateNow();
			}
			result += Update();
			if (result.IsSuccess)
			{
				ICodeViolationStatus status = complianceInfo != null && !Query.IsBlank(complianceInfo.ViolationStatus.Code)
					? complianceInfo.ViolationStatus : InspectionResult.AutoComplianceCodeViolationStatus;
				if (Query.IsBlank(status) && !Query.IsBlank(status.Code))
				{
					status.LoadByID();
				}
				if (!Query.IsBlank(status))
				{
					DateTime statusDate = complianceInfo != null && complianceInfo.StatusDateTime != NullDefault.DateTimeDefault
						? complianceInfo.StatusDateTime : ServerApplication.GetDateNow();
					foreach (IInspectionCodeViolation violation in InspectionCodeViolations.Cast<IInspectionCodeViolation>()
						.Where(v => ((CodeViolationStatus)v.ViolationStatus).IsOpen).ToList())
					{
						violation.ViolationStatus = status;
						violation.StatusDateTime = statusDate;
						result += violation.Update();
					}
				}
			}
			if (result.IsSuccess && reInspection != null && reInspection.ScheduledDateTime != NullDefault.DateTimeDefault)
			{
				if (Query.IsBlank(reInspection.InspectionType))
				{
					reInspection.InspectionType = InspectionType;
				}
				result += PlanningApplication.AddInspection(reInspection);
			}
			return result;
		}

		/// <summary>
		/// Group recording: takes the result of resultSource (code, inspector, dates, hours, odometer, same trip), then
		/// records it; the code violations recorded on an unsaved resultSource (the group's) are added to this inspection too.
		/// </summary>
		public Result RecordInspectionResult(IInspection resultSource, IInspectionCodeViolation complianceInfo, IInspection reInspection, bool partialResults, bool validate)
		{
			InspectionResult = resultSource.InspectionResult;
			InspectedBy = resultSource.InspectedBy;
			StartDateTime = resultSource.StartDateTime;
			CompletedDateTime = resultSource.CompletedDateTime;
			ResultDateTime = resultSource.ResultDateTime;
			InspectionHours = resultSource.InspectionHours;
			OdometerStart = resultSource.OdometerStart;
			OdometerStop = resultSource.OdometerStop;
			SameTripInspection = resultSource.SameTripInspection;
			if (validate && !CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.InspectionResult, InspectionType.InspectionTypeKey, InspectionResult.Code, User))
			{
				return new Result(4730004, ResultSeverity.Error, "Invalid Inspection Result");
			}
			if (partialResults && InspectionResult.CheckForPartial && !IsPartial)
			{
				return new Result(4730005, ResultSeverity.Error, "The result is for partly passed inspections only.");
			}
			Result result = RecordInspectionResult(reInspection, complianceInfo);
			if (result.IsSuccess && resultSource != this && ((Inspection)resultSource).Key <= 1)
			{
				foreach (IInspectionCodeViolation violation in resultSource.InspectionCodeViolations.Cast<IInspectionCodeViolation>().ToList())
				{
					IInspectionCodeViolation copy = ServerApplication.NewComponent<IInspectionCodeViolation>(User);
					result += copy.CopyFrom(violation);
					result += UpdateInspectionCodeViolation(copy);
				}
			}
			return result;
		}
	}

	public partial class InspectionType
	{
		/// <summary>Resolves the type (key, description) from its code and application type; NoDataFound when none is effective.</summary>
		public Result ValidateInspectionType()
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.Code", ComparisonOperator.EqualsTo, Code));
			if (ApplicationType.ApplicationTypeKey > 1)
			{
				wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionType.ApplicationType", ComparisonOperator.EqualsTo, ApplicationType.ApplicationTypeKey));
			}
			return Load(wheres);
		}
	}

	public partial class InspectionCodeViolationCollection
	{
		/// <summary>Adds each violation of the list that has no row yet, for the collection's inspection.</summary>
		public Result ManageBulkAddCodeViolation()
		{
			Result result = Result.Success;
			foreach (IInspectionCodeViolation violation in this.Where(v => v.InspectionCodeViolationKey <= 1).ToList())
			{
				if (ParentKey > 1)
				{
					violation.Inspection.InspectionKey = ParentKey;
				}
				result += violation.Add();
			}
			return result;
		}

		public Result ManageBulkUpdateCodeViolation()
		{
			Result result = Result.Success;
			foreach (IInspectionCodeViolation violation in this.Where(v => v.InspectionCodeViolationKey > 1).ToList())
			{
				result += violation.Update();
			}
			return result;
		}
	}

	public partial class InspectionDetail
	{
		/// <summary>No agency-specific child rows exist in this database: nothing to remove.</summary>
		public Result RemoveAgencyChildren()
		{
			return Result.Success;
		}
	}

	public partial class Log
	{
		public Result AddLog()
		{
			return Add();
		}

		public Result UpdateLog()
		{
			return Update();
		}
	}

	/// <summary>A code violation group linked to an inspection type (its violations are offered for that type).</summary>
	public class InspectionTypeCodeViolationGroup : Component
	{
		public IInspectionType InspectionType { get { return Reference<IInspectionType>(); } set { SetReference(value); } }
		public ICodeViolationGroup CodeViolationGroup { get { return Reference<ICodeViolationGroup>(); } set { SetReference(value); } }
		public DateTime EffectiveDate { get; set; }
		public DateTime ExpireDate { get; set; }
	}

	/// <summary>A change recorded on an inspection detail.</summary>
	public class InspectionDetailLog : Component
	{
		public IInspectionDetail InspectionDetail { get { return Reference<IInspectionDetail>(); } set { SetReference(value); } }
		public string Description { get; set; }
		public IEmployee ChangedBy { get { return Reference<IEmployee>(); } set { SetReference(value); } }
		public DateTime ChangedDateTime { get; set; }
	}
}

namespace Welririx.CDR
{
	public class Attachment : Component
	{
		public string FileName { get; set; }
	}

	public partial class TemplateSetup
	{
		/// <summary>A product family's setup is keyed by the family.</summary>
		protected override string KeyField
		{
			get { return "CDRProductFamily"; }
		}
	}
}

namespace Welririx.Property
{
	public partial class Address
	{
		/// <summary>Adds the address's display fields under the path to the result columns.</summary>
		public Result GetSearchParams(string appId, string qualifiedCommonID, DBOperativeCollection resultFields, DBOperativeCollection wheres, DBOperativeCollection sortOrder, bool includeParcel, bool includeUnit)
		{
			resultFields.Add(new IDOperativeByCommonID(appId, qualifiedCommonID + ".FullAddress"));
			return Result.Success;
		}

		/// <summary>The in-memory database reads addresses through their parent: nothing to add.</summary>
		public Result AddTablesToSchema(SchemaLoader loader, string appId, string qualifiedCommonID, ref CDBSchema schema)
		{
			return Result.Success;
		}

		public string FullAddress { get; set; }
	}
}

namespace Welririx.Property.Parcel
{
	public partial class Parcel
	{
		public string ParcelArea { get; set; }
	}
}

namespace Welririx.Resources
{
	public partial class Employee
	{
		public IEmployee Supervisor { get { return Reference<IEmployee>(); } set { SetReference(value); } }
	}
}

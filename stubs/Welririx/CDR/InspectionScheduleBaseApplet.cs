// Stand-in of the CDR common inspection schedule applet (Welririx.CDR): the base of a product family's
// schedule window, which applies the ticked fields to every inspection of the list it was opened with.
namespace Welririx.CDR
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.CDR.Planning;
	using Welririx.Resources;

	public abstract class InspectionScheduleBaseApplet : Welririx.UI.Web.ChildVisualApplet
	{
		private const string m_InspectionKeys = "InspectionKeys";

		protected abstract string CompListID { get; }
		protected abstract Type ComponentType { get; }
		protected abstract int Height { get; }
		protected abstract string Title { get; }
		protected abstract string ViewPage { get; }
		protected abstract int Width { get; }

		/// <summary>The window's fields are bound to an empty component of ComponentType under CompListID.</summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			CompList.Clear();
			CompList.Add(ComponentRegistry.Create(ComponentType, CurrentUser), CompListID);
			return result;
		}

		/// <summary>Opens the window for the inspections whose keys the list holds.</summary>
		public Result InitView(ArrayList inspectionKeys)
		{
			Result result = Result.Success;
			SaveStateValue(m_InspectionKeys, inspectionKeys);
			result += OpenModalWindow(ViewPage, Width, Height, Title);
			return result;
		}

		/// <summary>One inspection key.</summary>
		public override Result InitView(object inspectionKey)
		{
			return InitView(new ArrayList { inspectionKey });
		}

		/// <summary>
		/// OK: the ticked fields are written to every inspection of the list (a scheduled date or an assignee
		/// also makes the user the one who scheduled it); an assignee who is not an inspector or a date the
		/// inspection type's schedule condition refuses changes nothing. Then the window closes.
		/// </summary>
		public Result OnScheduleOK()
		{
			Result result = Result.Success;
			if (!ValidatePageControls())
			{
				return result;
			}
			IInspection schedule = (IInspection)CompList.GetByID(CompListID);
			bool bCallDate = IsTicked("cbCallDate");
			bool bScheduleDate = IsTicked("cbScheduleDate");
			bool bTimePref = IsTicked("cbTimePref");
			bool bAssignedTo = IsTicked("cbAssignedTo");
			bool bComments = IsTicked("cbComments");

			IEmployee assignee = NewComponent<IEmployee>();
			if (bAssignedTo && schedule.AssignedTo.EmployeeID.Trim().Length > 0)
			{
				assignee.EmployeeID = schedule.AssignedTo.EmployeeID.Trim();
				assignee.LoadByID();
				if (!assignee.IsInspector)
				{
					return SetValidationMessage("ebAssignedTo", LoadLocalString("InvalidAssignee"));
				}
			}

			List<IInspection> inspections = new List<IInspection>();
			string refused = "";
			foreach (object key in (ArrayList)GetStateValue(m_InspectionKeys) ?? new ArrayList())
			{
				IInspection inspection = NewComponent<IInspection>();
				inspection.InspectionKey = Convert.ToInt32(key);
				result += inspection.LoadByKey();
				if (bCallDate)
					inspection.CallDateTime = schedule.CallDateTime;
				if (bScheduleDate)
					inspection.ScheduledDateTime = schedule.ScheduledDateTime;
				if (bTimePref)
					inspection.TimePreference = schedule.TimePreference;
				if (bAssignedTo)
				{
					inspection.AssignedTo = assignee;
					inspection.IsAssigned = assignee.IsLoaded;
				}
				if (bComments)
					inspection.Comments = schedule.Comments;
				if (bScheduleDate || bAssignedTo)
					inspection.ScheduledBy = CurrentUser.Employee;
				if (bScheduleDate && inspection.ScheduledDateTime != NullDefault.DateTimeDefault && inspection.CheckScheduleCondition().HasFailed)
					refused += (refused.Length > 0 ? ", " : "") + inspection.InspectionKey + " (" + inspection.InspectionType.Code + ")";
				inspections.Add(inspection);
			}
			if (result.HasFailed)
			{
				return result;
			}
			if (refused.Length > 0)
			{
				return SetValidationMessage("ebScheduledDateTime", LoadLocalString("NotScheduleGroup", refused));
			}

			foreach (IInspection inspection in inspections)
			{
				result += inspection.Update();
			}
			if (result.IsSuccess)
			{
				result += CloseView(result);
			}
			return result;
		}

		/// <summary>Cancel: the window closes and nothing is written.</summary>
		public Result OnScheduleCancel()
		{
			return CloseView();
		}

		private bool IsTicked(string checkBoxID)
		{
			object value = GetControlValue(checkBoxID);
			return value is bool && (bool)value;
		}
	}
}

// Stand-in of the Welririx host's widget interfaces: the to-do list (Welririx.UI.Web) and the
// calendar (Welririx.Core.Calendar) that the host's start page calls.
using System;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public interface IToDoList
	{
		Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
		Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters);
		Result SetToDoListGridId(string gridId);
		Result PopulateToDoListActionCommands(MenuCommandCollection commands);
	}
}

namespace Welririx.Core.Calendar
{
	public interface ICalendarPopulator
	{
		Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned);
		Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned);
		Result OnZoom(string sKey);
		Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items);
	}

	// The days shown by the host's calendar and the items the populator adds for them.
	public interface ISummaryCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		void Add(SummaryCalendarItem item);
	}

	public interface IDetailCalendarItemCollection
	{
		DateTime BeginRange { get; }
		DateTime EndRange { get; }
		void Add(DetailCalendarItem item);
		// Lets the user drag the items of that title to another day or employee.
		void SetCanReschedule(bool canReschedule, string title);
	}

	// A day's summary line (month view).
	public class SummaryCalendarItem
	{
		public SummaryCalendarItem(DateTime date, string label)
		{
			Date = date;
			Label = label;
		}

		public DateTime Date { get; private set; }
		public string Label { get; private set; }
	}

	// An item of an employee's day (day view).
	public class DetailCalendarItem
	{
		public DetailCalendarItem(string key, DateTime start, DateTime end, string title, string employeeID, string description, IComponent component)
		{
			Key = key;
			Start = start;
			End = end;
			Title = title;
			EmployeeID = employeeID;
			Description = description;
			Component = component;
		}

		public string Key { get; private set; }
		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }
		public string Title { get; private set; }
		public string EmployeeID { get; private set; }
		public string Description { get; private set; }
		public IComponent Component { get; private set; }
		public bool CanReschedule { get; set; }
	}
}

// Stand-in of the Welririx host's widget interfaces: the to-do list (Welririx.UI.Web) and the
// calendar (Welririx.Core.Calendar) that the host's start page calls.
using System;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.AccessControl;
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

	public interface ISummaryCalendarItemCollection
	{
	}

	public interface IDetailCalendarItemCollection
	{
	}
}

/*
 * Drives the start page's calendar and to-do list widgets through a host session for the user
 * "inspector". Each test builds a fresh host with StartPage, calls a widget action, and then
 * checks the returned Result, the widget's items or grid rows, or the applet the session moved to
 * and its arguments.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The start page's widgets: the inspection calendar and the to-do list, through their applets as the host calls them.</summary>
	public class WidgetTests
	{
		/// <summary>
		/// The host is passed out so tests can read where its session navigates after a widget
		/// command.
		/// </summary>
		private static StartPageApplet StartPage(out AppletHost host)
		{
			host = new AppletHost(Site.Root(), "inspector");
			return StartPageApplet.Of(host.Session);
		}

		[Fact]
		public void TheCalendarCountsTheMonthsDaysListsTheDaysItemsAndOpensOneInTheViewer()
		{
			AppletHost host;
			CalendarWidget calendar = StartPage(out host).Calendar;
			// The items are filled in only after Show succeeds. The 31st below lies past the
			// second date, so the month view is not cut off at it.
			Assert.True(calendar.Show(new[] { "INSP01" }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 14), false, false).IsSuccess);

			Assert.Equal("2 inspection(s)", calendar.MonthItems.Single(i => i.Date == new DateTime(2026, 12, 14)).Label);
			Assert.Equal("1 inspection(s)", calendar.MonthItems.Single(i => i.Date == new DateTime(2026, 12, 31)).Label);
			// A day with no inspections gets no item at all, not a zero count.
			Assert.DoesNotContain(calendar.MonthItems, i => i.Date == new DateTime(2026, 12, 15));
			Assert.Equal(new[] { "2 SITE inspection INSP01", "200 FINAL inspection INSP01" },
				calendar.DayItems.Select(i => i.Key + " " + i.Description + " " + i.EmployeeID).OrderBy(s => s).ToArray());
			Assert.All(calendar.DayItems, i => Assert.True(i.CanReschedule));

			// Zoom takes the key as a string, but the viewer receives the int 2 followed by true.
			Assert.True(calendar.Zoom("2").IsSuccess);
			Assert.Equal("Welririx.CDR.Planning.PlanInspectionViewerApplet", host.Session.Current.Moniker);
			Assert.Equal(new object[] { 2, true }, host.Session.Current.Arguments);
		}

		[Fact]
		public void ADayTheScheduleConditionRefusesLeavesTheInspectionAsItWas()
		{
			AppletHost host;
			CalendarWidget calendar = StartPage(out host).Calendar;
			calendar.Show(new[] { "INSP01" }, new DateTime(2026, 12, 1), new DateTime(2026, 12, 14), false, false);

			Result result = calendar.Reschedule("2", "INSP02", new DateTime(2026, 12, 19, 9, 0, 0));
			Assert.True(result.HasFailed);
			Assert.Equal("SITE cannot be scheduled.", result.Description);
			// The inspection is read back from storage, so a refused reschedule must leave both
			// the assignee and the time unchanged there.
			IInspection inspection = Site.Reloaded(2);
			Assert.Equal("INSP01", inspection.AssignedTo.EmployeeID);
			Assert.Equal(new DateTime(2026, 12, 14, 9, 0, 0), inspection.ScheduledDateTime);
		}

		[Fact]
		public void TheToDoListHoldsTheInspectorsOpenInspectionsByDateAndRecordResultsOpensTheRowsInspection()
		{
			AppletHost host;
			ToDoListWidget todo = StartPage(out host).ToDoList;
			GridState grid = todo.State;

			int[] keys = grid.Rows.Select(r => (int)r.Key).ToArray();
			// Only keys 0–7 and 200–203 are compared, so other rows don't matter, but grid order
			// does.
			Assert.Equal(new[] { 5, 2, 200, 202 }, keys.Where(k => k <= 7 || k >= 200 && k <= 203));
			Assert.Equal("FINAL", grid.Rows.Single(r => (int)r.Key == 200).Cells["INSPTYPE"].Value);
			Assert.Equal("PA-1001", grid.Rows.Single(r => (int)r.Key == 200).Cells["APNO"].Value);
			Assert.Equal("Record Results", todo.Commands.Single().Text);

			// The row key 200 becomes the record-result applet's only argument.
			Assert.True(todo.Command("OnRecordResult", 200).IsSuccess);
			Assert.Equal("Welririx.CDR.Planning.PlanInspectionRecordResultApplet", host.Session.Current.Moniker);
			Assert.Equal(new object[] { 200 }, host.Session.Current.Arguments);
		}
	}
}

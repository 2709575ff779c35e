/*
 * Tests the schedule search and the page that schedules several inspections together. Search opens
 * the applet, sets the two check boxes that narrow it to unscheduled or unassigned rows, and runs
 * it. OpenSchedule ticks the given rows in the narrowest search and opens the schedule page.
 * NewSiteInspections creates unscheduled, unassigned inspections with a time preference and
 * comments, so a test can check that fields not ticked on the schedule page keep their values.
 */
using System;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>Searching for inspections to schedule and scheduling several at once, through the runtime.</summary>
	public class ScheduleTests
	{
		private const string ScheduleSearch = "Welririx.CDR.Planning.PlanInspectionScheduleSearchApplet";

		private static AppletHost Search(string user, bool unscheduledOnly, bool unassignedOnly)
		{
			AppletHost host = new AppletHost(Site.Root(), user);
			Assert.True(host.Open(ScheduleSearch).IsSuccess);
			Assert.EndsWith("/PlanInspectionScheduleSearch.ascx", host.View);
			host.SetValue("cbUnscheduledOnly", unscheduledOnly);
			host.SetValue("cbUnassignedOnly", unassignedOnly);
			host.Press("btnSearch");
			return host;
		}

		private static int[] Keys(AppletHost host)
		{
			return host.Grid("gPlanInspections").Rows.Select(r => (int)r.Key).ToArray();
		}

		// Two SITE inspections of their own on PA-1001, neither scheduled nor assigned.
		private static int[] NewSiteInspections()
		{
			// Creates two new inspections and returns their keys in creation order.
			return Enumerable.Range(0, 2).Select(n => Site.NewInspection("SITE", i =>
			{
				i.TimePreference = "Mornings";
				i.Comments = "Gate code 12.";
			}).InspectionKey).ToArray();
		}

		private static AppletHost OpenSchedule(int[] keys)
		{
			AppletHost host = Search("inspector", true, true);
			// Tick takes object keys, so the int keys are boxed first.
			host.Tick("gPlanInspections", keys.Cast<object>().ToArray());
			host.Press("button1");
			Assert.EndsWith("/PlanInspectionSchedule.aspx", host.View);
			return host;
		}

		[Fact]
		public void TheSearchListsUnresultedInspectionsAndTheCheckBoxesNarrowIt()
		{
			int[] all = Keys(Search("inspector", false, false));
			// The first argument is the superset, so the search must contain at least these keys.
			Assert.Subset(all.ToHashSet(), new[] { 2, 4, 5, 6, 150, 151, 152 }.ToHashSet());
			Assert.DoesNotContain(3, all);
			Assert.DoesNotContain(7, all);

			int[] unscheduled = Keys(Search("inspector", true, false));
			// Narrowing to unscheduled rows drops 2 but must still keep 4, 5 and 150.
			Assert.Subset(unscheduled.ToHashSet(), new[] { 4, 5, 150 }.ToHashSet());
			Assert.DoesNotContain(2, unscheduled);

			int[] unassigned = Keys(Search("inspector", false, true));
			// Narrowing to unassigned rows also drops 5 while keeping 4 and 150.
			Assert.Subset(unassigned.ToHashSet(), new[] { 4, 150 }.ToHashSet());
			Assert.DoesNotContain(5, unassigned);
		}

		[Fact]
		public void RowsOfTypesTheUserMayNotScheduleAreLeftOut()
		{
			int[] keys = Keys(Search("clerk", false, false));
			// The clerk's search keeps 2, 5 and 150 but leaves out 152 and 4.
			Assert.Subset(keys.ToHashSet(), new[] { 2, 5, 150 }.ToHashSet());
			Assert.DoesNotContain(152, keys);
			Assert.DoesNotContain(4, keys);
		}

		[Fact]
		public void OkWritesOnlyTheTickedFieldsToEverySelectedInspection()
		{
			int[] keys = NewSiteInspections();
			AppletHost host = Search("inspector", true, false);
			// Opening the schedule page with nothing ticked is refused with the one-row message.
			host.Press("button1");
			Assert.Contains("Please select one row in the grid.", host.Messages);

			host = OpenSchedule(keys);
			host.SetValue("cbScheduleDate", true);
			host.SetValue("ebScheduledDateTime", "2026-12-15 09:00");
			host.SetValue("cbAssignedTo", true);
			host.SetValue("ebAssignedTo", "INSP02");
			// The time preference is changed, but no check box is ticked for it. It therefore
			// stays Mornings, as the loop below checks.
			host.SetValue("ebTimePreference", "Evenings");
			host.Press("btnOK");

			Assert.EndsWith("/PlanInspectionScheduleSearch.ascx", host.View);
			// Now scheduled, both inspections leave the unscheduled search that the host returns
			// to.
			Assert.Empty(Keys(host).Intersect(keys));
			foreach (int key in keys)
			{
				IInspection inspection = Site.Reloaded(key);
				Assert.Equal(new DateTime(2026, 12, 15, 9, 0, 0), inspection.ScheduledDateTime);
				Assert.Equal("INSP02", inspection.AssignedTo.EmployeeID);
				Assert.True(inspection.IsAssigned);
				Assert.Equal("INSP01", inspection.ScheduledBy.EmployeeID);
				Assert.Equal("Mornings", inspection.TimePreference);
				Assert.Equal("Gate code 12.", inspection.Comments);
			}
		}

		[Fact]
		public void ARefusedAssigneeOrDateGivesItsMessageAndChangesNothing()
		{
			int[] keys = NewSiteInspections();
			AppletHost host = OpenSchedule(keys);
			host.SetValue("cbAssignedTo", true);
			host.SetValue("ebAssignedTo", "CLERK01");
			host.Press("btnOK");
			// A refused assignee keeps the schedule page open.
			Assert.Contains("The assigned employee is not an inspector.", host.Messages);
			Assert.EndsWith("/PlanInspectionSchedule.aspx", host.View);

			host.SetValue("ebAssignedTo", "INSP02");
			host.SetValue("cbScheduleDate", true);
			host.SetValue("ebScheduledDateTime", "2026-12-19 09:00");
			host.Press("btnOK");
			// The date is refused under the SITE rule. The message starts with the first key and
			// its type in parentheses.
			Assert.Contains(host.Messages, m => m.StartsWith("These inspections cannot be scheduled on that date: " + keys[0] + " (SITE)"));
			Assert.EndsWith("/PlanInspectionSchedule.aspx", host.View);
			foreach (int key in keys)
			{
				IInspection inspection = Site.Reloaded(key);
				// Nothing is written: the date stays at the default and no assignee is set, even
				// though INSP02 was a valid assignee on the second try.
				Assert.Equal(NullDefault.DateTimeDefault, inspection.ScheduledDateTime);
				Assert.False(inspection.IsAssigned);
				Assert.Equal("", inspection.AssignedTo.EmployeeID.Trim());
			}
		}
	}
}

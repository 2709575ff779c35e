/*
 * Drives the group result applet through AppletHost, where one result is recorded for several
 * inspections at once. The applet is opened either directly with a list of inspection keys or from
 * the record-result search after ticking rows. Each test creates inspections of its own through
 * Site, presses the page's controls, and then checks two things: the page the host lands on, by
 * the suffix of its view path, and the values stored, by reloading each inspection. The helpers
 * must run in order: OpenGroup has to land on the group page before any value is set, and
 * ReInspect carries on from that page to the re-inspection page and confirms it.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>Recording one result for several inspections, the group's code violations and the result-code
	/// popup, through the runtime.</summary>
	public class GroupResultTests
	{
		/// <summary>
		/// The moniker passed to AppletHost.Open. It names the applet, while the view assertions
		/// check the page that applet shows.
		/// </summary>
		private const string Group = "Welririx.CDR.Planning.PlanInspectionRecordResultGroupApplet";

		/// <summary>
		/// Reloads the saved inspection and returns its code violations as an array, so a test can
		/// call Single on them after the host has written.
		/// </summary>
		private static IInspectionCodeViolation[] Violations(int key)
		{
			return Site.Reloaded(key).InspectionCodeViolations.Cast<IInspectionCodeViolation>().ToArray();
		}

		/// <summary>
		/// Opens the group applet for the user with the keys as its arguments. It fails the test at
		/// once if the host is not on the group page, so later SetValue calls never act on another
		/// view.
		/// </summary>
		private static AppletHost OpenGroup(string user, params int[] keys)
		{
			AppletHost host = new AppletHost(Site.Root(), user);
			host.Open(Group, keys);
			Assert.EndsWith("/PlanInspectionRecordResultGroup.aspx", host.View);
			return host;
		}

		// REINSP for the two inspections, the re-inspection assigned to INSP02 on the date, OK.
		private static AppletHost ReInspect(int first, int second, string date)
		{
			AppletHost host = OpenGroup("inspector", first, second);
			host.SetValue("ebInspResult", "REINSP");
			host.Press("nbSave");
			// Saving REINSP does not store the result straight away: the re-inspection page must
			// come first, and the result is written only after its OK.
			Assert.EndsWith("/PlanReInspection.aspx", host.View);
			host.SetValue("EBAssignedTo", "INSP02");
			host.SetValue("EBScheduledDateTime", date);
			host.Press("btnOK");
			return host;
		}

		/// <summary>
		/// Returns the row keys of the named grid in display order. Tests compare them with
		/// Assert.Equal, so that order is part of what they check.
		/// </summary>
		private static object[] Keys(AppletHost host, string grid)
		{
			return host.Grid(grid).Rows.Select(r => r.Key).ToArray();
		}

		[Fact]
		public void TwoInspectionsTickedInTheSearchGetOneResult()
		{
			int first = Site.NewAssignedInspection("SITE");
			int second = Site.NewAssignedInspection("SITE");
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionRecordResultSearchApplet");
			// button1 runs the search. With two rows ticked, button2 then opens the group page;
			// with one tick it opens the single record page instead, as RecordResultTests shows.
			host.Press("button1");
			host.Tick("gPlanInspections", first, second);
			host.Press("button2");
			Assert.EndsWith("/PlanInspectionRecordResultGroup.aspx", host.View);
			// The group grid must list exactly the two ticked inspections, in key order.
			Assert.Equal(new object[] { first, second }, Keys(host, "gInspections"));
			Assert.NotNull(host.Find("Label1"));

			host.SetValue("ebInspResult", "PASS");
			host.SetValue("ebInspBy", "INSP01");
			// This text is read back below as the full DateTime, 14 December 2026 at 10:30.
			host.SetValue("ebInspComplDate", "2026-12-14 10:30");
			host.SetValue("ebInspHrs", "2");
			host.SetValue("ebInspOdometerStart", "100");
			host.SetValue("ebInspOdometerStop", "120");
			// This box takes an inspection key. The check below reads it back as
			// SameTripInspection.InspectionKey, which must be 2.
			host.SetValue("ebSameTripInspNo", "2");
			host.Press("nbSave");
			// A successful save goes back to the search, and the now resulted first inspection is
			// no longer listed there.
			Assert.EndsWith("/PlanInspectionRecordResultSearch.ascx", host.View);
			Assert.DoesNotContain(first, Keys(host, "gPlanInspections"));
			foreach (int key in new[] { first, second })
			{
				IInspection recorded = Site.Reloaded(key);
				Assert.Equal("PASS", recorded.InspectionResult.Code);
				Assert.Equal("INSP01", recorded.InspectedBy.EmployeeID);
				Assert.Equal(2m, recorded.InspectionHours);
				Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0), recorded.CompletedDateTime);
				Assert.Equal("INSP01", recorded.ResultBy.EmployeeID);
				Assert.Equal(100, recorded.OdometerStart);
				Assert.Equal(120, recorded.OdometerStop);
				Assert.Equal(2, recorded.SameTripInspection.InspectionKey);
			}
		}

		[Fact]
		public void ACodeTheTypeDoesNotAllowLeavesThatInspectionAndAnInspectorMustBeOne()
		{
			// One SITE and one FINAL inspection, so a result code allowed for one type but not the
			// other splits the group.
			int site = Site.NewAssignedInspection("SITE");
			int final = Site.NewAssignedInspection("FINAL");
			AppletHost host = OpenGroup("inspector", site, final);
			host.SetValue("ebInspResult", "VIOL");
			host.SetValue("ebInspBy", "CLERK01");
			host.Press("nbSave");
			// An employee who is not an inspector stops the whole save. The message sits on the
			// edit box, and even the SITE inspection is left without a result.
			Assert.Equal("The employee is not an inspector.", ((Welririx.UI.Web.Controls.EditBox)host.Find("ebInspBy")).ValidationMessage);
			// An unresulted inspection holds a blank code, so it is trimmed before being compared
			// with "".
			Assert.Equal("", Site.Reloaded(site).InspectionResult.Code.Trim());

			host.SetValue("ebInspBy", "INSP01");
			host.Press("nbSave");
			// With a valid inspector, the save goes ahead one inspection at a time. The message
			// lists each refused key followed by a space, and the allowed inspection is recorded.
			Assert.Contains("The result code VIOL is not allowed for these inspections: " + final + " ", host.Messages);
			Assert.Equal("VIOL", Site.Reloaded(site).InspectionResult.Code);
			Assert.Equal("", Site.Reloaded(final).InspectionResult.Code.Trim());
		}

		[Fact]
		public void TheClerkRecordsOnlyWhereTheRightIsGranted()
		{
			int site = Site.NewAssignedInspection("SITE");
			int final = Site.NewAssignedInspection("FINAL");
			// The clerk may record the SITE inspection but not the FINAL one here. The save
			// therefore records one and names the other in the message.
			AppletHost host = OpenGroup("clerk", site, final);
			host.SetValue("ebInspResult", "PASS");
			host.Press("nbSave");
			Assert.Contains("You do not have the right to record results for these inspections: " + final, host.Messages);
			Assert.Equal("PASS", Site.Reloaded(site).InspectionResult.Code);
			Assert.Equal("", Site.Reloaded(final).InspectionResult.Code.Trim());

			// When the user may record none of the group's inspections, nbSave is already disabled
			// when the page opens.
			host = OpenGroup("clerk", final, Site.NewAssignedInspection("FINAL"));
			Assert.False(((System.Web.UI.WebControls.WebControl)host.Find("nbSave")).Enabled);
		}

		[Fact]
		public void AReInspectionOrAComplianceResultAsksForItsPageFirst()
		{
			int first = Site.NewAssignedInspection("SITE");
			int second = Site.NewAssignedInspection("SITE");
			AppletHost host = ReInspect(first, second, "2027-01-05 09:00");
			// Once the re-inspection is confirmed, the host is expected to have no current applet
			// left open.
			Assert.Null(host.Current);
			foreach (int key in new[] { first, second })
			{
				Assert.Equal("REINSP", Site.Reloaded(key).InspectionResult.Code);
			}
			// New inspections get keys above any created earlier. The inspections on the same
			// application with keys above second are therefore the re-inspections, one for each
			// resulted inspection.
			IInspection[] reInspections = Site.Reloaded(first).PlanningApplication.Inspections.Cast<IInspection>().Where(i => i.InspectionKey > second).ToArray();
			Assert.Equal(2, reInspections.Length);
			Assert.All(reInspections, r => Assert.Equal(new DateTime(2027, 1, 5, 9, 0, 0), r.ScheduledDateTime));
			Assert.All(reInspections, r => Assert.Equal("INSP02", r.AssignedTo.EmployeeID));

			// The second argument gives this inspection an OPEN violation. That makes PASS ask for
			// the compliance page before anything is saved.
			int open = Site.NewAssignedInspection("SITE", "OPEN");
			// Only one of the two inspections has an open violation, yet the compliance page still
			// appears for the whole group.
			host = OpenGroup("inspector", open, Site.NewAssignedInspection("SITE"));
			host.SetValue("ebInspResult", "PASS");
			host.Press("nbSave");
			Assert.EndsWith("/PlanComplianceInfo.aspx", host.View);
			host.SetValue("EBViolationStatus", "COMP");
			host.SetValue("EBStatusDateTime", "2026-12-20");
			host.Press("btnOK");
			Assert.Equal("PASS", Site.Reloaded(open).InspectionResult.Code);
			// The status and date entered on the compliance page are written to the open
			// violation.
			Assert.Equal("COMP", Violations(open).Single().ViolationStatus.Code);
			Assert.Equal(new DateTime(2026, 12, 20), Violations(open).Single().StatusDateTime);
		}

		[Fact]
		public void AReInspectionTheScheduleConditionRefusesRecordsNoResult()
		{
			int first = Site.NewAssignedInspection("SITE");
			int second = Site.NewAssignedInspection("SITE");
			// a Saturday: SITE inspections are scheduled on weekdays only
			AppletHost host = ReInspect(first, second, "2027-01-02 09:00");
			// Each refused key appears with two spaces before it and one after. Neither inspection
			// gets a result, because its re-inspection could not be scheduled.
			Assert.Contains("These inspections cannot be scheduled on that date:  " + first + "  " + second + " ", host.Messages);
			Assert.All(new[] { first, second }, k => Assert.Equal("", Site.Reloaded(k).InspectionResult.Code.Trim()));
		}

		[Fact]
		public void APartialResultAsksForTheReInspectionAndAnAutomaticComplianceOneSetsTheStatus()
		{
			int first = Site.NewAssignedInspection("SITE", "OPEN");
			int second = Site.NewAssignedInspection("SITE", "OPEN");
			AppletHost host = OpenGroup("inspector", first, second);
			// PART also asks for a re-inspection, so the same page appears. Only the date is set
			// here, not the assignee.
			host.SetValue("ebInspResult", "PART");
			host.Press("nbSave");
			Assert.EndsWith("/PlanReInspection.aspx", host.View);
			host.SetValue("EBScheduledDateTime", "2027-01-06 09:00");
			host.Press("btnOK");
			Assert.All(new[] { first, second }, k => Assert.Equal("PART", Site.Reloaded(k).InspectionResult.Code));
			Assert.Equal(2, Site.Reloaded(first).PlanningApplication.Inspections.Cast<IInspection>().Count(i => i.InspectionKey > second));

			// one without open violations refuses the partial code: the window's failure says so
			host = OpenGroup("inspector", Site.NewAssignedInspection("SITE"), Site.NewAssignedInspection("SITE", "OPEN"));
			host.SetValue("ebInspResult", "PART");
			host.Press("nbSave");
			host.SetValue("EBScheduledDateTime", "2027-01-06 09:00");
			host.Press("btnOK");
			// The refusal comes only after OK on the re-inspection page. It is caused by the
			// inspection in the group that has no open violation.
			Assert.Contains("The result is for partly passed inspections only.", host.Messages);

			first = Site.NewAssignedInspection("SITE", "OPEN");
			second = Site.NewAssignedInspection("SITE", "OPEN");
			host = OpenGroup("inspector", first, second);
			// VIOLC needs no extra page: both inspections take the code, and their open violations
			// become CORR.
			host.SetValue("ebInspResult", "VIOLC");
			host.Press("nbSave");
			Assert.Null(host.Current);
			Assert.All(new[] { first, second }, k => Assert.Equal("VIOLC", Site.Reloaded(k).InspectionResult.Code));
			Assert.All(new[] { first, second }, k => Assert.Equal("CORR", Violations(k).Single().ViolationStatus.Code));
		}

		[Fact]
		public void TheGroupsViolationsAreListedAddedChangedAndGivenAStatus()
		{
			// An empty status still adds a B-101 violation, with a blank status. Null would add
			// none.
			int withViolation = Site.NewAssignedInspection("SITE", "");
			int other = Site.NewAssignedInspection("SITE");
			AppletHost host = OpenGroup("inspector", withViolation, other);
			int violation = Violations(withViolation).Single().InspectionCodeViolationKey;
			Assert.Equal(new object[] { violation }, Keys(host, "gInspCodeViols"));
			// With no row ticked, the status update is refused with a message.
			host.Press("lblUpdateStatus");
			Assert.Contains("Please select one row in the grid.", host.Messages);
			host.Tick("gInspCodeViols", violation);
			host.Press("lblUpdateStatus");
			Assert.EndsWith("/UpdatePlanCodeViolationStatus.aspx", host.View);
			host.SetValue("ebStatus", "CORR");
			host.SetValue("ebViolatedStatusDateTime", "2026-12-21");
			host.Press("btnSave");
			// After the status is set to CORR, the grid is expected to be empty.
			Assert.Empty(Keys(host, "gInspCodeViols"));
			Assert.Equal("CORR", Violations(withViolation).Single().ViolationStatus.Code);

			// the violations found at this group's inspections
			host.Press("nbNewViolations");
			host.GridAdd("gInspCodeViols");
			Assert.EndsWith("/PlanInspCodeViolation.aspx", host.View);
			host.SetValue("ebCodeViolation", "B-102");
			host.SetValue("ebCodeViolStatus", "OPEN");
			host.SetValue("ebLocation", "Garage");
			host.Press("btnSave");
			Assert.EndsWith("/PlanInspectionRecordResultGroup.aspx", host.View);
			// Exactly one new violation is listed, and its key is used by the two edits below.
			object added = Keys(host, "gInspCodeViols").Single();
			host.GridEdit("gInspCodeViols", added);
			host.SetValue("ebLocation", "Garage door");
			host.Press("btnSave");
			Assert.Equal("Garage door", host.Grid("gInspCodeViols").Rows.Single().Cells["gcCodeViolLocation"].Value);
			host.GridEdit("gInspCodeViols", added);
			// Closing the edit page without saving raises no message.
			host.Press("btnClose");
			Assert.Empty(host.Messages);

			host.SetValue("ebInspResult", "PASS");
			host.Press("nbSave");
			Assert.Null(host.Current);
			// The new violation, with its edited location, is written to every inspection in the
			// group. The other inspection gets it as its only violation, and withViolation gets it
			// beside its B-101.
			Assert.Equal("Garage door", Violations(other).Single().Location);
			Assert.Contains(Violations(withViolation), v => v.CodeViolation.Code == "B-102");
		}

		[Fact]
		public void TheResultCodePopupListsTheTypesCodesAndFillsTheResult()
		{
			AppletHost host = OpenGroup("inspector", Site.NewAssignedInspection("SITE"), Site.NewAssignedInspection("SITE"));
			// Pressing the result edit box opens its lookup popup.
			host.Press("ebInspResult");
			Assert.EndsWith("/PlanInspectionResultCodePopup.aspx", host.View);
			// The popup lists only the codes allowed for the group's inspection type, in this
			// order.
			Assert.Equal(new object[] { "PASS", "REINSP", "VIOL", "NOACC", "CANC" }, Keys(host, "gInspResult"));
			// % is a wildcard, so %I% keeps only the codes that contain I. From the list above,
			// that leaves REINSP and VIOL.
			host.SetValue("ebResultCode", "%I%");
			host.Press("btnSearch");
			Assert.Equal(new object[] { "REINSP", "VIOL" }, Keys(host, "gInspResult"));

			// Clearing the filter and searching again brings back the full list before the
			// deletes.
			host.SetValue("ebResultCode", "");
			host.Press("btnSearch");
			// PASS is in use, so its delete is refused and the row stays.
			host.GridDelete("gInspResult", "PASS");
			Assert.Contains("The result code cannot be deleted because it is currently in use.", host.Messages);
			Assert.Contains("PASS", Keys(host, "gInspResult"));
			host.GridDelete("gInspResult", "CANC");
			Assert.DoesNotContain("CANC", Keys(host, "gInspResult"));
			// CANC is removed from the store as well as the grid: loading it by key finds no data.
			Assert.True(new InspectionResult { Code = "CANC" }.LoadByKey().IsNoDataFound);

			// Ticking a row and pressing Select returns to the group page with that code in
			// ebInspResult.
			host.Tick("gInspResult", "VIOL");
			host.Press("btnSelect");
			Assert.EndsWith("/PlanInspectionRecordResultGroup.aspx", host.View);
			Assert.Equal("VIOL", host.Value("ebInspResult"));
		}

		[Fact]
		public void TheResultCodePopupListsTheCodesOfAllTheTypesGroupsPastALinkWhoseCodeIsGone()
		{
			// SITE2 gets two groups of its own; the first links a code that no longer exists before PASS
			foreach (int[] codes in new[] { new[] { 999, 2 }, new[] { 4 } })
			{
				// Each group's name carries the first code linked to it, which keeps the two names
				// distinct.
				FilterGroup group = new FilterGroup { Name = "Second site codes " + codes[0], GroupType = CDRFilterCodeGroupType.PlanningInspectionCode };
				// Both groups are bound to the inspection type whose key is 5.
				group.InspectionType.PrimaryKey = 5;
				Assert.True(group.Add().IsSuccess);
				foreach (int code in codes)
				{
					InspectionResultGroupLink link = new InspectionResultGroupLink { FilterGroup = group };
					// Links are added in the order given, so the first group links 999 before 2.
					link.InspectionResult.PrimaryKey = code;
					Assert.True(link.Add().IsSuccess);
				}
			}
			AppletHost host = OpenGroup("inspector", Site.NewAssignedInspection("SITE2"), Site.NewAssignedInspection("SITE2"));
			host.Press("ebInspResult");
			// The popup does not stop at the missing code. It lists two codes, one for each
			// remaining link across both groups.
			Assert.Equal(new object[] { "PASS", "REINSP" }, Keys(host, "gInspResult"));
		}
	}
}

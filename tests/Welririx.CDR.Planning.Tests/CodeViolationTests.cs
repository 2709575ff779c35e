/*
 * Drives the inspection viewer's code-violation and event-log tabs through an AppletHost. The host
 * opens an applet as a signed-in user, picks tabs, sets values, presses controls, and reads back
 * grids, view paths and messages. Each test builds its own host, and most open a fresh inspection,
 * so the rows they assert are only the ones they add. Order matters within a test: a tab must be
 * picked before its grid is read. A grid add or edit moves the host to a recording page until a
 * save-and-close returns it to the viewer.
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
	/// <summary>The code-violation grid, recording and editing violations, their status and the event
	/// log, contained in the viewer's tabs, through the runtime.</summary>
	public class CodeViolationTests
	{
		/// <summary>
		/// Id of the violations grid on the viewer's tab, passed to GridAdd, GridEdit, Tick,
		/// GridDelete and Find alike.
		/// </summary>
		private const string Grid = "gInspCodeViols";

		// The viewer of a SITE inspection of PA-1001 of its own (code violation group BLDG), on the tab.
		private static AppletHost ViewerOfNewInspection(string tab)
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			// A new inspection is made on each call, so callers never share violation rows or log
			// lines.
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", Site.NewInspection("SITE").InspectionKey);
			host.PickTab("tpApplInfo", tab);
			return host;
		}

		private static string[] Column(AppletHost host, string grid, string column)
		{
			// Convert.ToString turns a null cell into an empty string, so every column compares as
			// text in row order whatever the cell type.
			return host.Grid(grid).Rows.Select(r => Convert.ToString(r.Cells[column].Value)).ToArray();
		}

		// Records the ticked codes at the location with the status.
		private static void Record(AppletHost host, string location, params string[] codes)
		{
			// Ticking selects the search rows whose keys are the codes; btnSave then records one
			// violation per ticked code.
			host.Tick("gdSearch", codes);
			// The status is always OPEN here, the value the update-status test later replaces.
			host.SetValue("ebViolatedStatus", "OPEN");
			host.SetValue("ebViolatedLocation", location);
			host.Press("btnSave");
		}

		[Fact]
		public void TheTabListsTheInspectionsViolationsAndTheClerkMayNotChangeThem()
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			// Inspection 3 already holds two violations, which must be listed in grid order.
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", 3);
			host.PickTab("tpApplInfo", "tabPage5");
			Assert.Equal(new[] { "B-101", "B-102" }, Column(host, Grid, "gcCodeViolCode"));
			Assert.Equal(new[] { "Front gate", "East wall" }, Column(host, Grid, "gcCodeViolLocation"));
			// In the cast, Grid names the control type, while the argument Grid is the string
			// constant; C# resolves each by its context.
			Assert.True(((Grid)host.Find(Grid)).CanAdd);

			// Reassigning host starts a new session for the clerk, who views inspection 2.
			host = new AppletHost(Site.Root(), "clerk");
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", 2);
			host.PickTab("tpApplInfo", "tabPage5");
			Grid grid = (Grid)host.Find(Grid);
			Assert.True(grid.Visible);
			// All three rights must be off, so any one left on fails the test.
			Assert.False(grid.CanAdd || grid.CanEdit || grid.CanDelete);
			Assert.False(host.Find("lblUpdateStatus").Visible);
		}

		[Fact]
		public void TheSearchListsTheCodesOfEveryGroupOfTheTypeAndEffectiveOnlyTheCurrentOnes()
		{
			// SITE2 is linked to BLDG (B-101, B-102), and to ZON (Z-201) until 2020
			foreach (int group in new[] { 2, 3 })
			{
				// Links type 5 to groups 2 and 3; only the group-3 link gets an expiry, so it is
				// the one the effective-only filter drops.
				InspectionTypeCodeViolationGroup link = new InspectionTypeCodeViolationGroup();
				link.InspectionType.PrimaryKey = 5;
				link.CodeViolationGroup.PrimaryKey = group;
				if (group == 3)
				{
					link.ExpireDate = new DateTime(2020, 1, 1);
				}
				// A failed link would leave the search below short of codes, so each Add is
				// asserted.
				Assert.True(link.Add().IsSuccess);
			}
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", Site.NewInspection("SITE2").InspectionKey);
			host.PickTab("tpApplInfo", "tabPage5");
			host.GridAdd(Grid);
			// Without the filter, the expired link still contributes Z-201.
			Assert.Equal(new object[] { "B-101", "B-102", "Z-201" }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
			// The checkbox takes effect only when btnSearch reruns the search.
			host.SetValue("ckEffectiveOnly", true);
			host.Press("btnSearch");
			Assert.Equal(new object[] { "B-101", "B-102" }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
		}

		[Fact]
		public void RecordingAddsEveryTickedCodeOnceAndRefusesAnotherAtTheSameLocation()
		{
			AppletHost host = ViewerOfNewInspection("tabPage5");
			host.GridAdd(Grid);
			// GridAdd moves the host from the viewer to the recording page.
			Assert.EndsWith("/PlanInspRecordCodeViolations.aspx", host.View);
			Assert.Equal(new object[] { "B-101", "B-102" }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
			// With % matching any run of characters, B-1%2 matches B-102 but not B-101.
			host.SetValue("ebCodeViol", "B-1%2");
			host.Press("btnSearch");
			Assert.Equal(new object[] { "B-102" }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
			// Clearing the filter and searching again restores both rows before the ticks below.
			host.SetValue("ebCodeViol", "");
			host.Press("btnSearch");

			// Saving with nothing ticked is refused with a message.
			host.Press("btnSave");
			Assert.Contains("Please select one row in the grid.", host.Messages);
			Record(host, "Gate", "B-101", "B-102");
			Assert.Equal(new[] { "B-101", "B-102" }, Column(host, "gdCodeViolation", "gcSavedCodeViol"));
			// Repeating a code at the same location is refused; the check is per code and
			// location, since Shed accepts B-101 below.
			Record(host, "Gate", "B-101");
			Assert.Contains("This code violation is already recorded at this location.", host.Messages);
			host.Tick("gdSearch", "B-101");
			host.SetValue("ebViolatedLocation", "Shed");
			// btnSaveClose records and returns to the viewer, whose grid then holds all three
			// rows.
			host.Press("btnSaveClose");
			Assert.EndsWith("/PlanInspectionViewer.aspx", host.View);
			Assert.Equal(new[] { "Gate", "Gate", "Shed" }, Column(host, Grid, "gcCodeViolLocation"));

			// edit: a code and location already present is refused, another location is saved
			object shed = host.Grid(Grid).Rows.Last().Key;
			// The Shed row's key is taken before the edit and still identifies the row after its
			// location becomes Roof.
			host.GridEdit(Grid, shed);
			Assert.EndsWith("/PlanInspCodeViolation.aspx", host.View);
			// Gate already holds B-101, so moving this B-101 there is refused with the edit page's
			// own wording.
			host.SetValue("ebLocation", "Gate");
			host.Press("btnSave");
			Assert.Contains("Location or Violation is already present for 'B-101'", host.Messages);
			host.SetValue("ebLocation", "Roof");
			host.Press("btnSave");
			Assert.Equal(new[] { "Gate", "Gate", "Roof" }, Column(host, Grid, "gcCodeViolLocation"));

			// Another row is ticked first, but GridDelete is given the Shed key, and the count of
			// two shows that one row went.
			host.Tick(Grid, host.Grid(Grid).Rows[0].Key);
			host.GridDelete(Grid, shed);
			// Arguments[0] is the inspection key the viewer was opened with, so the count comes
			// from stored data rather than the grid.
			Assert.Equal(2, Site.Reloaded((int)host.Current.Arguments[0]).InspectionCodeViolations.Count);
			// Leaving and picking the tab again re-reads the grid, so the delete must hold after a
			// refill.
			host.PickTab("tpApplInfo", "tabPage1");
			host.PickTab("tpApplInfo", "tabPage5");
			Assert.Equal(2, host.Grid(Grid).Rows.Count);
		}

		[Fact]
		public void UpdateStatusWritesTheStatusDateAndCommentToEveryTickedRow()
		{
			AppletHost host = ViewerOfNewInspection("tabPage5");
			host.GridAdd(Grid);
			Record(host, "Gate", "B-101", "B-102");
			// btnClose leaves the recording page without a further save.
			host.Press("btnClose");
			// Update status with no ticked row is refused before its page opens.
			host.Press("lblUpdateStatus");
			Assert.Contains("Please select one row in the grid.", host.Messages);

			// Ticking every row key makes the update apply to both violations at once.
			host.Tick(Grid, host.Grid(Grid).Rows.Select(r => r.Key).ToArray());
			host.Press("lblUpdateStatus");
			Assert.EndsWith("/UpdatePlanCodeViolationStatus.aspx", host.View);
			host.SetValue("ebStatus", "CORR");
			host.SetValue("ebViolatedStatusDateTime", "2026-12-15");
			host.SetValue("ebCVComments", "Corrected on re-visit.");
			host.Press("btnSave");
			Assert.Equal(new[] { "CORR", "CORR" }, Column(host, Grid, "gcCodeViolStatus"));
			// The date typed as text must come back as a DateTime cell value with no time part.
			Assert.All(host.Grid(Grid).Rows, r => Assert.Equal(new DateTime(2026, 12, 15), r.Cells["gcCodeViolStatusDateTime"].Value));
			Assert.Equal(new[] { "Corrected on re-visit.", "Corrected on re-visit." }, Column(host, Grid, "gcCodeViolComments"));
		}

		[Fact]
		public void TheLogTabAddsChangesAndDeletesLines()
		{
			AppletHost host = ViewerOfNewInspection("tabPage7");
			// A new inspection starts with no log lines.
			Assert.Empty(host.Grid("gEventLog").Rows);
			host.GridAdd("gEventLog");
			Assert.EndsWith("/PlanInspLogGridUpdate.aspx", host.View);
			host.SetValue("ebLogType", "Travel");
			// Total time is read back as text, so the edit below expects the string 0.75.
			host.SetValue("ebTotalTime", "0.5");
			host.SetValue("ebStartedBy", "INSP01");
			host.Press("btnSave");
			Assert.Equal(new[] { "Travel" }, Column(host, "gEventLog", "gdLogType"));
			Assert.Equal(new[] { "INSP01" }, Column(host, "gEventLog", "gdStartedBy"));

			object line = host.Grid("gEventLog").Rows[0].Key;
			host.GridEdit("gEventLog", line);
			host.SetValue("ebTotalTime", "0.75");
			host.Press("btnSave");
			Assert.Equal(new[] { "0.75" }, Column(host, "gEventLog", "gdTotalTime"));

			// Deleting the only line by its key empties the grid again.
			host.GridDelete("gEventLog", line);
			Assert.Empty(host.Grid("gEventLog").Rows);
		}
	}
}

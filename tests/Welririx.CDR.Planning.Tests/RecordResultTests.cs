/*
 * Tests the record-result search and the page that records one inspection's result. Search opens
 * the search applet and runs it with button1, so its grid is filled. RecordPage then ticks one row
 * and opens the record page with button2, checking that the page shows that inspection's number.
 * Each test creates its own assigned inspection and checks what was saved by reloading it through
 * Site.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.Resources;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The record-result search and recording one inspection's result, through the runtime.</summary>
	public class RecordResultTests
	{

		private static AppletHost Search()
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionRecordResultSearchApplet");
			host.Press("button1");
			return host;
		}

		// The record page of the inspection, opened from the search.
		private static AppletHost RecordPage(int key)
		{
			AppletHost host = Search();
			host.Tick("gPlanInspections", key);
			host.Press("button2");
			Assert.EndsWith("/PlanInspectionRecordResult.aspx", host.View);
			// ebInspectionNo shows the key as text, so it is compared with key.ToString().
			Assert.Equal(key.ToString(), host.Value("ebInspectionNo"));
			return host;
		}

		[Fact]
		public void TheSearchListsTheUsersInspectionsWithoutAResult()
		{
			int key = Site.NewAssignedInspection("SITE");
			AppletHost host = Search();
			object[] keys = host.Grid("gPlanInspections").Rows.Select(r => r.Key).ToArray();
			Assert.Contains(key, keys);
			Assert.DoesNotContain(3, keys);
			Assert.DoesNotContain(4, keys);
			// Every listed row is reloaded and must have a blank result and INSP01 as its
			// assignee.
			Assert.All(keys.Cast<int>(), k => Assert.True(Site.Reloaded(k).InspectionResult.Code.Trim() == "" && Site.Reloaded(k).AssignedTo.EmployeeID == "INSP01"));
			// With nothing ticked, button2 refuses with a message instead of opening a page.
			host.Press("button2");
			Assert.Contains("No inspections are selected in the grid.", host.Messages);

			// the record page opened for one ticked row moves through the search's rows
			host.Tick("gPlanInspections", keys[0]);
			host.Press("button2");
			// A second press of button2, on the record page, moves to the next row of the search,
			// keys[1].
			host.Press("button2");
			Assert.Equal(keys[1].ToString(), host.Value("ebInspectionNo"));
		}

		[Fact]
		public void NextToAnInspectionTheUserMayNotRecordDisablesTheSaveButtons()
		{
			// the clerk may record SITE results of OPEN applications (PA-1001), not of CLOSED ones (PA-1003)
			int open = Site.NewInspection("SITE", i => i.AssignedTo.EmployeeID = "CLERK01").InspectionKey;
			// The same type on PA-1003, created after open. Its higher key makes it the row the
			// next step reaches.
			int closed = Site.NewInspection("SITE", i => i.AssignedTo.EmployeeID = "CLERK01", "PA-1003").InspectionKey;
			AppletHost host = new AppletHost(Site.Root(), "clerk");
			host.Open("Welririx.CDR.Planning.PlanInspectionRecordResultSearchApplet");
			host.Press("button1");
			host.Tick("gPlanInspections", open);
			host.Press("button2");
			// btnAssignInspection is the record page's save button, and it is enabled for the
			// inspection the clerk may record.
			Assert.True(((System.Web.UI.WebControls.WebControl)host.Find("btnAssignInspection")).Enabled);
			// button2 moves on to the next inspection of the search, where the save must be
			// disabled.
			host.Press("button2");
			Assert.Equal(closed.ToString(), host.Value("ebInspectionNo"));
			Assert.False(((System.Web.UI.WebControls.WebControl)host.Find("btnAssignInspection")).Enabled);
		}

		[Fact]
		public void SaveRecordsTheResultAndRefusesACodeOrInspectorNotAllowed()
		{
			int key = Site.NewAssignedInspection("SITE");
			AppletHost host = RecordPage(key);
			// COMPLY is refused as this inspection's result code, and CLERK01 is refused as its
			// inspector. Neither attempt stores anything.
			host.SetValue("ebInspectionResult", "COMPLY");
			host.Press("btnAssignInspection");
			Assert.Contains("Invalid Inspection Result", host.Messages);
			host.SetValue("ebInspectionResult", "PASS");
			host.SetValue("ebInspBy", "CLERK01");
			host.Press("btnAssignInspection");
			Assert.Contains("Invalid Inspector", host.Messages);
			Assert.Equal("", Site.Reloaded(key).InspectionResult.Code.Trim());

			host.SetValue("ebInspBy", "INSP01");
			host.SetValue("ebReviewStartedDate", "2026-12-14 09:00");
			host.SetValue("ebReviewComplDate", "2026-12-14 10:30");
			// The text 1.5 is read back as the decimal 1.5m, and the completion date as 10:30 on
			// that day.
			host.SetValue("ebInspHrs", "1.5");
			host.Press("btnAssignInspection");
			Assert.Contains("The inspection result has been recorded.", host.Messages);
			IInspection recorded = Site.Reloaded(key);
			Assert.Equal("PASS", recorded.InspectionResult.Code);
			Assert.Equal("INSP01", recorded.InspectedBy.EmployeeID);
			Assert.Equal(1.5m, recorded.InspectionHours);
			Assert.Equal(new DateTime(2026, 12, 14, 10, 30, 0), recorded.CompletedDateTime);

			// Save-and-close returns to the search, which no longer lists the resulted inspection.
			host.Press("btnSaveClose");
			Assert.EndsWith("/PlanInspectionRecordResultSearch.ascx", host.View);
			Assert.DoesNotContain(key, host.Grid("gPlanInspections").Rows.Select(r => r.Key));
		}

		[Fact]
		public void AResultAskingForAReInspectionAddsItToTheApplication()
		{
			int key = Site.NewAssignedInspection("SITE");
			AppletHost host = RecordPage(key);
			// NOACC asks for a re-inspection, so saving goes to the re-inspection page first.
			host.SetValue("ebInspectionResult", "NOACC");
			host.Press("btnAssignInspection");
			Assert.EndsWith("/PlanReInspection.aspx", host.View);
			// The assignee box starts with the current inspection's assignee.
			Assert.Equal("INSP01", host.Value("EBAssignedTo"));
			host.SetValue("EBAssignedTo", "CLERK01");
			host.Press("btnOK");
			// A refused assignee keeps the page open, so the values can be changed and OK pressed
			// again.
			Assert.Contains("The assigned employee is not an inspector", host.Messages);
			host.SetValue("EBAssignedTo", "INSP02");
			host.SetValue("EBScheduledDateTime", "2026-12-28 09:00");
			host.Press("btnOK");
			Assert.EndsWith("/PlanInspectionRecordResult.aspx", host.View);

			Assert.Equal("NOACC", Site.Reloaded(key).InspectionResult.Code);
			// The re-inspection is the only inspection on the application with a key above the
			// original's.
			IInspection reInspection = Site.Reloaded(key).PlanningApplication.Inspections.Cast<IInspection>().Single(i => i.InspectionKey > key);
			Assert.Equal("SITE", reInspection.InspectionType.Code);
			Assert.Equal(new DateTime(2026, 12, 28, 9, 0, 0), reInspection.ScheduledDateTime);
			Assert.Equal("INSP02", reInspection.AssignedTo.EmployeeID);
			// Assigning the re-inspection leaves the original inspection's assignee as it was.
			Assert.Equal("INSP01", Site.Reloaded(key).AssignedTo.EmployeeID);
		}

		[Fact]
		public void AViolationResultGivesTheOpenViolationsTheAutomaticOrTheEnteredStatus()
		{
			int automatic = Site.NewAssignedInspection("SITE", "OPEN");
			AppletHost host = RecordPage(automatic);
			// The code-violation tab is picked first, so its grid can be read after the save.
			host.PickTab("tpResultInfo", "tpgCodeViolations");
			host.SetValue("ebInspectionResult", "VIOLC");
			host.Press("btnAssignInspection");
			Assert.Contains("The inspection result has been recorded.", host.Messages);
			// VIOLC gives the open violation CORR without any extra page, both in the store and in
			// the grid.
			Assert.Equal("CORR", Site.Reloaded(automatic).InspectionCodeViolations.Cast<IInspectionCodeViolation>().Single().ViolationStatus.Code);
			Assert.Equal("CORR", host.Grid("gInspCodeViols").Rows.Single().Cells["gcCodeViolStatus"].Value);

			int entered = Site.NewAssignedInspection("SITE", "OPEN");
			host = RecordPage(entered);
			host.SetValue("ebInspectionResult", "VIOL");
			host.Press("btnAssignInspection");
			// VIOL instead asks for the compliance page, and the status and date entered there are
			// written to the violation.
			Assert.EndsWith("/PlanComplianceInfo.aspx", host.View);
			host.SetValue("EBViolationStatus", "COMP");
			host.SetValue("EBStatusDateTime", "2026-12-15");
			host.Press("btnOK");
			IInspectionCodeViolation violation = Site.Reloaded(entered).InspectionCodeViolations.Cast<IInspectionCodeViolation>().Single();
			Assert.Equal("COMP", violation.ViolationStatus.Code);
			Assert.Equal(new DateTime(2026, 12, 15), violation.StatusDateTime);
			Assert.Equal("VIOL", Site.Reloaded(entered).InspectionResult.Code);
		}
	}
}

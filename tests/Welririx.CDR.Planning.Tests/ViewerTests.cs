/*
 * Opens the inspection viewer on one inspection, either directly by key or by zooming from a
 * search grid. The tests cover editing and updating, moving through the rows of the caller's grid,
 * which tabs show for each user, the inspection-detail type popup, and the same-trip lookup.
 * NewSiteInspection gives each editing test an inspection of its own with a schedule, and reloads
 * confirm what was saved.
 */
using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The inspection viewer and the popups it opens, through the runtime.</summary>
	public class ViewerTests
	{
		private const string Viewer = "Welririx.CDR.Planning.PlanInspectionViewerApplet";

		// A SITE inspection of PA-1001 of its own, scheduled on a Monday.
		private static IInspection NewSiteInspection()
		{
			return Site.NewInspection("SITE", i => i.ScheduledDateTime = new DateTime(2026, 12, 21, 9, 0, 0));
		}

		private static AppletHost OpenViewer(string user, int key)
		{
			AppletHost host = new AppletHost(Site.Root(), user);
			Assert.True(host.Open(Viewer, key).IsSuccess);
			Assert.EndsWith("/PlanInspectionViewer.aspx", host.View);
			return host;
		}

		[Fact]
		public void EditAndUpdateSavesTheChangesAndARefusedDateSavesNothing()
		{
			int key = NewSiteInspection().InspectionKey;
			AppletHost host = OpenViewer("inspector", key);
			Assert.Equal("SITE", host.Value("ebInspType"));
			// The schedule box shows only the date part.
			Assert.Equal("2026-12-21", host.Value("ebInspSched"));

			host.Press("btEdit");
			// Only the date is typed, and the 09:00 time of day is kept on update.
			host.SetValue("ebInspSched", "2026-12-22");
			host.SetValue("htmlcComments", "Gate code 1234.");
			host.Press("btUpdate");
			Assert.Equal(new DateTime(2026, 12, 22, 9, 0, 0), Site.Reloaded(key).ScheduledDateTime);
			Assert.Equal("Gate code 1234.", Site.Reloaded(key).Comments);

			host.Press("btEdit");
			// 26 December 2026 is a Saturday. The update is refused, and the stored schedule stays
			// on the 22nd.
			host.SetValue("ebInspSched", "2026-12-26");
			host.Press("btUpdate");
			Assert.Contains("SITE cannot be scheduled.", host.Messages);
			Assert.Equal(new DateTime(2026, 12, 22, 9, 0, 0), Site.Reloaded(key).ScheduledDateTime);
		}

		[Fact]
		public void NextAndPreviousMoveThroughTheGridTheViewerWasOpenedFrom()
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.SearchPlanInspectionsApplet");
			host.SetValue("ebInspType", "ZONE");
			host.Press("btnSearch");
			// Zooming on row 4 through its APPROJINSPKEY column ties the viewer to the ZONE search
			// rows. btNext therefore goes from 4 to 7 and then reports the end of the list.
			host.Zoom("gPlanInspections", 4, "APPROJINSPKEY");
			Assert.Equal("4", host.Value("ebInspNo"));
			host.Press("btNext");
			Assert.Equal("7", host.Value("ebInspNo"));
			Assert.Equal("INSP02", host.Value("ebInspAssignedTo"));
			host.Press("btNext");
			Assert.Contains("This is the last record of the list.", host.Messages);
			host.Press("btPrevious");
			Assert.Equal("4", host.Value("ebInspNo"));
		}

		[Fact]
		public void TabsFollowTheUsersAccessPathsAndEditNeedsTheUpdateRight()
		{
			AppletHost host = OpenViewer("clerk", 2);
			// As the clerk on inspection 2, only some tabs are visible, and Edit is refused with a
			// message.
			Assert.True(host.Find("tabPage1").Visible);
			Assert.True(host.Find("tabHistory").Visible);
			Assert.False(host.Find("tabPage2").Visible);
			Assert.False(host.Find("tpgApplicationDetailsPage").Visible);
			Assert.False(host.Find("tabPageHidden").Visible);
			host.Press("btEdit");
			Assert.Contains("You do not have access to edit this inspection.", host.Messages);

			// On inspection 3 the clerk gets the hidden tab with its no-access control in place of
			// tabPage1.
			host = OpenViewer("clerk", 3);
			Assert.False(host.Find("tabPage1").Visible);
			Assert.True(host.Find("tabPageHidden").Visible);
			Assert.NotNull(host.Find("PlanInspectionNoAccessTab"));
		}

		[Fact]
		public void TheDetailTypePopupAddsTheChosenTypeOnceAndDeletesNeedTheTypesRight()
		{
			int key = NewSiteInspection().InspectionKey;
			AppletHost host = OpenViewer("inspector", key);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			// The same type, keyed 3, is picked twice, and the grid below must still hold one
			// Drainage row.
			for (int i = 0; i < 2; i++)
			{
				host.GridAdd("gridInspectionDetails");
				Assert.EndsWith("/PlanInspectionDetailsPopup.aspx", host.View);
				Assert.Equal(new object[] { 3, 2 }, host.Grid("InspectionDetailTypeGrid").Rows.Select(r => r.Key).ToArray());
				// The popup lists types keyed 3 and 2, whose gridColumn3 values are 2 and 1.
				Assert.Equal(new object[] { 2, 1 }, host.Grid("InspectionDetailTypeGrid").Rows.Select(r => r.Cells["gridColumn3"].Value).ToArray());
				host.GridSelect("InspectionDetailTypeGrid", 3);
				host.Press("NavBarSelectButton");
			}
			Assert.Equal(new[] { "Drainage" }, host.Grid("gridInspectionDetails").Rows.Select(r => r.Cells["gridColumn1"].Value).ToArray());

			host = OpenViewer("clerk", key);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			host.GridDelete("gridInspectionDetails", host.Grid("gridInspectionDetails").Rows[0].Key);
			// The clerk lacks the delete right for the Drainage type, so the detail stays stored.
			Assert.Contains("User does not have access to delete Drainage inspection details.", host.Messages);
			Assert.Single(Site.Reloaded(key).InspectionDetails.Cast<IInspectionDetail>());

			// each row's Delete deletes that row alone; one whose delete fails says why and stays
			host = OpenViewer("inspector", 2);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			host.Tick("gridInspectionDetails", 21);
			// Row 21 is ticked, but the Delete of row 20 acts on 20 alone. That delete fails
			// because 20 is referenced, and both rows stay.
			host.GridDelete("gridInspectionDetails", 20);
			Assert.Contains("InspectionDetail #20 is still referenced.", host.Messages);
			Assert.Equal(new object[] { 20, 21 }, host.Grid("gridInspectionDetails").Rows.Select(r => r.Key).ToArray());
			host = OpenViewer("inspector", key);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			// The inspector may delete the Drainage detail, which leaves the inspection with none.
			host.GridDelete("gridInspectionDetails", host.Grid("gridInspectionDetails").Rows[0].Key);
			Assert.Empty(Site.Reloaded(key).InspectionDetails.Cast<IInspectionDetail>());
		}

		[Fact]
		public void TheSameTripLookupFillsTheBoxWithThePickedInspection()
		{
			int key = NewSiteInspection().InspectionKey;
			AppletHost host = OpenViewer("inspector", key);
			host.PickTab("tpApplInfo", "tabPage4");
			host.Press("btEdit");
			// Edit mode comes first. The lookup's key range 4 to 5 finds both inspections, and
			// picking 5 fills the box, which btUpdate then saves as the same-trip inspection.
			host.Press("ebInspSameTripInsp");
			Assert.EndsWith("/PlanInspectionPopup.ascx", host.View);
			host.SetValue("srInspNo_From", "4");
			host.SetValue("srInspNo_To", "5");
			host.Press("btnSearch");
			Assert.Equal(new object[] { 4, 5 }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
			host.Tick("gdSearch", 5);
			host.Press("btnSelect");
			Assert.Equal("5", host.Value("ebInspSameTripInsp"));
			host.Press("btUpdate");
			Assert.Equal(5, Site.Reloaded(key).SameTripInspection.InspectionKey);
		}
	}
}

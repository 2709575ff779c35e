/*
 * Tests the inspection detail viewer, reached by zooming from the viewer's details tab or opened
 * directly by detail key, and the detail log applet. NewInspectionWithDetails builds the data the
 * first two tests walk through. It returns three keys: the inspection at index 0, then its Soil
 * test and Drainage details at 1 and 2 in creation order, which Next and Previous follow. Comments
 * reads a detail back from storage, so a save is checked apart from what the page shows. Details
 * 20 and 21 are existing rows used for the rights and log checks.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The inspection detail viewer and the detail log, through the runtime.</summary>
	public class DetailTests
	{
		private const string DetailViewer = "Welririx.CDR.Planning.PlanInspectionViewerDetailApplet";

		// A SITE inspection of PA-1001 of its own with a Soil test (type 2) and a Drainage (type 3) detail.
		private static int[] NewInspectionWithDetails()
		{
			IInspection inspection = Site.NewInspection("SITE", i => i.ScheduledDateTime = new DateTime(2026, 12, 21, 9, 0, 0));
			int[] keys = new int[3];
			keys[0] = inspection.InspectionKey;
			for (int i = 1; i <= 2; i++)
			{
				IInspectionDetail detail = ServerApplication.NewComponent<IInspectionDetail>(Site.Inspector);
				detail.Inspection.InspectionKey = inspection.InspectionKey;
				// The type key is i + 1, so index 1 gets type 2 and index 2 gets type 3.
				detail.InspectionDetailType.InspectionDetailTypeKey = i + 1;
				Assert.True(detail.Add().IsSuccess);
				keys[i] = detail.InspectionDetailKey;
			}
			return keys;
		}

		private static string Comments(int detailKey)
		{
			IInspectionDetail detail = ServerApplication.NewComponent<IInspectionDetail>(Site.Inspector);
			detail.InspectionDetailKey = detailKey;
			detail.LoadByKey();
			// The cast to InspectionDetail is needed to read Comments through the concrete class.
			return ((InspectionDetail)detail).Comments;
		}

		[Fact]
		public void TheDetailOpenedFromTheViewerIsEditedSavedAndTheViewerShowsIt()
		{
			int[] keys = NewInspectionWithDetails();
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", keys[0]);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			// Zooming on the gcKey cell of the Soil test row opens the detail viewer on that
			// detail.
			host.Zoom("gridInspectionDetails", keys[1], "gcKey");
			Assert.EndsWith("/PlanInspectionViewerDetail.aspx", host.View);
			Assert.Empty(host.Messages);
			Assert.Equal("Soil test", host.Value("ebDetailType"));
			Assert.Equal(keys[0].ToString(), host.Value("ebInspNo"));

			// The comments sit on their own tab and must be put in edit mode before a value is
			// set.
			host.PickTab("tpViewerDetail", "tbComment");
			host.Press("btEdit");
			host.SetValue("hcComments", "Sample sent to the lab.");
			// btnSave keeps the page open; the stored text is checked by a fresh load.
			host.Press("btnSave");
			Assert.Empty(host.Messages);
			Assert.Equal("Sample sent to the lab.", Comments(keys[1]));

			host.SetValue("hcComments", "Lab says: clay.");
			// btnSaveClose saves the second text and returns to the viewer, whose details grid
			// already shows it.
			host.Press("btnSaveClose");
			Assert.EndsWith("/PlanInspectionViewer.aspx", host.View);
			Assert.Equal("Lab says: clay.", host.Grid("gridInspectionDetails").Rows.First(r => (int)r.Key == keys[1]).Cells["gcComments"].Value);
		}

		[Fact]
		public void NextAndPreviousMoveThroughTheInspectionsDetails()
		{
			int[] keys = NewInspectionWithDetails();
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionViewerApplet", keys[0]);
			host.PickTab("tpApplInfo", "tpgInspectionDetailsPage");
			host.Zoom("gridInspectionDetails", keys[1], "gcKey");
			// From the first detail, Next reaches the second; a further Next stays put with a
			// last-record message, and Previous goes back.
			host.Press("btNext");
			Assert.Equal(keys[2].ToString(), host.Value("ebDetailNo"));
			Assert.Equal("Drainage", host.Value("ebDetailType"));
			host.Press("btNext");
			Assert.Contains("This is the last record of the list.", host.Messages);
			host.Press("btPrevious");
			Assert.Equal("Soil test", host.Value("ebDetailType"));
		}

		[Fact]
		public void WithoutTheDetailStatusPathTheCommentsAreHiddenAndSaveIsRefused()
		{
			AppletHost host = new AppletHost(Site.Root(), "clerk");
			host.Open(DetailViewer, 20);
			Assert.Empty(host.Messages);
			// As clerk, both save buttons are disabled.
			Assert.False(((WebControl)host.Find("btnSave")).Enabled);
			Assert.False(((WebControl)host.Find("btnSaveClose")).Enabled);
			host.PickTab("tpViewerDetail", "tbComment");
			Assert.False(host.Find("hcComments").Visible);
			host.Press("btEdit");
			host.SetValue("hcComments", "Changed by the clerk.");
			// Save is pressed anyway, and the stored text must stay as it was.
			host.Press("btnSave");
			Assert.Equal("Soil sample taken.", Comments(20));

			host = new AppletHost(Site.Root(), "inspector");
			host.Open(DetailViewer, 20);
			// The inspector opening the same detail gets save enabled, so the difference comes
			// from the user's rights.
			Assert.True(((WebControl)host.Find("btnSave")).Enabled);
		}

		[Fact]
		public void TheDetailLogListsTheDetailsChangeLinesOnly()
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionDetailLogApplet", 20);
			Assert.EndsWith("/PlanInspectionDetailLog.aspx", host.View);
			Assert.Equal("Soil test", host.Value("ebDescription"));
			GridState log = host.Grid("gDetailsLog");
			// Log lines come in order, with the action text in gridColumn3, the user in
			// gridColumn2 and the time in gridColumn1.
			Assert.Equal(new object[] { "Detail added", "Comments changed to: Soil sample taken.", "Detail reviewed" }, log.Rows.Select(r => r.Cells["gridColumn3"].Value).ToArray());
			Assert.Equal(new object[] { "INSP01", "INSP01", "CLERK01" }, log.Rows.Select(r => r.Cells["gridColumn2"].Value).ToArray());
			Assert.Equal(new DateTime(2026, 12, 15, 14, 5, 0), log.Rows[2].Cells["gridColumn1"].Value);

			// Opening detail 21 on the same host replaces the page; that detail has no change
			// lines.
			host.Open("Welririx.CDR.Planning.PlanInspectionDetailLogApplet", 21);
			Assert.Equal("Photos", host.Value("ebDescription"));
			Assert.Empty(host.Grid("gDetailsLog").Rows);
		}
	}
}

/*
 * Drives the inspection search applet as the inspector. The tests cover searching by type or for
 * unresulted rows, deleting one row through a confirmation page, the type popup, and opening
 * another module's applet. A test that deletes removes only an inspection it created itself, so
 * the other rows it checks stay in place.
 */
using System;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

// The stand-in database is one per process: tests that change it do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The applet runtime as the host drives it: open an applet by moniker, set control values, press buttons.</summary>
	public class RuntimeTests
	{
		private const string Search = "Welririx.CDR.Planning.SearchPlanInspectionsApplet";

		private static AppletHost OpenSearch()
		{
			AppletHost host = new AppletHost(Site.Root(), "inspector");
			Assert.True(host.Open(Search).IsSuccess);
			Assert.EndsWith("/SearchPlanInspections.ascx", host.View);
			return host;
		}

		/// <summary>
		/// Returns the grid's row keys as ints, in display order.
		/// </summary>
		private static int[] Keys(AppletHost host)
		{
			return host.Grid("gPlanInspections").Rows.Select(r => (int)r.Key).ToArray();
		}

		[Fact]
		public void SearchByTypeThenDeleteOneRowAfterConfirming()
		{
			// a SITE inspection of its own, so that deleting it leaves the seed data to the other tests
			int key = Site.NewInspection("SITE").InspectionKey;
			AppletHost host = OpenSearch();

			// Delete before any search or tick is refused with the one-row message.
			host.Press("btnDelete");
			Assert.Contains("Please select one row in the grid.", host.Messages);

			host.SetValue("ebInspType", "SITE");
			host.Press("btnSearch");
			Assert.Contains(key, Keys(host));
			// Every row found must hold SITE in its INSPTYPE cell.
			Assert.All(host.Grid("gPlanInspections").Rows, r => Assert.Equal("SITE", r.Cells["INSPTYPE"].Value));
			host.SetValue("ebInspType", "");
			host.SetValue("cbNoResultRecorded", true);
			host.Press("btnSearch");
			// Only keys up to 7, plus the new key, are compared. Inspections other tests create
			// therefore do not change the expected list 2, 4, 5, 6, key.
			Assert.Equal(new[] { 2, 4, 5, 6, key }, Keys(host).Where(k => k <= 7 || k == key));

			host.Tick("gPlanInspections", key);
			host.Press("btnDelete");
			Assert.EndsWith("/PlanInspectionDeleteConfirm.aspx", host.View);
			// The confirmation label starts with two spaces.
			Assert.Equal("  Delete Inspection # " + key + "?", ((Label)host.Find("lblPlanDeleteConfirm")).Text);

			// Confirming deletes the inspection and returns to the refreshed search: the deleted
			// row is gone and row 2 stays.
			host.Press("tbPlanDeleteConfirm");
			Assert.EndsWith("/SearchPlanInspections.ascx", host.View);
			Assert.Contains("Inspection # " + key + " has been deleted.", host.Messages);
			Assert.DoesNotContain(key, Keys(host));
			Assert.Contains(2, Keys(host));
		}

		[Fact]
		public void CancelClosesTheModalPageOnlyAndDeletesNothing()
		{
			AppletHost host = OpenSearch();
			host.Press("btnSearch");
			host.Tick("gPlanInspections", 2);
			host.Press("btnDelete");
			// Cancel closes only the confirmation page. The search applet stays open, and row 2 is
			// still found afterwards.
			host.Press("btnCancel");
			Assert.EndsWith("/SearchPlanInspections.ascx", host.View);
			Assert.True(host.Current.IsOpen);
			host.Press("btnSearch");
			Assert.Contains(2, Keys(host));
		}

		[Fact]
		public void SeveralTickedRowsOrAReferencedInspectionGiveTheirMessages()
		{
			AppletHost host = OpenSearch();
			host.Press("btnSearch");
			// Two ticked rows give the same one-row message as none.
			host.Tick("gPlanInspections", 2, 4);
			host.Press("btnDelete");
			Assert.Contains("Please select one row in the grid.", host.Messages);
			host.Tick("gPlanInspections", 3);
			// The delete goes on to the confirmation, so the test expects this tick to leave 3 as
			// the only selected row.
			host.Press("btnDelete");
			host.Press("tbPlanDeleteConfirm");
			// Inspection 3 is still referenced, so the confirmed delete is refused and the row
			// stays in the grid.
			Assert.Contains("The inspection cannot be deleted: other records still refer to it.", host.Messages);
			Assert.Contains(3, Keys(host));
		}

		[Fact]
		public void TheTypePopupsSelectedCodeLandsInTheCallersBox()
		{
			AppletHost host = OpenSearch();
			host.SetValue("ebInspType", "S");
			// Pressing the box opens its type popup. ZO% matches the single type keyed 4, and its
			// code ZONE is written back to both the value and the edit box text.
			host.Press("ebInspType");
			Assert.EndsWith("/PlanInspectionAppTypePopup.ascx", host.View);
			host.SetValue("Editbox1", "ZO%");
			host.Press("btnSearch");
			Assert.Equal(new object[] { 4 }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
			host.Tick("gdSearch", 4);
			host.Press("btnSelect");
			Assert.EndsWith("/SearchPlanInspections.ascx", host.View);
			Assert.Equal("ZONE", host.Value("ebInspType"));
			Assert.Equal("ZONE", ((EditBox)host.Find("ebInspType")).Text);
		}

		[Fact]
		public void AnotherModulesAppletIsThePlainPageWhoseCloseReturnsNothing()
		{
			AppletHost host = OpenSearch();
			host.SetValue("ebGroupName", "North");
			host.Press("ebGroupName");
			// A moniker from another module opens with no applet object. Closing it returns to the
			// search and leaves ebGroupName as it was typed.
			Assert.Null(host.Current.Applet);
			Assert.Equal("Welririx.CDR.ApplicationGroupPopupApplet", host.Current.Moniker);
			host.Close();
			Assert.EndsWith("/SearchPlanInspections.ascx", host.View);
			Assert.Equal("North", host.Value("ebGroupName"));
		}
	}
}

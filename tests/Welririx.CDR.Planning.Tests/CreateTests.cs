/*
 * Exercises creating an inspection through the create applet and the inspection-type popup, then
 * loads the application or the inspection as business components to check what was stored.
 * OpenCreate opens the create page and fills the application number and type, the two fields every
 * test starts from. InspectionsOf lists the inspection keys an application holds, so a test can
 * compare them before and after a save. A successful save leaves no applet in the host and names
 * the status applet with its arguments, where index 7 carries the new key. A refused save stays on
 * the create page with its messages.
 */
using System;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.User;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>Creating an inspection and picking its type through the runtime.</summary>
	public class CreateTests
	{
		private const string Create = "Welririx.CDR.Planning.CreatePlanInspectionApplet";

		private static AppletHost OpenCreate(string user, string applicationNumber, string inspectionType)
		{
			AppletHost host = new AppletHost(Site.Root(), user);
			// Opening with no arguments must succeed and show the create page before any field is
			// set.
			Assert.True(host.Open(Create).IsSuccess);
			Assert.EndsWith("/CreatePlanInspection.aspx", host.View);
			host.SetValue("ebApplicationNumber", applicationNumber);
			host.SetValue("ebInspectionType", inspectionType);
			return host;
		}

		private static int[] InspectionsOf(string applicationNumber)
		{
			// A separate sign-in as inspector loads the application by its number, whatever user
			// drives the host.
			IPlanningApplication application = ServerApplication.NewComponent<IPlanningApplication>(User.SignIn("inspector"));
			application.ApplicationNumber = applicationNumber;
			Assert.True(application.LoadByID().IsSuccess);
			// Assert.Equal compares these arrays in order, so two loads must return the keys in
			// the same order.
			return application.Inspections.Cast<IInspection>().Select(i => i.InspectionKey).ToArray();
		}

		[Fact]
		public void SaveAddsTheScheduledAssignedInspectionToTheApplicationAndOpensTheStatusPage()
		{
			AppletHost host = OpenCreate("inspector", "PA-1001", "FINAL");
			host.SetValue("ebScheduledDateTime", "2027-03-02 10:00");
			host.SetValue("ebAssignedTo", "INSP02");
			// Same-trip number 2 links the new inspection to inspection 2, which is checked by key
			// below.
			host.SetValue("ebSameTripInspNo", "2");
			host.Press("btnSave");

			// The save hands control to the status applet by name, and the test reads its
			// arguments without opening it.
			Assert.Null(host.Current.Applet);
			Assert.Equal("Welririx.CDR.Planning.PlanningApplicationStatusApplet", host.Current.Moniker);
			object[] args = host.Current.Arguments;
			Assert.Equal("Successfully created Inspection #", args[3]);
			// The key is the int at index 7; index 4 must hold its text form, shown after the
			// message at index 3.
			int key = (int)args[7];
			Assert.Equal(key.ToString(), args[4]);
			Assert.Contains(key, InspectionsOf("PA-1001"));

			IInspection inspection = ServerApplication.NewComponent<IInspection>(User.SignIn("inspector"));
			inspection.InspectionKey = key;
			Assert.True(inspection.LoadByKey().IsSuccess);
			Assert.Equal("FINAL", inspection.InspectionType.Code);
			Assert.Equal(new DateTime(2027, 3, 2, 10, 0, 0), inspection.ScheduledDateTime);
			Assert.Equal("INSP02", inspection.AssignedTo.EmployeeID);
			// Setting an assignee also marks the inspection as assigned.
			Assert.True(inspection.IsAssigned);
			Assert.Equal(2, inspection.SameTripInspection.InspectionKey);
		}

		[Fact]
		public void TheTypePopupListsOnlyTheEffectiveTypesTheUserMayCreateAndSelectFillsCodeAndDescription()
		{
			AppletHost host = OpenCreate("clerk", "PA-1001", "S");
			host.Press("ebInspectionType");
			Assert.EndsWith("/PlanInspectionTypePopup.ascx", host.View);
			host.Press("btnSearch");
			// SITE2 matches too, but the clerk may not create it
			Assert.Equal(new object[] { 2 }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());

			// Ticking key 2 and pressing select returns to the create page with the type code and
			// description filled.
			host.Tick("gdSearch", 2);
			host.Press("btnSelect");
			Assert.EndsWith("/CreatePlanInspection.aspx", host.View);
			Assert.Equal("SITE", host.Value("ebInspectionType"));
			Assert.Equal("Site inspection", host.Value("ebInspectionDescription"));

			// opened with no application type (as from the start page): the effective types of every application type
			host = new AppletHost(Site.Root(), "inspector");
			host.Open("Welririx.CDR.Planning.PlanInspectionTypePopupApplet");
			host.Press("btnSearch");
			// No messages means a missing application type is not treated as an error.
			Assert.Empty(host.Messages);
			Assert.Equal(new object[] { 2, 3, 4, 5 }, host.Grid("gdSearch").Rows.Select(r => r.Key).ToArray());
		}

		[Fact]
		public void AnAssigneeWhoIsNoInspectorGivesInvalidAssigneeAndAddsNothing()
		{
			// The keys taken before the save are compared afterwards, so an inspection added
			// despite the refusal fails the test.
			int[] before = InspectionsOf("PA-1001");
			AppletHost host = OpenCreate("inspector", "PA-1001", "FINAL");
			host.SetValue("ebAssignedTo", "CLERK01");
			host.Press("btnSave");
			Assert.EndsWith("/CreatePlanInspection.aspx", host.View);
			Assert.Contains("The assigned employee is not an inspector.", host.Messages);
			// The description filled from the type survives the refused save.
			Assert.Equal("Final inspection", host.Value("ebInspectionDescription"));
			Assert.Equal(before, InspectionsOf("PA-1001"));
		}

		[Fact]
		public void AnAssigneeAndAResultClearedAfterARefusedSaveAreSavedAsNone()
		{
			AppletHost host = OpenCreate("inspector", "PA-1001", "SITE");
			host.SetValue("ebAssignedTo", "CLERK01");
			host.SetValue("ebInspectionResult", "COMPLY");
			// The first save is refused on the assignee; the blanks set afterwards must reach
			// storage in place of the earlier values.
			host.Press("btnSave");
			Assert.Contains("The assigned employee is not an inspector.", host.Messages);
			host.SetValue("ebAssignedTo", "");
			host.SetValue("ebInspectionResult", "");
			// The type also changes between saves, and the second save succeeds with FINAL.
			host.SetValue("ebInspectionType", "FINAL");
			host.Press("btnSave");
			IInspection inspection = Site.Reloaded((int)host.Current.Arguments[7]);
			// Trim lets a blank code stored with padding spaces compare equal to the empty string.
			Assert.Equal("", inspection.AssignedTo.EmployeeID.Trim());
			Assert.False(inspection.IsAssigned);
			Assert.Equal("", inspection.InspectionResult.Code.Trim());
		}

		[Fact]
		public void TheInspectionGoesToTheApplicationTheBoxHoldsAtSave()
		{
			AppletHost host = OpenCreate("inspector", "PA-1001", "FINAL");
			host.SetValue("ebAssignedTo", "CLERK01");
			host.Press("btnSave");
			// The number is changed after a refused save, and the inspection must land on PA-1003
			// only, so the box is read at each save.
			host.SetValue("ebApplicationNumber", "PA-1003");
			host.SetValue("ebAssignedTo", "");
			host.Press("btnSave");
			int key = (int)host.Current.Arguments[7];
			Assert.Contains(key, InspectionsOf("PA-1003"));
			Assert.DoesNotContain(key, InspectionsOf("PA-1001"));
		}

		[Fact]
		public void NegativeHoursGiveTheirMessageAndAddNothing()
		{
			int[] before = InspectionsOf("PA-1001");
			AppletHost host = OpenCreate("inspector", "PA-1001", "FINAL");
			host.SetValue("ebInspHrs", "-1");
			host.Press("btnSave");
			Assert.EndsWith("/CreatePlanInspection.aspx", host.View);
			// The message is read from the edit box's ValidationMessage, and the key list shows
			// nothing was added.
			Assert.Equal("Inspection hours cannot be negative.", ((EditBox)host.Find("ebInspHrs")).ValidationMessage);
			Assert.Equal(before, InspectionsOf("PA-1001"));
		}
	}
}

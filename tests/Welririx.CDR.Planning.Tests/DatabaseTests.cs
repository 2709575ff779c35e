/*
 * Checks the database layer and business components directly, without applets: queries built from
 * conditions, component rules that return numbered result codes, and user access checks.
 * Inspections is the common query helper. It gathers IDOperative conditions into one
 * DBOperativeCollection, loads inspections as the inspector, and returns their keys sorted
 * ascending, so tests compare fixed arrays. Where builds one condition on a dotted path under
 * CDR.Planning. Several asserts keep only keys up to 7, so inspections that other tests add do not
 * change the expected set.
 */
using System;
using System.Linq;
using Welririx.CDR;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.User;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>The stand-in CDR database and business components the jobs rest on, through the framework's own calls.</summary>
	public class DatabaseTests
	{
		private static int[] Inspections(params IDOperative[] wheres)
		{
			DBOperativeCollection collection = new DBOperativeCollection();
			// Conditions passed together are combined, and the nested-group test below relies on
			// top-level entries being joined by and.
			collection.AddRange(wheres);
			IInspectionCollection inspections = ServerApplication.NewComponent<IInspectionCollection>(Site.Inspector);
			inspections.Load(collection);
			// Sorting makes the result independent of load order.
			return inspections.Cast<IInspection>().Select(i => i.InspectionKey).OrderBy(k => k).ToArray();
		}

		private static IDOperative Where(string path, ComparisonOperator op, object value)
		{
			return new IDOperativeByCommonID("CDR.Planning", path, op, value);
		}

		[Fact]
		public void BlankCodesMatchIsNullIsNullTextAndEqualsSpaceAlike()
		{
			// IsNull takes the text null as its value; inspection 4 has a blank result and 3 a set
			// one.
			int[] isNull = Inspections(Where("Inspection.InspectionResult.Code", ComparisonOperator.IsNull, "null"));
			Assert.Contains(4, isNull);
			Assert.DoesNotContain(3, isNull);
			// Is with null, and EqualTo a single space on the reference rather than its Code, must
			// select exactly the same keys.
			Assert.Equal(isNull, Inspections(Where("Inspection.InspectionResult.Code", ComparisonOperator.Is, "null")));
			Assert.Equal(isNull, Inspections(Where("Inspection.InspectionResult", ComparisonOperator.EqualTo, " ")));
			// IsNotNull must share no key with the blank set, so no inspection counts as both
			// blank and set.
			Assert.Empty(Inspections(Where("Inspection.InspectionResult.Code", ComparisonOperator.IsNotNull, null)).Intersect(isNull));
		}

		[Fact]
		public void OperatorsCompareTextDatesAndLists()
		{
			// Like with SITE% matches every type code starting with SITE, and the application
			// number narrows the keys to 2 and 5.
			Assert.Equal(new[] { 2, 5 }, Inspections(Where("Inspection.InspectionType.Code", ComparisonOperator.Like, "SITE%"), Where("Inspection.PlanningApplication.ApplicationNumber", ComparisonOperator.Equals, "PA-1001")).Where(k => k <= 7));
			// The underscore matches one character, so Z_NE matches a four-letter code such as the
			// ZONE used below.
			Assert.Equal(new[] { 4, 7 }, Inspections(Where("Inspection.InspectionType.Code", ComparisonOperator.Like, "Z_NE")).Where(k => k <= 7));
			Assert.Equal(new[] { 3, 6, 7 }, Inspections(Where("Inspection.ScheduledDateTime", ComparisonOperator.LessThan, new DateTime(2026, 12, 1))).Where(k => k <= 7));
			// EqualToArray matches any value in the array, here application key 3, which gives
			// inspections 4 and 7.
			Assert.Equal(new[] { 4, 7 }, Inspections(Where("Inspection.PlanningApplication.PlanningApplicationKey", ComparisonOperator.EqualToArray, new[] { 3 })).Where(k => k <= 7));
			// NotIn with 3 and 4 must drop 3 even when no other condition is given.
			Assert.DoesNotContain(3, Inspections(Where("Inspection.InspectionKey", ComparisonOperator.NotIn, new[] { 3, 4 })));
		}

		[Fact]
		public void NestedGroupIsJoinedByOrInsideAndByAndOutside()
		{
			DBOperativeCollection notExpired = new DBOperativeCollection();
			// The two conditions inside the nest are joined by or: the application expires after
			// the server's today, or it has no expiry.
			notExpired.Add<IInspection>(x => x.PlanningApplication.ExpireDateTime > ServerApplication.GetDateToday());
			notExpired.Add<IInspection>(x => x.PlanningApplication.ExpireDateTime == (DateTime?)null);
			// The nest is joined by and with the assignee condition, so 3 passes both parts while
			// 6 and 7 fail at least one.
			int[] keys = Inspections(Where("Inspection.AssignedTo", ComparisonOperator.EqualTo, "INSP01"), new IDOpNestCollection(notExpired));
			Assert.Contains(3, keys);
			Assert.DoesNotContain(6, keys);
			Assert.DoesNotContain(7, keys);
		}

		[Fact]
		public void AddingAnInspectionOfAnotherApplicationTypeFailsWith4730003()
		{
			IPlanningApplication application = ServerApplication.NewComponent<IPlanningApplication>(Site.Inspector);
			application.ApplicationNumber = "PA-1001";
			application.LoadByID();
			IInspection inspection = ServerApplication.NewComponent<IInspection>(Site.Inspector);
			// ZONE belongs to an application type other than PA-1001's, so AddInspection returns
			// code 4730003 instead of success.
			inspection.InspectionType.Code = "ZONE";
			Assert.Equal(4730003, application.AddInspection(inspection).Code);
		}

		[Fact]
		public void ScheduleConditionRefusesAWeekendForSiteInspections()
		{
			IInspection inspection = Site.NewInspection("SITE");
			// The first scheduled day is a Saturday and is refused with 4730992; the following
			// Monday passes.
			inspection.ScheduledDateTime = new DateTime(2026, 12, 19);
			Assert.Equal(4730992, inspection.CheckScheduleCondition().Code);
			inspection.ScheduledDateTime = new DateTime(2026, 12, 21);
			Assert.True(inspection.CheckScheduleCondition().IsSuccess);
		}

		[Fact]
		public void RecordingAResultGivesOpenViolationsTheAutomaticStatusAndAddsTheReInspection()
		{
			IInspection inspection = Site.NewInspection("SITE");
			IInspectionCodeViolation violation = ServerApplication.NewComponent<IInspectionCodeViolation>(Site.Inspector);
			violation.CodeViolation.Code = "B-101";
			violation.ViolationStatus.Code = "OPEN";
			// Adding an OPEN violation to the SITE inspection marks it partial.
			Assert.True(inspection.UpdateInspectionCodeViolation(violation).IsSuccess);
			Assert.True(inspection.IsPartial);

			inspection.InspectionResult.Code = "VIOLC";
			IInspection reInspection = ServerApplication.NewComponent<IInspection>(Site.Inspector);
			reInspection.ScheduledDateTime = new DateTime(2026, 12, 22);
			// The re-inspection carries only its scheduled time, yet it comes back with a key and
			// the SITE type, so RecordInspectionResult fills both.
			Assert.True(inspection.RecordInspectionResult(reInspection, null).IsSuccess);

			// A fresh component loaded by key checks what was stored, not the in-memory state.
			IInspection reloaded = ServerApplication.NewComponent<IInspection>(Site.Inspector);
			reloaded.InspectionKey = inspection.InspectionKey;
			reloaded.LoadByKey();
			Assert.Equal("VIOLC", reloaded.InspectionResult.Code);
			// Recording VIOLC moves the single OPEN violation to CORR.
			Assert.Equal("CORR", reloaded.InspectionCodeViolations.Cast<IInspectionCodeViolation>().Single().ViolationStatus.Code);
			Assert.True(reInspection.InspectionKey > 1);
			Assert.Equal("SITE", reInspection.InspectionType.Code);
		}

		[Fact]
		public void ProcessNextStateMovesTheApplicationToTheNextStatus()
		{
			IPlanningApplication application = ServerApplication.NewComponent<IPlanningApplication>(Site.Inspector);
			application.ApplicationNumber = "PA-1002";
			application.LoadByID();
			Assert.True(application.ProcessNextState().IsSuccess);
			// LoadByKey re-reads the application, so CLOSED is the stored status after one
			// ProcessNextState.
			application.LoadByKey();
			Assert.Equal("CLOSED", application.PlanApplicationStatus.Code);
		}

		[Fact]
		public void FilterCodesAreTheResultCodesOfTheTypesGroup()
		{
			// Type 2's result group accepts PASS but not COMPLY.
			Assert.True(CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.InspectionResult, 2, "PASS", Site.Inspector));
			Assert.False(CDRUtils.ValidateFilterCode(CDRProductFamily.Planning, CDRFilterCodeGroupType.InspectionResult, 2, "COMPLY", Site.Inspector));
		}

		[Fact]
		public void AccessPathsAreGrantedByPrefixAndNoLicenceIsPurchased()
		{
			User clerk = User.SignIn("clerk");
			// The path is granted because it begins with a path the clerk holds, as the test
			// name's prefix rule states.
			Assert.True(clerk.HasAccess("CDR", "Planning", "Status Codes", "Inspection", "Create Inspection", "Create", "Status", "OPEN"));
			Assert.False(clerk.HasAccess("CDR", "Planning", "Application Types", "Rezoning", "Inspection", "ZONE", "Create Inspection", "Create Inspection"));
			// HaveAccRight on two paths is refused when the second, under Application Types, is
			// not held.
			Assert.False(clerk.HaveAccRight("CDR/Planning/Status Codes/Inspection/Create Inspection", "CDR/Planning/Application Types/Rezoning"));
			Result result;
			// An unknown path reports failure through the out result.
			clerk.GetAccessId(new[] { "CDR", "Planning", "Nowhere" }, out result);
			Assert.False(result.IsSuccess);
			// No server licence is bought, so the check is false even for the inspector.
			Assert.False(Site.Inspector.HasPurchasedServerLicense("Asset Management"));
		}
	}
}

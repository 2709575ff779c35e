using System;
using System.IO;
using Welririx.Core;
using Welririx.Core.User;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>What the tests share: the site they drive and inspections of their own (the database is one per test
	/// run: a test that changes data makes its own rows).</summary>
	internal static class Site
	{
		/// <summary>
		/// Every component made here acts as the inspector user.
		/// </summary>
		public static readonly User Inspector = User.SignIn("inspector");

		// The folder that holds Planning/ (src/Web), above the test assembly.
		public static string Root()
		{
			// Walks up from the test assembly's folder, so the tests run at any output depth;
			// throws if no parent holds src/Web/Planning.
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string web = Path.Combine(dir.FullName, "src", "Web");
				if (Directory.Exists(Path.Combine(web, "Planning")))
				{
					return web;
				}
			}
			throw new DirectoryNotFoundException("src/Web");
		}

		// A new inspection of the type on the application, set up by fill before it is added.
		public static IInspection NewInspection(string type, Action<IInspection> fill = null, string applicationNumber = "PA-1001")
		{
			IPlanningApplication application = ServerApplication.NewComponent<IPlanningApplication>(Inspector);
			application.ApplicationNumber = applicationNumber;
			// The existing application is loaded by its number before the inspection is added to
			// it.
			application.LoadByID();
			IInspection inspection = ServerApplication.NewComponent<IInspection>(Inspector);
			inspection.InspectionType.Code = type;
			// fill runs before AddInspection so its values are saved with the new row.
			if (fill != null)
			{
				fill(inspection);
			}
			Assert.True(application.AddInspection(inspection).IsSuccess);
			return inspection;
		}

		// An unresulted inspection of the type on PA-1001 assigned to INSP01, with a B-101 violation of the status
		// ("" none) when one is given; its key.
		public static int NewAssignedInspection(string type, string violationStatus = null)
		{
			IInspection inspection = NewInspection(type, i => i.AssignedTo.EmployeeID = "INSP01");
			// null adds no violation; "" adds one with an empty status.
			if (violationStatus != null)
			{
				IInspectionCodeViolation violation = ServerApplication.NewComponent<IInspectionCodeViolation>(Inspector);
				violation.CodeViolation.Code = "B-101";
				violation.ViolationStatus.Code = violationStatus;
				Assert.True(inspection.UpdateInspectionCodeViolation(violation).IsSuccess);
			}
			return inspection.InspectionKey;
		}

		// The inspection as saved.
		public static IInspection Reloaded(int key)
		{
			// A fresh component loaded by key, so asserts see stored values rather than ones still
			// held in memory.
			IInspection inspection = ServerApplication.NewComponent<IInspection>(Inspector);
			inspection.InspectionKey = key;
			Assert.True(inspection.LoadByKey().IsSuccess);
			return inspection;
		}
	}
}

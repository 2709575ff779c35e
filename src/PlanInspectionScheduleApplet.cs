using System;


using Welririx.UI.Web.Controls;

using Welririx.CDR.Planning;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// This class is responsible for calling the PlanningInspectionSchedule aspx page. This page contains components used to make
	/// changes to the Planning Inspection Schedule fields; it inherits from Inspection Schedule.
	/// </summary>

	public class PlanInspectionScheduleApplet : Welririx.CDR.InspectionScheduleBaseApplet
	{
		/// <summary>
		/// Returned as CompListID; the base applet pairs this list ID with ComponentType, which
		/// names IInspection as the kind of component held.
		/// </summary>
		private const string m_PlanInspection = "Inspection";

		protected override string CompListID
		{ get { return m_PlanInspection; } }

		protected override Type ComponentType
		{ get { return typeof(IInspection); } }

		/// <summary>
		/// Height and Width, 581 by 800, size the window that shows ViewPage.
		/// </summary>
		protected override int Height
		{ get { return 581; } }

		protected override string Title
		{ get { return "Schedule Planning Inspections"; } }

		/// <summary>
		/// Resolved under PagePath, so the .aspx must live beside this applet's other pages.
		/// </summary>
		protected override string ViewPage
		{ get { return PagePath + "/PlanInspectionSchedule.aspx"; } }

		protected override int Width
		{ get { return 800; } }
	}
	
	
}

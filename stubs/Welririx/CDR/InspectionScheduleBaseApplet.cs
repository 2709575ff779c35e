// Stand-in of the CDR common inspection schedule applet (Welririx.CDR): the base of a product family's
// schedule window, which applies the ticked fields to every inspection of the list it was opened with.
namespace Welririx.CDR
{
	using System;

	public abstract class InspectionScheduleBaseApplet : Welririx.UI.Web.ChildVisualApplet
	{
		protected abstract string CompListID { get; }
		protected abstract Type ComponentType { get; }
		protected abstract int Height { get; }
		protected abstract string Title { get; }
		protected abstract string ViewPage { get; }
		protected abstract int Width { get; }
	}
}

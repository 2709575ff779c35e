// Stand-in of the Welririx framework's applet runtime (Welririx.UI.Web): the applet base classes.
using System;
using Welririx.Core;

namespace Welririx.UI.Web
{
	public delegate Result EventDelegate(params object[] args);

	public abstract class VisualApplet
	{
		protected virtual string PageUrl { get { throw new NotImplementedException(); } }
		protected virtual Result SetDefaultValues() { throw new NotImplementedException(); }
		public virtual Result InitView() { throw new NotImplementedException(); }
		public virtual Result InitView(object key) { throw new NotImplementedException(); }
		public virtual Result InitViewEx(object key, Welririx.UI.Web.Controls.UserControlContainer ucc) { throw new NotImplementedException(); }
		protected virtual Result InitialLoad() { throw new NotImplementedException(); }
		protected virtual Result RetrieveStateSettings() { throw new NotImplementedException(); }
		protected virtual void SaveStateSettings(bool final) { throw new NotImplementedException(); }
		protected virtual void SaveStateSettings() { throw new NotImplementedException(); }
		protected virtual void CleanUpStateSettings() { throw new NotImplementedException(); }
		protected virtual Result DeleteGridRows(Welririx.UI.Web.Controls.GridState gs) { throw new NotImplementedException(); }
		protected virtual Result LoadPrimaryComponent() { throw new NotImplementedException(); }
		public virtual Result OnValidate() { throw new NotImplementedException(); }
		public virtual Result GetMainBusObjPageCollection(out Welririx.Core.Business.BusObjPageCollection BusObjColl) { throw new NotImplementedException(); }
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
	}

	public abstract class ContainedVisualApplet : VisualApplet
	{
	}

	public abstract class InfoViewerApplet : ChildVisualApplet
	{
		public virtual Result InitInfoViewer(object key, string componentName) { throw new NotImplementedException(); }
		protected virtual Result InitialLoad(string id) { throw new NotImplementedException(); }
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed) { throw new NotImplementedException(); }
		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed) { throw new NotImplementedException(); }
		public virtual Result InfoEditButtonClicked(string editID) { throw new NotImplementedException(); }
	}
}

namespace Welririx.Search
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;

	public abstract class SearchApplet : Welririx.UI.Web.ChildVisualApplet
	{
		public virtual Result PerformSearch() { throw new NotImplementedException(); }
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) { throw new NotImplementedException(); }
		protected virtual Result LoadGridData(DataTablePager table, Welririx.UI.Web.Controls.GridState gridState) { throw new NotImplementedException(); }
	}
}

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

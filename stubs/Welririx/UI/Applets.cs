// Stand-in of the Welririx framework's applet runtime (Welririx.UI.Web): the applet base classes, the
// delegates that link a child applet to its parent, and the page validation modes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	// An applet method that a child applet (or a popup) calls back when it closes.
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public enum PageValidationMode
	{
		None,
		PageSupportingTabpaneV1
	}

	// The link from a child applet to its parent (ParentDelegate) or from a parent to a child (ChildDelegates).
	public class VisualDelegate
	{
		public int AppletID { get; set; }
		public string Moniker { get; set; }
	}

	// The view context of another applet instance (for VisualApplet.CallEventProc).
	public class VisualContext : Context
	{
		public VisualContext(int instanceId, Welririx.UI.Web.Controls.Page page, string sourceID, int appletID, string moniker, Hashtable controlValues, HttpSessionState session)
		{
			InstanceId = instanceId;
			Page = page;
			SourceID = sourceID;
			AppletID = appletID;
			Moniker = moniker;
			ControlValues = controlValues;
			Session = session;
		}

		public int AppletID { get; private set; }
		public string Moniker { get; private set; }
	}

	public abstract class VisualApplet
	{
		// Calls the method of the applet instance that the context names.
		public static Result CallEventProc(VisualContext context, string method, string sourceID, params object[] args) { throw new NotImplementedException(); }

		// What the runtime sets for the applet.
		protected Welririx.Core.Context VContext { get { throw new NotImplementedException(); } }
		protected Welririx.Core.Context Context { get { throw new NotImplementedException(); } }
		protected Welririx.UI.Web.Controls.Page Page { get { throw new NotImplementedException(); } }
		protected ComponentList CompList { get { throw new NotImplementedException(); } }
		protected IAccessUser CurrentUser { get { throw new NotImplementedException(); } }
		protected string PagePath { get { throw new NotImplementedException(); } }
		protected VisualDelegate ParentDelegate { get { throw new NotImplementedException(); } }
		protected IList<VisualDelegate> ChildDelegates { get { throw new NotImplementedException(); } }
		protected bool InViewPage { get { throw new NotImplementedException(); } }
		// Key the applet was opened with.
		protected object PrimaryKey { get { throw new NotImplementedException(); } }

		// What the applet sets for the runtime.
		protected bool IsClean { get; set; }
		protected bool PerformToWindow { get; set; }
		protected PageValidationMode PageValidationMode { get; set; }

		// Life cycle.
		protected virtual string PageUrl { get { throw new NotImplementedException(); } }
		protected virtual Result SetDefaultValues() { throw new NotImplementedException(); }
		public virtual Result InitView() { throw new NotImplementedException(); }
		public virtual Result InitView(object key) { throw new NotImplementedException(); }
		public virtual Result InitViewEx(object key, UserControlContainer ucc) { throw new NotImplementedException(); }
		protected virtual Result InitialLoad() { throw new NotImplementedException(); }
		protected virtual Result RetrieveStateSettings() { throw new NotImplementedException(); }
		protected virtual void SaveStateSettings(bool final) { throw new NotImplementedException(); }
		protected virtual void SaveStateSettings() { throw new NotImplementedException(); }
		protected virtual void CleanUpStateSettings() { throw new NotImplementedException(); }
		protected virtual Result DeleteGridRows(GridState gs) { throw new NotImplementedException(); }
		protected virtual Result LoadPrimaryComponent() { throw new NotImplementedException(); }
		public virtual Result OnValidate() { throw new NotImplementedException(); }
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl) { throw new NotImplementedException(); }
		protected Result DefaultSaveRule() { throw new NotImplementedException(); }
		protected Result ToChildApplets() { throw new NotImplementedException(); }
		protected Result UpdateGridStates() { throw new NotImplementedException(); }
		protected object UnwrapArray(object key) { throw new NotImplementedException(); }

		// State kept per applet instance.
		protected void SaveStateValue(string key, object value) { throw new NotImplementedException(); }
		protected object GetStateValue(string key) { throw new NotImplementedException(); }
		protected void ClearStateValue(string key) { throw new NotImplementedException(); }

		// Components.
		protected IComponent NewComponent(string moniker) { throw new NotImplementedException(); }
		protected IComponent NewComponent(string moniker, IAccessUser user) { throw new NotImplementedException(); }
		protected IComponent NewComponent(string moniker, UserInfo userInfo) { throw new NotImplementedException(); }
		protected IComponent NewComponent(string moniker, IComponent parent, IAccessUser user) { throw new NotImplementedException(); }
		protected T NewComponent<T>() { throw new NotImplementedException(); }
		protected T NewComponent<T>(IAccessUser user) { throw new NotImplementedException(); }

		// Controls and their values in the current view.
		protected string GetDecoratedName(string id) { throw new NotImplementedException(); }
		protected Control FindControl(string id) { throw new NotImplementedException(); }
		protected T FindControl<T>(string id) where T : Control { throw new NotImplementedException(); }
		protected object GetControlValue(string id) { throw new NotImplementedException(); }
		protected object GetControlValueContaining(string part) { throw new NotImplementedException(); }
		protected T GetControlValueContaining<T>(string part) { throw new NotImplementedException(); }
		protected object GetControlValContaining(string part) { throw new NotImplementedException(); }
		protected T GetControlValContaining<T>(string part) { throw new NotImplementedException(); }
		protected Result SetControlValue(string id, object value) { throw new NotImplementedException(); }
		protected Result SetControlValueContaining(string part, object value) { throw new NotImplementedException(); }
		protected Result SetControlAttribute(string id, string attribute, bool value) { throw new NotImplementedException(); }
		protected Result ShowControl(string id, bool visible) { throw new NotImplementedException(); }
		protected Result FillTab(string tabPane, string tabPage, string url) { throw new NotImplementedException(); }
		protected Result SetCurrentTab(string tabPane, string tabPage) { throw new NotImplementedException(); }
		protected bool ValidatePageControls() { throw new NotImplementedException(); }

		// Messages.
		protected Result OpenMessageBox(string text) { throw new NotImplementedException(); }
		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type) { throw new NotImplementedException(); }
		protected Result OpenErrorBox(Exception e) { throw new NotImplementedException(); }
		protected Result SetValidationMessage(string id, string text) { throw new NotImplementedException(); }
		protected string LoadLocalString(string id, params object[] args) { throw new NotImplementedException(); }
		protected Result LoadLocalString(ref string text, string id, params object[] args) { throw new NotImplementedException(); }

		// Views, windows and other applets.
		protected Result SetViewPage(string url) { throw new NotImplementedException(); }
		// Loads the user control at url into the container control.
		protected Result SwapView(string containerID, string url, out CmdSwapView command) { throw new NotImplementedException(); }
		protected Result OpenWindow(string url, int width, int height) { throw new NotImplementedException(); }
		protected Result OpenModalWindow(string url, int width, int height, string title) { throw new NotImplementedException(); }
		protected Result CloseView(params object[] args) { throw new NotImplementedException(); }
		protected Result CloseModalView(params object[] args) { throw new NotImplementedException(); }
		protected Result CloseModalView(string method, params object[] args) { throw new NotImplementedException(); }
		protected Result ReturnToHomePage() { throw new NotImplementedException(); }
		protected Result CallChildApplet(string moniker, EventDelegate method, params object[] args) { throw new NotImplementedException(); }
		protected Result CallParentDelegate(string method, params object[] args) { throw new NotImplementedException(); }
		protected object GetDelegateProperty(VisualDelegate d, string property) { throw new NotImplementedException(); }
		public Result SystemPopupClosed(params object[] args) { throw new NotImplementedException(); }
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
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public abstract class SearchApplet : Welririx.UI.Web.ChildVisualApplet
	{
		// Key in VContext.ControlValues of the result grid's id.
		public const string EditBoxGridName = "EditBoxGridName";

		protected string DefaultTitle { get; set; }

		public Result InitView(bool modal, string url) { throw new NotImplementedException(); }
		public Result InitView(bool modal, string url, DBOperativeCollection wheres) { throw new NotImplementedException(); }
		public Result InitView(bool modal, bool inWindow, string url) { throw new NotImplementedException(); }
		public Result InitView(bool modal, bool inWindow, string url, DBOperativeCollection wheres) { throw new NotImplementedException(); }
		public virtual Result PerformSearch() { throw new NotImplementedException(); }
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute) { throw new NotImplementedException(); }
		protected Result PerformSearchAddingWhereOps(DBOperativeCollection wheres) { throw new NotImplementedException(); }
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState) { throw new NotImplementedException(); }
		protected Result OpenCustomSearchWindow(EventDelegate method, bool modal, bool inWindow, string url) { throw new NotImplementedException(); }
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

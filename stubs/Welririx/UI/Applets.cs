// Stand-in of the Welririx framework's applet runtime (Welririx.UI.Web): the applet base classes (what an
// applet asks of the runtime: its view context, state, components, controls and their values, messages,
// views, windows and other applets), the delegates that link a child applet to its parent, the page
// validation modes, and the search applet base (Welririx.Search).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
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
		private AppletInstance m_Instance;
		private readonly ComponentList m_CompList = new ComponentList();

		internal AppletInstance Instance
		{
			get { return m_Instance; }
		}

		internal ComponentList Components
		{
			get { return m_CompList; }
		}

		internal void Attach(AppletInstance instance)
		{
			m_Instance = instance;
			m_CompList.User = instance.Session.User;
		}

		// What the runtime calls, in its order.
		internal Result RunSetDefaultValues() { return SetDefaultValues(); }
		internal Result RunRetrieveStateSettings() { return RetrieveStateSettings(); }
		internal Result RunInitialLoad() { return InitialLoad(); }
		internal void RunSaveStateSettings(bool final) { SaveStateSettings(final); }
		internal void RunCleanUpStateSettings() { CleanUpStateSettings(); }
		internal Result RunDeleteGridRows(GridState gs) { return DeleteGridRows(gs); }
		internal Result RunLoadPrimaryComponent() { return LoadPrimaryComponent(); }

		// Calls the method of the applet instance that the context names (another applet of the session).
		public static Result CallEventProc(VisualContext context, string method, string sourceID, params object[] args)
		{
			AppletSession session = context.Session != null ? context.Session[AppletSession.SessionKey] as AppletSession
				: context.Page != null && context.Page.Owner != null ? context.Page.Owner.Session : null;
			AppletInstance instance = session != null ? session.Find(context.AppletID) : null;
			if (instance == null || instance.Applet == null)
			{
				return Result.NoDataFound;
			}
			if (sourceID != null)
			{
				instance.Context.SourceID = sourceID;
			}
			return instance.Call(method, args);
		}

		#region What the runtime sets for the applet

		protected Welririx.Core.Context VContext { get { return m_Instance.Context; } }
		protected Welririx.Core.Context Context { get { return m_Instance.Context; } }
		protected Welririx.UI.Web.Controls.Page Page { get { return m_Instance.Context.Page; } }
		protected ComponentList CompList { get { return m_CompList; } }
		protected IAccessUser CurrentUser { get { return m_Instance.Session.User; } }
		protected string PagePath { get { return AppletSession.ViewPath; } }

		// The applet that opened this one (null when opened from the start page).
		protected VisualDelegate ParentDelegate
		{
			get { return m_Instance.Parent != null ? new VisualDelegate { AppletID = m_Instance.Parent.Id, Moniker = m_Instance.Parent.Moniker } : null; }
		}

		// The applets this one opened that are still open.
		protected IList<VisualDelegate> ChildDelegates
		{
			get { return m_Instance.Session.Instances.Where(i => i.Parent == m_Instance).Select(i => new VisualDelegate { AppletID = i.Id, Moniker = i.Moniker }).ToList(); }
		}

		// True while the request being served shows this applet's view.
		protected bool InViewPage { get { return m_Instance.Session.Rendering == m_Instance; } }

		// Key the applet was opened with; for a contained applet, its parent's.
		protected object PrimaryKey { get { return m_Instance.Key; } }

		#endregion

		#region What the applet sets for the runtime

		protected bool IsClean { get; set; }
		protected bool PerformToWindow { get; set; }
		protected PageValidationMode PageValidationMode { get; set; }

		#endregion

		#region Life cycle

		// The view the applet shows.
		protected virtual string PageUrl { get { return m_Instance.CurrentView; } }
		protected virtual Result SetDefaultValues() { return Result.Success; }
		// Names the view; the base opens none.
		public virtual Result InitView() { return Result.Success; }
		public virtual Result InitView(object key) { return InitView(); }

		// A contained applet: shows its view (PageUrl) inside the container of its parent's page, for the parent's key.
		public virtual Result InitViewEx(object key, UserControlContainer ucc)
		{
			m_Instance.Key = UnwrapArray(key);
			return ViewRun.ShowContained(m_Instance, ucc, PageUrl);
		}

		// On the first showing of a view: bound controls get their components' values, bound grids their rows.
		protected virtual Result InitialLoad()
		{
			Result result = Result.Success;
			if (m_Instance.Run != null)
			{
				result += m_Instance.Run.BindFromComponents(null);
			}
			return result;
		}

		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings(bool final) { SaveStateSettings(); }
		protected virtual void SaveStateSettings() { }
		// The runtime forgets the applet's state when it closes; here the applet forgets its own.
		protected virtual void CleanUpStateSettings() { }

		// The grid's rows marked deleted (DeletedKeys) are deleted: the rows of the collection the grid is bound to,
		// and the grid's rows.
		protected virtual Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;
			IEnumerable collection = m_Instance.Run != null ? m_Instance.Run.BoundCollection(gs.ID) : null;
			// A row's key: its KeyColumn's bound value where the grid has one, else its component's key.
			GridState.ColumnInfo keyColumn = gs.Columns.FirstOrDefault(c => c.ID == gs.KeyColumn && !string.IsNullOrEmpty(c.Bind));
			foreach (object key in gs.DeletedKeys.Cast<object>().ToList())
			{
				string text = Binding.ToText(key);
				IComponent item = collection != null ? collection.OfType<IComponent>().FirstOrDefault(i => Binding.ToText(keyColumn != null ? Query.Evaluate(i, keyColumn.Bind) : i.PrimaryKey) == text) : null;
				Result deleted = item != null ? item.Delete() : Result.Success;
				result += deleted;
				if (deleted.IsSuccess && item != null)
				{
					collection.GetType().GetMethod("Remove").Invoke(collection, new object[] { item });
				}
				if (deleted.IsSuccess)
				{
					gs.Rows.RemoveAll(r => Binding.ToText(r.Key) == text);
					gs.SelectedRows.RemoveAll(r => Binding.ToText(r.Key) == text);
				}
			}
			return result;
		}

		// The applet's first component loaded for its (parent's) key; its bound controls and grids shown again.
		protected virtual Result LoadPrimaryComponent()
		{
			Result result = Result.Success;
			IComponent component = ((IEnumerable<IComponent>)m_CompList).FirstOrDefault();
			if (component != null && m_Instance.Key != null)
			{
				component.Clear();
				component.PrimaryKey = m_Instance.Key;
				result += component.LoadByKey();
			}
			result += UpdateGridStates();
			return result;
		}
		public virtual Result OnValidate() { return Result.Success; }

		// The pages that show a business object; the base has none.
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		// The bound controls of the view written into their components, and those components saved.
		protected Result DefaultSaveRule()
		{
			Result result = Result.Success;
			if (m_Instance.Run == null)
			{
				return Result.NoDataFound;
			}
			foreach (IComponent component in m_Instance.Run.WriteBoundControls())
			{
				result += ((Component)component).Key > 1 ? component.Update() : component.Add();
			}
			return result;
		}

		// The contained applets follow the key the applet shows now: each loads its primary component again.
		protected Result ToChildApplets()
		{
			Result result = Result.Success;
			object key = m_Instance.CurrentKey();
			foreach (AppletInstance child in m_Instance.Session.Instances.Where(i => i.ContainerParent == m_Instance && i.IsOpen && i.Applet != null).ToList())
			{
				child.Key = key;
				result += child.Applet.RunLoadPrimaryComponent();
			}
			return result;
		}

		// The applet's grids get their rows again from what they list.
		protected Result UpdateGridStates()
		{
			Result result = Result.Success;
			foreach (GridState state in VContext.ControlValues.Values.OfType<GridState>().Where(g => g.Source != null).ToList())
			{
				result += state.Refresh(true);
			}
			return result;
		}

		// The single value of a one-element array (a key passed as params), else the value itself.
		protected object UnwrapArray(object key)
		{
			object[] array = key as object[];
			return array != null && array.Length == 1 ? array[0] : key;
		}

		#endregion

		#region State kept per applet instance

		protected void SaveStateValue(string key, object value) { m_Instance.State[key] = value; }

		protected object GetStateValue(string key)
		{
			object value;
			return m_Instance.State.TryGetValue(key, out value) ? value : null;
		}

		protected void ClearStateValue(string key) { m_Instance.State.Remove(key); }

		#endregion

		#region Components

		protected IComponent NewComponent(string moniker) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		protected IComponent NewComponent(string moniker, IAccessUser user) { return ServerApplication.NewComponent(moniker, null, user); }
		protected IComponent NewComponent(string moniker, UserInfo userInfo) { return ServerApplication.NewComponent(moniker, null, CurrentUser); }
		protected IComponent NewComponent(string moniker, IComponent parent, IAccessUser user) { return ServerApplication.NewComponent(moniker, parent, user); }
		protected T NewComponent<T>() where T : class { return ServerApplication.NewComponent<T>(CurrentUser); }
		protected T NewComponent<T>(IAccessUser user) where T : class { return ServerApplication.NewComponent<T>(user); }

		#endregion

		#region Controls and their values in the current view

		// The id the control stands under in ControlValues in the current view; null when absent.
		protected string GetDecoratedName(string id)
		{
			if (id == null)
			{
				return null;
			}
			string found = Shown(VContext.ControlValues.Keys.OfType<string>().Where(k => k == id || k.EndsWith("_" + id)).OrderBy(k => k != id));
			if (found != null)
			{
				return found;
			}
			Control control = FindControl(id);
			return control != null ? ViewControls.DecoratedId(control) : null;
		}

		// Of several controls standing under these ids, the first that the page shows (not one in a hidden box).
		private string Shown(IEnumerable<string> keys)
		{
			List<string> candidates = keys.ToList();
			if (candidates.Count > 1 && m_Instance.Run != null)
			{
				string shown = candidates.FirstOrDefault(k => FindControl(k) != null && FindControl(k).Visible);
				if (shown != null)
				{
					return shown;
				}
			}
			return candidates.FirstOrDefault();
		}

		// The control of the current view with this id (searched recursively); null when absent.
		protected Control FindControl(string id)
		{
			return m_Instance.Run != null ? ViewControls.FindNamed(m_Instance.Run.Root, id) : null;
		}

		protected T FindControl<T>(string id) where T : Control
		{
			return FindControl(id) as T;
		}

		protected object GetControlValue(string id)
		{
			if (id == null)
			{
				return null;
			}
			string key = GetDecoratedName(id);
			return key != null ? VContext.ControlValues[key] : null;
		}

		private string KeyContaining(string part)
		{
			if (part == null)
			{
				return null;
			}
			return Shown(VContext.ControlValues.Keys.OfType<string>().Where(k => k.IndexOf(part, StringComparison.Ordinal) >= 0).OrderBy(k => k.Length));
		}

		protected object GetControlValueContaining(string part)
		{
			string key = KeyContaining(part);
			return key != null ? VContext.ControlValues[key] : null;
		}

		protected T GetControlValueContaining<T>(string part)
		{
			object value = GetControlValueContaining(part);
			return value is T ? (T)value : default(T);
		}

		protected object GetControlValContaining(string part)
		{
			return GetControlValueContaining(part);
		}

		protected T GetControlValContaining<T>(string part)
		{
			return GetControlValueContaining<T>(part);
		}

		// Sets the value in ControlValues, on the control when the view shows it, and in a bound control's component.
		protected Result SetControlValue(string id, object value)
		{
			Result result = Result.Success;
			string key = GetDecoratedName(id) ?? id;
			if (key == null)
			{
				return Result.NoDataFound;
			}
			ControlInfo info = m_Instance.ViewInfos.Values.Select(v => v.Find(key)).FirstOrDefault(c => c != null);
			object stored = value;
			if (info != null && info.Kind == ControlKind.Text)
			{
				stored = Binding.ToText(value);
			}
			else if (info != null && info.Kind == ControlKind.Check)
			{
				object converted;
				stored = Binding.TryConvert(value, typeof(bool), out converted) ? converted : false;
			}
			VContext.ControlValues[key] = stored;
			Control control = FindControl(key);
			if (control is ITextControl && !(stored is GridState))
			{
				((ITextControl)control).Text = Binding.ToText(stored);
			}
			else if (control is System.Web.UI.WebControls.CheckBox && stored is bool)
			{
				((System.Web.UI.WebControls.CheckBox)control).Checked = (bool)stored;
			}
			string path = null;
			IComponent component = info != null ? Binding.Component(this, info.Bind, out path) : null;
			if (component != null)
			{
				result += Binding.Write(component, path, stored);
			}
			return result;
		}

		protected Result SetControlValueContaining(string part, object value)
		{
			string key = KeyContaining(part);
			return key != null ? SetControlValue(key, value) : Result.NoDataFound;
		}

		protected Result SetControlAttribute(string id, string attribute, bool value)
		{
			return Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(id) ?? id, attribute, value));
		}

		protected Result ShowControl(string id, bool visible)
		{
			return SetControlAttribute(id, "Visible", visible);
		}

		// Loads the user control at url into the tab page of the pane and shows that tab page.
		protected Result FillTab(string tabPane, string tabPage, string url)
		{
			return m_Instance.Run != null ? m_Instance.Run.FillTab(tabPane, tabPage, url) : Result.NoDataFound;
		}

		protected Result SetCurrentTab(string tabPane, string tabPage)
		{
			return m_Instance.Run != null ? m_Instance.Run.SetCurrentTab(tabPane, tabPage) : Result.NoDataFound;
		}

		// False when a posted value did not convert to its field's type or a required control was empty.
		protected bool ValidatePageControls()
		{
			return m_Instance.ControlsValid;
		}

		#endregion

		#region Messages

		protected Result OpenMessageBox(string text)
		{
			m_Instance.Session.AddMessage(text);
			return Result.Success;
		}

		protected Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
		{
			m_Instance.Session.AddMessage(type == CmdShowMessageBox.MessageBoxType.Warning ? "Warning: " + text : text);
			return Result.Success;
		}

		protected Result OpenErrorBox(Exception e)
		{
			m_Instance.Session.AddMessage(AppletSession.Failure(e).Description);
			return Result.Success;
		}

		// Shows the text in the message area and beside the control.
		protected Result SetValidationMessage(string id, string text)
		{
			string decorated = GetDecoratedName(id) ?? id;
			if (FindControl(decorated) is IValidationTarget)
			{
				// beside the control and in the message area; else the message area only (when the view shows)
				m_Instance.Session.AddMessage(text);
			}
			m_Instance.ValidationMessages[decorated] = text;
			return Result.Success;
		}

		// The module's string with this id ({0}... filled from args); the id itself when there is none.
		protected string LoadLocalString(string id, params object[] args)
		{
			string text = null;
			Result result = LoadLocalString(ref text, id, args);
			return result.IsSuccess && !result.IsNoDataFound ? text : id;
		}

		protected Result LoadLocalString(ref string text, string id, params object[] args)
		{
			return Strings.LoadLocalString(ref text, this, id, args);
		}

		#endregion

		#region Views, windows and other applets

		// Shows the view in the main frame.
		protected Result SetViewPage(string url)
		{
			m_Instance.ShowView(new ViewEntry { Url = url, Kind = ViewKind.Page }, false);
			return Result.Success;
		}

		// Loads the user control at url into the container control.
		protected Result SwapView(string containerID, string url, out CmdSwapView command)
		{
			command = new CmdSwapView(containerID, url);
			Control container = FindControl(containerID);
			return container != null ? ViewRun.LoadInto(container, url) : Result.NoDataFound;
		}

		// A window: the applet's view when it has none yet, else a window over it.
		protected Result OpenWindow(string url, int width, int height)
		{
			m_Instance.ShowView(new ViewEntry { Url = url, Kind = ViewKind.Window, Width = width, Height = height }, m_Instance.Views.Count > 0);
			return Result.Success;
		}

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			m_Instance.ShowView(new ViewEntry { Url = url, Kind = ViewKind.Modal, Width = width, Height = height, Title = title }, m_Instance.Views.Count > 0);
			return Result.Success;
		}

		// Closes the window the applet opened over its view, else the applet: its parent's view is shown again
		// and its delegate called with args.
		protected Result CloseView(params object[] args)
		{
			if (m_Instance.Views.Count > 1)
			{
				m_Instance.Views.RemoveAt(m_Instance.Views.Count - 1);
				m_Instance.Session.Current = m_Instance;
				return Result.Success;
			}
			return Close(args, true);
		}

		protected Result CloseModalView(params object[] args)
		{
			return CloseView(args);
		}

		// Closes the applet's modal page and then (after the current method) calls its method of that name;
		// a name the applet has no method for is passed on like any other value.
		protected Result CloseModalView(string method, params object[] args)
		{
			if (method == null || !m_Instance.HasMethod(method))
			{
				object[] all = new object[(args != null ? args.Length : 0) + 1];
				all[0] = method;
				if (args != null)
				{
					args.CopyTo(all, 1);
				}
				return CloseView(all);
			}
			if (m_Instance.Views.Count > 1)
			{
				m_Instance.Views.RemoveAt(m_Instance.Views.Count - 1);
			}
			m_Instance.Session.Current = m_Instance;
			AppletInstance instance = m_Instance;
			m_Instance.Session.AfterEvent(() =>
			{
				if (instance.IsOpen)
				{
					instance.Session.Shown(instance.Call(method, args ?? new object[0]));
				}
			});
			return Result.Success;
		}

		// Closes the applet (CleanUpStateSettings) and, after the current method, calls the parent's delegate.
		internal Result Close(object[] args, bool callDelegate)
		{
			AppletInstance instance = m_Instance;
			if (!instance.IsOpen)
			{
				return Result.Success;
			}
			CleanUpStateSettings();
			instance.Session.Remove(instance);
			if (callDelegate && instance.OnClose != null && instance.Parent != null && instance.Parent.IsOpen)
			{
				EventDelegate onClose = instance.OnClose;
				instance.Session.AfterEvent(() =>
				{
					if (instance.Parent.IsOpen)
					{
						instance.Session.Shown(onClose(args ?? new object[0]));
					}
				});
			}
			return Result.Success;
		}

		// The start page: the applet closes.
		protected Result ReturnToHomePage()
		{
			Result result = Close(new object[0], false);
			m_Instance.Session.Current = null;
			return result;
		}

		// Opens the child applet; when it closes, method is called with what it returns.
		protected Result CallChildApplet(string moniker, EventDelegate method, params object[] args)
		{
			AppletInstance child;
			return m_Instance.Session.Open(moniker, m_Instance, method, args, out child);
		}

		// Calls the parent applet's method of that name.
		protected Result CallParentDelegate(string method, params object[] args)
		{
			AppletInstance parent = m_Instance.Parent;
			if (parent == null || parent.Applet == null || !parent.HasMethod(method))
			{
				return Result.NoDataFound;
			}
			return parent.Call(method, args);
		}

		// A property of the applet the delegate links to.
		protected object GetDelegateProperty(VisualDelegate d, string property)
		{
			AppletInstance instance = d != null ? m_Instance.Session.Find(d.AppletID) : null;
			if (instance == null || instance.Applet == null)
			{
				return null;
			}
			PropertyInfo info = instance.Applet.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			return info != null ? info.GetValue(instance.Applet) : null;
		}

		// The popup's result written into the control whose lookup opened it: the grid's selected key or the value.
		public Result SystemPopupClosed(params object[] args)
		{
			if (args == null || args.Length == 0 || args[0] == null || VContext.SourceID == null)
			{
				return Result.NoDataFound;
			}
			GridState state = args[0] as GridState;
			if (state != null)
			{
				return state.SelectedKey != null ? SetControlValue(VContext.SourceID, state.SelectedKey) : Result.NoDataFound;
			}
			return SetControlValue(VContext.SourceID, args[0]);
		}

		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
	}

	// An applet shown inside a container of its parent's page (InitViewEx).
	public abstract class ContainedVisualApplet : VisualApplet
	{
	}

	// An applet that shows one record of a list at a time: Next and Previous move through the list it was opened
	// from (the opener's grid); its info panels are read-only until their edit button is pressed.
	public abstract class InfoViewerApplet : ChildVisualApplet
	{
		private const string InfoKeysState = "InfoViewerKeys";

		// Records the first key and the component holding the record; the opener's grid gives the list.
		public virtual Result InitInfoViewer(object key, string componentName)
		{
			AppletInstance parent = Instance.Parent;
			SaveStateValue("InfoViewerGridName", parent != null && parent.ControlValues[parent.Context.SourceID ?? ""] is GridState ? parent.Context.SourceID : null);
			SaveStateValue("InfoViewerInitVal", UnwrapArray(key));
			SaveStateValue("InfoViewerComponentName", componentName);
			return Result.Success;
		}

		// The key of the record shown.
		internal object CurrentInfoKey()
		{
			string name = GetStateValue("InfoViewerComponentName") as string;
			IComponent component = name != null ? CompList.GetByID(name) : null;
			return component != null && component.PrimaryKey != null && Binding.ToText(component.PrimaryKey).Length > 0 ? component.PrimaryKey : GetStateValue("InfoViewerInitVal");
		}

		// The Next and Previous buttons: the record after or before the one shown.
		public Result InfoNext()
		{
			return Move(1);
		}

		public Result InfoPrevious()
		{
			return Move(-1);
		}

		private Result Move(int step)
		{
			List<object> keys = GetStateValue(InfoKeysState) as List<object>;
			if (keys == null)
			{
				keys = Instance.InfoListOfOpener(GetStateValue("InfoViewerGridName") as string, GetStateValue("InfoViewerInitVal"));
				SaveStateValue(InfoKeysState, keys);
			}
			string current = Binding.ToText(CurrentInfoKey());
			int next = keys.FindIndex(k => Binding.ToText(k) == current) + step;
			if (next < 0 || next >= keys.Count)
			{
				return OpenMessageBox(step > 0 ? "This is the last record of the list." : "This is the first record of the list.");
			}
			return step > 0 ? InfoNextButtonClicked(keys[next], false) : InfoPreviousButtonClicked(keys[next], false);
		}

		// Shows the record of the key (a number given as text is that number).
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			return ShowRecord(val);
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			return ShowRecord(val);
		}

		private Result ShowRecord(object val)
		{
			Result result = Result.Success;
			string name = GetStateValue("InfoViewerComponentName") as string;
			IComponent component = name != null ? CompList.GetByID(name) : null;
			int number;
			object key = val is string && int.TryParse((string)val, out number) ? number : val;
			if (component != null && key != null && Binding.ToText(key).Length > 0)
			{
				component.PrimaryKey = key;
				result += component.LoadByKey();
			}
			Instance.EditingPanel = null;
			if (result.IsSuccess)
			{
				result += InitialLoad(name);
			}
			return result;
		}

		// A record of the list shown: the view bound to it again, the contained applets following it.
		protected virtual Result InitialLoad(string id)
		{
			Result result = Result.Success;
			if (Instance.Run != null)
			{
				result += Instance.Run.BindFromComponents(null);
			}
			result += ToChildApplets();
			return result;
		}

		// The edit button of an info panel: its fields become editable.
		public virtual Result InfoEditButtonClicked(string editID)
		{
			Instance.EditingPanel = editID ?? "";
			return Result.Success;
		}

		// The cancel button of an info panel in edit mode: the record as saved, read-only again.
		public Result InfoCancelButtonClicked()
		{
			Instance.EditingPanel = null;
			return ShowRecord(CurrentInfoKey());
		}
	}
}

namespace Welririx.Search
{
	using System;
	using System.Collections;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.Core.Data.Paging;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	// A search view: criteria controls bound to entity paths and a result grid listing the collection its
	// Moniker names. As a popup, Select closes it with the grid's state.
	public abstract class SearchApplet : Welririx.UI.Web.ChildVisualApplet
	{
		// Key in VContext.ControlValues of the result grid's id.
		public const string EditBoxGridName = "EditBoxGridName";

		private string m_SearchView;
		private DBOperativeCollection m_InitialWheres;

		protected string DefaultTitle { get; set; }

		// Opens the search view, as a popup window when modal (or inWindow), else in the main frame; the
		// initial wheres restrict every search of it.
		public Result InitView(bool modal, string url) { return InitView(modal, false, url, null); }
		public Result InitView(bool modal, string url, DBOperativeCollection wheres) { return InitView(modal, false, url, wheres); }
		public Result InitView(bool modal, bool inWindow, string url) { return InitView(modal, inWindow, url, null); }

		public Result InitView(bool modal, bool inWindow, string url, DBOperativeCollection wheres)
		{
			Result result = Result.Success;
			m_SearchView = url;
			m_InitialWheres = wheres;
			if (modal || inWindow)
			{
				result += OpenModalWindow(url, 700, 500, DefaultTitle ?? "Search");
			}
			else
			{
				result += SetViewPage(url);
			}
			return result;
		}

		// The result grid's id goes into ControlValues[EditBoxGridName]; a search opened with wheres lists at once.
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			ControlInfo grid = ResultGrid();
			if (grid != null)
			{
				VContext.ControlValues[EditBoxGridName] = grid.DecoratedId;
			}
			if (result.IsSuccess && m_InitialWheres != null && m_InitialWheres.Count > 0)
			{
				result += PerformSearch();
			}
			return result;
		}

		// Searches with one where per filled criterion of the view.
		public virtual Result PerformSearch()
		{
			return PerformSearch(CriteriaWheres(), false);
		}

		// Searches with the wheres and (unless substitute) the initial ones: loads the grid's collection, makes a
		// table with a column per grid column, LoadGridData.
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			DBOperativeCollection all = new DBOperativeCollection();
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			if (!substitute && m_InitialWheres != null)
			{
				all.AddRange(m_InitialWheres);
			}
			ControlInfo grid = ResultGrid();
			if (grid == null)
			{
				return new Result(0, ResultSeverity.Error, "The search view " + m_SearchView + " has no result grid.");
			}
			GridState state = ViewRun.GridStateOf(Instance, grid);
			DataTablePager table;
			result += Search(grid, all, out table);
			if (result.HasFailed)
			{
				return result;
			}
			state.Source = () =>
			{
				DataTablePager again;
				Search(grid, all, out again);
				return again;
			};
			result += LoadGridData(table, state);
			return result;
		}

		// Searches with the view's criteria and these wheres.
		protected Result PerformSearchAddingWhereOps(DBOperativeCollection wheres)
		{
			DBOperativeCollection all = CriteriaWheres();
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			return PerformSearch(all, false);
		}

		// Puts the table's rows into the grid.
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			return gridState.AddData(table);
		}

		// Opens another search view as a popup; its Select calls method with the grid's state.
		protected Result OpenCustomSearchWindow(EventDelegate method, bool modal, bool inWindow, string url)
		{
			AppletInstance popup;
			return Instance.Session.Open(typeof(CustomSearchApplet).FullName, Instance, method, new object[] { modal, inWindow, url }, out popup);
		}

		// The popup's Select: closes it with the result grid's state (a row must be ticked).
		public Result Select()
		{
			ControlInfo grid = ResultGrid();
			GridState state = grid != null ? ViewRun.GridStateOf(Instance, grid) : null;
			if (state == null || state.SelectedRows.Count == 0)
			{
				return OpenMessageBox("Select a row in the grid first.");
			}
			return CloseView(state);
		}

		// The popup's Close: closes it returning nothing.
		public Result Cancel()
		{
			return Close(new object[0], false);
		}

		#region Criteria and results

		private ViewInfo SearchView()
		{
			ViewInfo view = null;
			if (m_SearchView != null)
			{
				Instance.ViewInfos.TryGetValue(m_SearchView, out view);
			}
			return view;
		}

		private ControlInfo ResultGrid()
		{
			ViewInfo view = SearchView();
			if (view == null)
			{
				return null;
			}
			List<ControlInfo> grids = view.Controls.Where(c => c.Kind == ControlKind.Grid).ToList();
			return grids.FirstOrDefault(g => !string.IsNullOrEmpty(g.Moniker)) ?? grids.FirstOrDefault();
		}

		// One where per filled criterion: Like when the text holds % or ?, else EqualsTo; a range's from/to
		// GreaterThanOrEqualTo/LessThanOrEqualTo; a bound check box when ticked.
		private DBOperativeCollection CriteriaWheres()
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			ViewInfo view = SearchView();
			if (view == null)
			{
				return wheres;
			}
			Hashtable values = VContext.ControlValues;
			foreach (ControlInfo info in view.Controls.Where(c => !string.IsNullOrEmpty(c.Bind)))
			{
				if (info.Kind == ControlKind.Text)
				{
					string text = Converter.CastToString(values[info.DecoratedId]).Trim();
					if (text.Length > 0)
					{
						ComparisonOperator op = text.IndexOf('%') >= 0 || text.IndexOf('?') >= 0 ? ComparisonOperator.Like : ComparisonOperator.EqualsTo;
						wheres.Add(new IDOperativeByCommonID(Configuration.AppId, info.Bind, op, text));
					}
				}
				else if (info.Kind == ControlKind.Check && values[info.DecoratedId] is bool && (bool)values[info.DecoratedId])
				{
					wheres.Add(new IDOperativeByCommonID(Configuration.AppId, info.Bind, ComparisonOperator.EqualsTo, true));
				}
				else if (info.Kind == ControlKind.Range)
				{
					string from = Converter.CastToString(values[info.DecoratedId + ViewRun.FromSuffix]).Trim();
					string to = Converter.CastToString(values[info.DecoratedId + ViewRun.ToSuffix]).Trim();
					if (from.Length > 0)
					{
						wheres.Add(new IDOperativeByCommonID(Configuration.AppId, info.Bind, ComparisonOperator.GreaterThanOrEqualTo, from));
					}
					if (to.Length > 0)
					{
						wheres.Add(new IDOperativeByCommonID(Configuration.AppId, info.Bind, ComparisonOperator.LessThanOrEqualTo, to));
					}
				}
			}
			return wheres;
		}

		// The grid's collection (by its moniker) loaded with the wheres, as a table of the grid's columns.
		private Result Search(ControlInfo grid, DBOperativeCollection wheres, out DataTablePager table)
		{
			table = null;
			if (string.IsNullOrEmpty(grid.Moniker))
			{
				return new Result(0, ResultSeverity.Error, "The grid " + grid.ID + " names no collection (Moniker).");
			}
			IComponent collection = ServerApplication.NewComponent(grid.Moniker, null, CurrentUser);
			if (collection == null || !(collection is IEnumerable))
			{
				return new Result(0, ResultSeverity.Error, "No collection " + grid.Moniker + ".");
			}
			Result loaded = collection.Load(wheres);
			if (loaded.HasFailed)
			{
				return loaded;
			}
			table = Binding.Table((IEnumerable)collection, grid.Columns);
			return Result.Success;
		}

		#endregion
	}

	// The search applet behind OpenCustomSearchWindow: a popup over another search view.
	public sealed class CustomSearchApplet : SearchApplet
	{
	}
}

// Stand-in of the Welririx framework's applet runtime (Welririx.UI.Web): what happens on each request to an
// applet's view, in the browser (Page) and in the headless host (AppletHost) alike: the view context is
// set, the state retrieved, bound controls filled on the first showing (InitialLoad), posted values copied
// into ControlValues and the bound components and the pressed control's method called on a post, the state
// saved, and before rendering the queued commands applied and the values put into the controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	internal enum ControlKind
	{
		Text,
		Check,
		Range,
		Grid,
		Button,
		Lookup,
		Other
	}

	// A control of a view as the runtime knows it after the view was shown.
	internal class ControlInfo
	{
		public string ID;
		public string DecoratedId;
		public ControlKind Kind;
		public string Bind;
		public string Method;
		public string Argument;
		public string Format;
		public bool Required;
		public string Caption;
		// Grids: the columns, the collection they list and the column holding the row key.
		public List<GridState.ColumnInfo> Columns;
		public string Moniker;
		public string KeyColumn;
		public bool MultiSelect;
	}

	// The controls of a view (by decorated id), kept from its last showing.
	internal class ViewInfo
	{
		public string Url;
		public List<ControlInfo> Controls = new List<ControlInfo>();

		public ControlInfo Find(string id)
		{
			return Controls.FirstOrDefault(c => c.DecoratedId == id) ?? Controls.FirstOrDefault(c => c.ID == id);
		}

		// The controls under root, not those inside the containers skip names (contained applets' views).
		public static ViewInfo Build(Control root, string url, Func<Control, bool> skip)
		{
			ViewInfo view = new ViewInfo { Url = url };
			foreach (Control control in Walk(root, skip))
			{
				ControlInfo info = Describe(control);
				if (info != null)
				{
					view.Controls.Add(info);
				}
			}
			return view;
		}

		// Every control under root (a grid's columns included), depth first, not descending into those skip names.
		public static IEnumerable<Control> Walk(Control root, Func<Control, bool> skip)
		{
			if (root == null)
			{
				yield break;
			}
			foreach (Control child in root.Controls)
			{
				yield return child;
				if (skip(child))
				{
					continue;
				}
				foreach (Control inner in Walk(child, skip))
				{
					yield return inner;
				}
			}
			Grid grid = root as Grid;
			if (grid != null)
			{
				foreach (GridColumn column in grid.Columns.Where(c => c.Parent != grid))
				{
					yield return column;
				}
			}
		}

		internal static ControlInfo Describe(Control control)
		{
			if (string.IsNullOrEmpty(control.ID))
			{
				return null;
			}
			ControlInfo info = new ControlInfo { ID = control.ID, DecoratedId = ViewControls.DecoratedId(control), Kind = ControlKind.Other };
			EditBox editBox = control as EditBox;
			HTMLComments comments = control as HTMLComments;
			Controls.CheckBox checkBox = control as Controls.CheckBox;
			SearchRange range = control as SearchRange;
			Grid grid = control as Grid;
			Controls.Button button = control as Controls.Button;
			Controls.Label link = control as Controls.Label;
			if (editBox != null)
			{
				info.Kind = ControlKind.Text;
				info.Bind = editBox.Bind;
				info.Required = editBox.Required;
				info.Method = editBox.Method;
				info.Argument = editBox.Argument;
				info.Caption = editBox.Caption;
				info.Format = editBox.Format;
			}
			else if (comments != null)
			{
				info.Kind = ControlKind.Text;
				info.Bind = comments.Bind;
				info.Required = comments.Required;
				info.Caption = comments.Caption;
			}
			else if (checkBox != null)
			{
				info.Kind = ControlKind.Check;
				info.Bind = checkBox.Bind;
				info.Caption = checkBox.Text;
			}
			else if (range != null)
			{
				info.Kind = ControlKind.Range;
				info.Bind = range.Bind;
				info.Caption = range.Caption;
			}
			else if (grid != null)
			{
				info.Kind = ControlKind.Grid;
				info.Bind = grid.Bind;
				info.Moniker = grid.Moniker ?? grid.Columns.Select(c => c.Moniker).FirstOrDefault(m => !string.IsNullOrEmpty(m));
				info.KeyColumn = grid.KeyColumn;
				info.MultiSelect = grid.MultiSelect;
				info.Columns = grid.Columns.Select(c => new GridState.ColumnInfo { ID = c.ID, Bind = c.Bind, HeaderText = c.HeaderText, HideAlways = c.HideAlways, Zoom = c.Zoom, ZoomColumn = c.ZoomColumn }).ToList();
			}
			else if (button != null)
			{
				info.Kind = ControlKind.Button;
				info.Method = button.Method;
				info.Argument = button.Argument;
				info.Caption = button.Text;
			}
			else if (link != null && !string.IsNullOrEmpty(link.Method))
			{
				info.Kind = ControlKind.Button;
				info.Method = link.Method;
				info.Caption = link.Text;
			}
			return info;
		}
	}

	// Finding the controls of a view and their decorated ids.
	public static class ViewControls
	{
		// The id a control stands under in ControlValues: its id behind the ids of the user controls around it.
		public static string DecoratedId(Control control)
		{
			string id = control.ID;
			for (Control parent = control.Parent; parent != null && !(parent is System.Web.UI.Page); parent = parent.Parent)
			{
				if (parent is INamingContainer && !string.IsNullOrEmpty(parent.ID))
				{
					id = parent.ID + "_" + id;
				}
			}
			return id;
		}

		// Every control under root (a grid's columns included), depth first.
		public static IEnumerable<Control> All(Control root)
		{
			return ViewInfo.Walk(root, c => false);
		}

		// False for a control the page does not show: hidden, or on a tab page that is not the one shown.
		public static bool IsShown(Control control)
		{
			for (Control c = control; c != null; c = c.Parent)
			{
				TabPane pane = c.Parent as TabPane;
				if (!c.Visible || pane != null && c is TabPage && pane.CurrentPage != c)
				{
					return false;
				}
			}
			return true;
		}

		// The control whose id or decorated id this is; null when the view has none.
		public static Control Find(Control root, string id)
		{
			if (root == null || string.IsNullOrEmpty(id))
			{
				return null;
			}
			List<Control> all = All(root).Where(c => !string.IsNullOrEmpty(c.ID)).ToList();
			return all.FirstOrDefault(c => DecoratedId(c) == id) ?? all.Where(c => c.ID == id).OrderBy(c => !c.Visible).FirstOrDefault();
		}

		// The control an applet names by its plain id: of several (a page's hidden field and a tab's), the one shown.
		public static Control FindNamed(Control root, string id)
		{
			Control exact = Find(root, id);
			if (exact == null || exact.Visible || id.IndexOf('_') >= 0)
			{
				return exact;
			}
			return All(root).FirstOrDefault(c => c.ID == id && c.Visible) ?? exact;
		}
	}

	// Component values for controls and grids: Bind="CompId.Path" reads and writes a CompList component.
	internal static class Binding
	{
		// "Inspection.InspectionType.Code" -> the CompList component "Inspection" and the path "InspectionType.Code".
		public static IComponent Component(VisualApplet applet, string bind, out string path)
		{
			path = null;
			if (string.IsNullOrEmpty(bind))
			{
				return null;
			}
			if (bind.IndexOf('.') < 0)
			{
				// a collection of the CompList itself
				path = "";
				return applet.Components.GetByID(bind);
			}
			int dot = bind.IndexOf('.');
			path = bind.Substring(dot + 1);
			return applet.Components.GetByID(bind.Substring(0, dot));
		}

		public static object Read(object component, string path)
		{
			return string.IsNullOrEmpty(path) ? component : Query.Evaluate(component, path);
		}

		// Sets the value at the path, text converted to the property's type; a box showing the date or the time
		// of a field changes only that part.
		public static Result Write(object component, string path, object value, string format)
		{
			object current = string.IsNullOrEmpty(format) ? null : Read(component, path);
			if (current is DateTime)
			{
				string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
				DateTime date = (DateTime)current;
				DateTime part;
				if (text.Length == 0)
				{
					value = format == "Time" ? (object)date.Date : NullDefault.DateTimeDefault;
				}
				else if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out part))
				{
					value = format == "Time" ? date.Date + part.TimeOfDay : part.Date + (date == NullDefault.DateTimeDefault ? TimeSpan.Zero : date.TimeOfDay);
				}
			}
			return Write(component, path, value);
		}

		// Sets the value at the path, text converted to the property's type.
		public static Result Write(object component, string path, object value)
		{
			int dot = path.LastIndexOf('.');
			object owner = dot < 0 ? component : Query.Evaluate(component, path.Substring(0, dot));
			string name = dot < 0 ? path : path.Substring(dot + 1);
			PropertyInfo property = owner == null ? null : owner.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property == null || !property.CanWrite)
			{
				// a first segment naming the entity itself
				if (dot > 0 && owner != null && owner == component && path.IndexOf('.') == dot)
				{
					return Write(component, name, value);
				}
				return new Result(0, ResultSeverity.Error, "Nothing to bind at " + path + ".");
			}
			if (IsReference(property.PropertyType) && !(value is IComponent))
			{
				return WriteReference((Component)owner, property, value);
			}
			object converted;
			if (!TryConvert(value, property.PropertyType, out converted))
			{
				return new Result(0, ResultSeverity.Error, "'" + value + "' is not a valid " + Describe(property.PropertyType) + ".");
			}
			property.SetValue(owner, converted);
			return Result.Success;
		}

		private static bool IsReference(Type type)
		{
			return type.IsInterface && typeof(IComponent).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type) && ComponentRegistry.ClassOf(type) != null;
		}

		// Text written into a reference: the row with that id (EmployeeID, Code, ...) or, without one, that key.
		private static Result WriteReference(Component owner, PropertyInfo property, object value)
		{
			Component reference = ComponentRegistry.Create(property.PropertyType, owner.User);
			string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
			int key;
			if (text.Length > 0 && reference.IdField != null)
			{
				reference.GetType().GetProperty(reference.IdField).SetValue(reference, text);
				reference.LoadByID();
			}
			else if (text.Length > 0 && int.TryParse(text, out key))
			{
				reference.PrimaryKey = key;
				reference.LoadByKey();
			}
			else if (text.Length > 0)
			{
				return new Result(0, ResultSeverity.Error, "'" + text + "' is not a valid number.");
			}
			property.SetValue(owner, reference);
			return Result.Success;
		}

		private static string Describe(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			return type == typeof(DateTime) ? "date" : type == typeof(bool) ? "yes/no value" : type == typeof(string) ? "text" : "number";
		}

		public static bool TryConvert(object value, Type type, out object converted)
		{
			converted = null;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			string text = value as string;
			if (value == null || (text != null && text.Trim().Length == 0))
			{
				converted = target == typeof(string) ? NullDefault.StringDefault
					: target == typeof(DateTime) && target == type ? NullDefault.DateTimeDefault
					: target.IsValueType && target == type ? Activator.CreateInstance(target) : null;
				return true;
			}
			if (target.IsInstanceOfType(value))
			{
				converted = value;
				return true;
			}
			text = text ?? Convert.ToString(value, CultureInfo.InvariantCulture);
			try
			{
				if (target == typeof(DateTime))
				{
					converted = DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture);
				}
				else if (target == typeof(bool))
				{
					converted = text == "on" || text == "1" || bool.Parse(text);
				}
				else if (target.IsEnum)
				{
					converted = Enum.Parse(target, text.Trim(), true);
				}
				else
				{
					converted = Convert.ChangeType(text.Trim(), target, CultureInfo.InvariantCulture);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// The text a box showing the date or the time part of a field shows.
		public static string ToText(object value, string format)
		{
			if (value is DateTime && (DateTime)value != NullDefault.DateTimeDefault && !string.IsNullOrEmpty(format))
			{
				return ((DateTime)value).ToString(format == "Time" ? "HH:mm" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			return ToText(value);
		}

		// The text a control or a grid cell shows for a value.
		public static string ToText(object value)
		{
			if (value == null || value is DBNull)
			{
				return "";
			}
			if (value is DateTime)
			{
				DateTime date = (DateTime)value;
				return date == NullDefault.DateTimeDefault ? "" : date.TimeOfDay == TimeSpan.Zero ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			}
			Component component = value as Component;
			if (component != null)
			{
				foreach (string id in new[] { "EmployeeID", "ApplicationNumber", "Code" })
				{
					if (component.Property(id) != null)
					{
						return Convert.ToString(component.GetValue(id), CultureInfo.InvariantCulture).Trim();
					}
				}
				return component.Key > 1 ? component.Key.ToString(CultureInfo.InvariantCulture) : "";
			}
			if (value is bool)
			{
				return (bool)value ? "Yes" : "No";
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		// A value as it goes into a result table: components by their id, unset dates as DBNull.
		private static object Cell(object value)
		{
			if (value == null || (value is DateTime && (DateTime)value == NullDefault.DateTimeDefault))
			{
				return DBNull.Value;
			}
			return value is Component ? ToText(value) : value;
		}

		// A table with a column per grid column (named by its id) filled from the column's bind path on each
		// item, and the item's key in KeyColumnName.
		public static DataTablePager Table(IEnumerable items, IList<GridState.ColumnInfo> columns)
		{
			DataTablePager table = new DataTablePager();
			foreach (GridState.ColumnInfo column in columns)
			{
				string name = column.ID ?? column.Bind;
				if (name != null && !table.Columns.Contains(name))
				{
					table.Columns.Add(name, typeof(object));
				}
			}
			table.Columns.Add(GridState.KeyColumnName, typeof(object));
			if (items == null)
			{
				return table;
			}
			foreach (object item in items)
			{
				DataRow row = table.NewRow();
				foreach (GridState.ColumnInfo column in columns)
				{
					string name = column.ID ?? column.Bind;
					if (name != null && !string.IsNullOrEmpty(column.Bind))
					{
						row[name] = Cell(Query.Evaluate(item, column.Bind));
					}
				}
				IReadOnlyComponent component = item as IReadOnlyComponent;
				row[GridState.KeyColumnName] = component != null && component.PrimaryKey != null ? component.PrimaryKey : DBNull.Value;
				table.Rows.Add(row);
			}
			return table;
		}
	}

	// One request to an applet's view: the page's applet and, under it, a run per contained applet whose view
	// shows in a container of the page.
	internal class ViewRun
	{
		public const string EventField = "__wxevent";
		public const string ViewField = "__wxview";
		// Event of the host's plain page: close the applet without returning anything.
		public const string CloseEvent = "__close";
		// Suffixes of the form fields that say a check box or a grid was on the page, and a grid's ticked rows.
		public const string PresentSuffix = "$present";
		public const string SelectSuffix = "$sel";
		// Suffixes of the events of a grid (zoom link, Add, a row's Delete and Edit) and of a tab pane's tab button.
		public const string ZoomSuffix = "$zoom$";
		public const string AddSuffix = "$add";
		public const string DeleteSuffix = "$delete$";
		public const string EditSuffix = "$edit$";
		public const string TabSuffix = "$tab$";
		public const string RowSelectSuffix = "$select";
		public const string FromSuffix = "_From";
		public const string ToSuffix = "_To";

		private readonly AppletInstance m_Instance;
		private readonly Controls.Page m_Page;
		private readonly ViewRun m_Parent;
		private readonly List<ViewRun> m_Children = new List<ViewRun>();
		private ViewInfo m_View;
		private bool m_Restoring;
		private bool m_Shown;
		private bool m_New;

		public ViewRun(AppletInstance instance, Controls.Page page, Control root, string url) : this(instance, page, root, url, null)
		{
		}

		private ViewRun(AppletInstance instance, Controls.Page page, Control root, string url, ViewRun parent)
		{
			m_Instance = instance;
			m_Page = page;
			Root = root;
			Url = url;
			m_Parent = parent;
		}

		public Control Root { get; private set; }
		public string Url { get; private set; }

		// The first button of the view (the one Enter in a text box presses), or null.
		public ControlInfo DefaultButton
		{
			get
			{
				return m_View == null ? null : m_View.Controls.FirstOrDefault(c => c.Kind == ControlKind.Button && !string.IsNullOrEmpty(c.Method)
					&& ViewControls.Find(Root, c.DecoratedId) is System.Web.UI.WebControls.WebControl && ((System.Web.UI.WebControls.WebControl)ViewControls.Find(Root, c.DecoratedId)).Enabled && ViewControls.Find(Root, c.DecoratedId).Visible);
			}
		}

		private AppletSession Session
		{
			get { return m_Instance.Session; }
		}

		private VisualApplet Applet
		{
			get { return m_Instance.Applet; }
		}

		// This run and the runs of the contained applets under it.
		private IEnumerable<ViewRun> All()
		{
			yield return this;
			foreach (ViewRun child in m_Children.ToList())
			{
				foreach (ViewRun run in child.All())
				{
					yield return run;
				}
			}
		}

		#region Begin, first showing, post

		// The view context is set, what filled the view's containers loaded again, the state retrieved.
		public Result Begin()
		{
			Result result = Result.Success;
			if (m_Parent == null)
			{
				Session.Rendering = m_Instance;
				m_Page.Owner = m_Instance;
			}
			m_Instance.Run = this;
			m_Instance.Context.Page = m_Page;
			m_Instance.ControlsValid = true;
			m_Restoring = true;
			result += JoinContainers(Root);
			foreach (ContentEntry entry in m_Instance.Contents.Where(c => string.Equals(c.View, Url, StringComparison.OrdinalIgnoreCase)).ToList())
			{
				Control container = ViewControls.Find(Root, entry.Container);
				if (container != null)
				{
					result += Load(container, entry.Url, false);
				}
			}
			m_Restoring = false;
			if (m_Parent == null)
			{
				RestoreControlState();
			}
			Refresh();
			if (Applet != null && !m_New)
			{
				// (an applet created in this request has no state to retrieve yet)
				result += Guard(() => Applet.RunRetrieveStateSettings());
			}
			return result;
		}

		// The view's controls as the runtime knows them, its grids joined to their states, its tab panes to the tab shown.
		private void Refresh()
		{
			m_View = ViewInfo.Build(Root, Url, IsContainedHost);
			m_Instance.ViewInfos[Url] = m_View;
			foreach (ControlInfo info in m_View.Controls.Where(c => c.Kind == ControlKind.Grid))
			{
				((Grid)ViewControls.Find(Root, info.DecoratedId)).State = GridStateOf(info);
			}
			foreach (TabPane pane in Controls().OfType<TabPane>())
			{
				string tab;
				pane.CurrentTab = m_Instance.TabState.TryGetValue(ViewControls.DecoratedId(pane), out tab) ? tab : pane.CurrentTab;
			}
		}

		// The controls of the view, not those of contained applets' views.
		private IEnumerable<Control> Controls()
		{
			return ViewInfo.Walk(Root, IsContainedHost);
		}

		// First showing: values kept from before go into the controls, the others join ControlValues; InitialLoad();
		// then the same for the contained applets.
		public Result Show()
		{
			Result result = Result.Success;
			m_Shown = true;
			TakeControlValues(null);
			ViewEntry entry = m_Instance.Views.LastOrDefault(v => string.Equals(v.Url, Url, StringComparison.OrdinalIgnoreCase));
			if (Applet != null && (entry == null || !entry.Shown))
			{
				if (entry != null)
				{
					entry.Shown = true;
				}
				result += Guard(() => Applet.RunInitialLoad());
				Session.RunAfterEvent();
				// bound grids an InitialLoad override left empty (it does not call the base's) list their collections
				foreach (ControlInfo grid in m_View.Controls.Where(c => c.Kind == ControlKind.Grid && !string.IsNullOrEmpty(c.Bind) && GridStateOf(c).Source == null && GridStateOf(c).Rows.Count == 0).ToList())
				{
					result += BindFromComponents(null, grid.DecoratedId);
				}
			}
			if (Applet != null)
			{
				// the bound boxes show what their components hold (also shown again after a window over it closed)
				ShowComponentValues();
			}
			foreach (ViewRun child in m_Children.ToList().Where(c => !c.m_Shown))
			{
				result += child.Show();
			}
			return result;
		}

		// Controls (under scope) not in ControlValues yet join it with what they show.
		private void TakeControlValues(Control scope)
		{
			Hashtable values = m_Instance.ControlValues;
			HashSet<string> inScope = scope != null ? new HashSet<string>(ViewInfo.Walk(scope, IsContainedHost).Where(c => !string.IsNullOrEmpty(c.ID)).Select(ViewControls.DecoratedId)) : null;
			foreach (ControlInfo info in m_View.Controls.Where(c => inScope == null || inScope.Contains(c.DecoratedId)))
			{
				Control control = ViewControls.Find(Root, info.DecoratedId);
				switch (info.Kind)
				{
					case ControlKind.Text:
						if (!values.ContainsKey(info.DecoratedId))
						{
							values[info.DecoratedId] = ((ITextControl)control).Text ?? "";
						}
						break;
					case ControlKind.Check:
						if (!values.ContainsKey(info.DecoratedId))
						{
							values[info.DecoratedId] = ((Controls.CheckBox)control).Checked;
						}
						break;
					case ControlKind.Range:
						if (!values.ContainsKey(info.DecoratedId + FromSuffix))
						{
							values[info.DecoratedId + FromSuffix] = ((SearchRange)control).From ?? "";
							values[info.DecoratedId + ToSuffix] = ((SearchRange)control).To ?? "";
						}
						break;
				}
			}
		}

		// The grid's state in ControlValues (made on its first showing), its columns those of the grid.
		public GridState GridStateOf(ControlInfo info)
		{
			return GridStateOf(m_Instance, info);
		}

		internal static GridState GridStateOf(AppletInstance instance, Grid grid)
		{
			ControlInfo info = ViewInfo.Describe(grid);
			info.DecoratedId = info.DecoratedId ?? grid.ID;
			return GridStateOf(instance, info);
		}

		internal static GridState GridStateOf(AppletInstance instance, ControlInfo info)
		{
			GridState state = instance.ControlValues[info.DecoratedId] as GridState;
			if (state == null)
			{
				state = new GridState { ID = info.DecoratedId };
				instance.ControlValues[info.DecoratedId] = state;
			}
			state.ID = info.DecoratedId;
			state.KeyColumn = info.KeyColumn;
			state.MultiSelect = info.MultiSelect;
			if (info.Columns.Count > 0)
			{
				state.Columns = info.Columns;
			}
			return state;
		}

		// InitialLoad's base: bound controls (under scope) get their components' values, bound grids their
		// collections' rows.
		public Result BindFromComponents(Control scope, string only = null)
		{
			Result result = Result.Success;
			HashSet<string> inScope = scope != null ? new HashSet<string>(ViewInfo.Walk(scope, IsContainedHost).Where(c => !string.IsNullOrEmpty(c.ID)).Select(ViewControls.DecoratedId)) : null;
			foreach (ControlInfo info in m_View.Controls.Where(c => !string.IsNullOrEmpty(c.Bind) && (inScope == null || inScope.Contains(c.DecoratedId)) && (only == null || c.DecoratedId == only)))
			{
				string path;
				IComponent component = Binding.Component(Applet, info.Bind, out path);
				if (component == null)
				{
					continue;
				}
				if (info.Kind == ControlKind.Text || info.Kind == ControlKind.Check)
				{
					ShowComponentValue(info, component, path);
				}
				else if (info.Kind == ControlKind.Grid)
				{
					ControlInfo grid = info;
					GridState state = GridStateOf(grid);
					// the rows again: a collection its (saved) parent owns from the database, another (a search's, an
					// unsaved parent's) as it holds them
					state.Source = () =>
					{
						IReadOnlyComponent owned = Binding.Read(component, path) as IReadOnlyComponent;
						PropertyInfo parent = owned != null ? owned.GetType().GetProperty("ParentField") : null;
						if (parent != null && parent.GetValue(owned) != null && owned.PrimaryKey is int && (int)owned.PrimaryKey > 1)
						{
							owned.Load();
						}
						return Binding.Table(Binding.Read(component, path) as IEnumerable, grid.Columns);
					};
					result += state.AddData(Binding.Table(Binding.Read(component, path) as IEnumerable, grid.Columns));
				}
			}
			return result;
		}

		// The collection the grid (by decorated id) is bound to, or null.
		public IEnumerable BoundCollection(string gridId)
		{
			ControlInfo grid = m_View != null ? m_View.Find(gridId) : null;
			string path = null;
			IComponent component = grid != null ? Binding.Component(Applet, grid.Bind, out path) : null;
			return component != null ? Binding.Read(component, path) as IEnumerable : null;
		}

		// DefaultSaveRule: the values of the bound controls written into their components; those components.
		public IList<IComponent> WriteBoundControls()
		{
			List<IComponent> components = new List<IComponent>();
			foreach (ControlInfo info in m_View.Controls.Where(c => (c.Kind == ControlKind.Text || c.Kind == ControlKind.Check) && !string.IsNullOrEmpty(c.Bind)))
			{
				string path;
				IComponent component = Binding.Component(Applet, info.Bind, out path);
				if (component != null && m_Instance.ControlValues.ContainsKey(info.DecoratedId))
				{
					Binding.Write(component, path, m_Instance.ControlValues[info.DecoratedId], info.Format);
					if (!components.Contains(component))
					{
						components.Add(component);
					}
				}
			}
			return components;
		}

		// A post: values copied into ControlValues and the bound components, then the pressed control's method;
		// contained applets that appeared meanwhile are shown.
		public Result Post(NameValueCollection form)
		{
			Result result = Result.Success;
			foreach (ViewRun run in All().ToList())
			{
				run.CopyPosted(form);
			}
			if (Applet == null || m_Instance.CurrentView == null)
			{
				if (form[EventField] == CloseEvent)
				{
					Session.Remove(m_Instance);
				}
				return result;
			}
			string source = form[EventField];
			if (source == CloseEvent)
			{
				// the window's close box: the window over the applet's view, else the applet, closes returning nothing
				return m_Instance.Views.Count > 1 ? CloseWindow() : Applet.Close(new object[0], false);
			}
			foreach (ViewRun run in All().ToList())
			{
				run.WriteBoundValues(form);
			}
			ViewRun owner = All().LastOrDefault(r => r.Owns(source)) ?? this;
			result += owner.Event(source);
			Session.RunAfterEvent();
			foreach (ViewRun run in All().ToList())
			{
				run.ShowComponentValues();
			}
			foreach (ViewRun run in All().Where(r => r.m_New && !r.m_Shown).ToList())
			{
				result += run.Show();
			}
			return result;
		}

		// After an event the bound boxes show what their components hold (a box whose value did not convert keeps it).
		private void ShowComponentValues()
		{
			foreach (ControlInfo info in m_View.Controls.Where(c => (c.Kind == ControlKind.Text || c.Kind == ControlKind.Check) && !string.IsNullOrEmpty(c.Bind) && !m_Instance.ValidationMessages.ContainsKey(c.DecoratedId)))
			{
				string path;
				IComponent component = Binding.Component(Applet, info.Bind, out path);
				if (component != null)
				{
					ShowComponentValue(info, component, path);
				}
			}
		}

		// A bound box or check box gets the value at its path.
		private void ShowComponentValue(ControlInfo info, IComponent component, string path)
		{
			object value = Binding.Read(component, path);
			Control control = ViewControls.Find(Root, info.DecoratedId);
			if (info.Kind == ControlKind.Text)
			{
				string text = Binding.ToText(value, info.Format);
				m_Instance.ControlValues[info.DecoratedId] = text;
				((ITextControl)control).Text = text;
			}
			else if (value is bool)
			{
				m_Instance.ControlValues[info.DecoratedId] = value;
				((Controls.CheckBox)control).Checked = (bool)value;
			}
		}

		private void CopyPosted(NameValueCollection form)
		{
			Hashtable values = m_Instance.ControlValues;
			foreach (ControlInfo info in m_View.Controls)
			{
				Control control = ViewControls.Find(Root, info.DecoratedId);
				switch (info.Kind)
				{
					case ControlKind.Text:
						if (form[info.DecoratedId] != null)
						{
							values[info.DecoratedId] = form[info.DecoratedId];
							((ITextControl)control).Text = form[info.DecoratedId];
						}
						break;
					case ControlKind.Check:
						if (form[info.DecoratedId + PresentSuffix] != null)
						{
							bool ticked = form[info.DecoratedId] != null;
							values[info.DecoratedId] = ticked;
							((Controls.CheckBox)control).Checked = ticked;
						}
						break;
					case ControlKind.Range:
						if (form[info.DecoratedId + FromSuffix] != null)
						{
							values[info.DecoratedId + FromSuffix] = form[info.DecoratedId + FromSuffix];
							values[info.DecoratedId + ToSuffix] = form[info.DecoratedId + ToSuffix] ?? "";
						}
						break;
					case ControlKind.Grid:
						if (form[info.DecoratedId + PresentSuffix] != null)
						{
							GridStateOf(info).Select(form.GetValues(info.DecoratedId + SelectSuffix));
						}
						break;
				}
			}
		}

		// True when the event's control (or grid, or tab pane) is one of this run's view.
		private bool Owns(string source)
		{
			if (string.IsNullOrEmpty(source) || m_View == null)
			{
				return false;
			}
			string id = source;
			foreach (string suffix in new[] { ZoomSuffix, TabSuffix, EditSuffix, AddSuffix, DeleteSuffix, RowSelectSuffix })
			{
				int at = id.IndexOf(suffix, StringComparison.Ordinal);
				if (at > 0)
				{
					id = id.Substring(0, at);
				}
			}
			return m_View.Controls.Any(c => c.DecoratedId == id);
		}

		// Bound controls that were posted write their values into their components; what does not convert and
		// required controls left empty get a validation message and make ValidatePageControls() false.
		private void WriteBoundValues(NameValueCollection form)
		{
			foreach (ControlInfo info in m_View.Controls.Where(c => c.Kind == ControlKind.Text || c.Kind == ControlKind.Check))
			{
				bool posted = info.Kind == ControlKind.Text ? form[info.DecoratedId] != null : form[info.DecoratedId + PresentSuffix] != null;
				if (!posted)
				{
					continue;
				}
				object value = m_Instance.ControlValues[info.DecoratedId];
				if (info.Required && info.Kind == ControlKind.Text && string.IsNullOrWhiteSpace(value as string))
				{
					m_Instance.ValidationMessages[info.DecoratedId] = (info.Caption ?? info.ID) + " is required.";
					m_Instance.ControlsValid = false;
					continue;
				}
				string path;
				IComponent component = Binding.Component(Applet, info.Bind, out path);
				if (component == null)
				{
					continue;
				}
				Result written = Binding.Write(component, path, value, info.Format);
				if (written.HasFailed)
				{
					m_Instance.ValidationMessages[info.DecoratedId] = written.Description;
					m_Instance.ControlsValid = false;
				}
			}
		}

		#endregion

		#region Events

		// The method the pressed control names: a button's Method (with its Argument), an edit box's lookup, a
		// grid's zoom link, Add, Delete or row Edit, a tab pane's tab.
		private Result Event(string source)
		{
			if (string.IsNullOrEmpty(source))
			{
				return Result.Success;
			}
			int at;
			if ((at = source.IndexOf(ZoomSuffix, StringComparison.Ordinal)) > 0)
			{
				return Zoom(source.Substring(0, at), source.Substring(at + ZoomSuffix.Length));
			}
			if ((at = source.IndexOf(TabSuffix, StringComparison.Ordinal)) > 0)
			{
				return PickTab(source.Substring(0, at), source.Substring(at + TabSuffix.Length));
			}
			foreach (string suffix in new[] { EditSuffix, DeleteSuffix })
			{
				if ((at = source.IndexOf(suffix, StringComparison.Ordinal)) > 0)
				{
					return GridEvent(source.Substring(0, at), suffix, source.Substring(at + suffix.Length));
				}
			}
			foreach (string suffix in new[] { AddSuffix, RowSelectSuffix })
			{
				if (source.EndsWith(suffix, StringComparison.Ordinal))
				{
					return GridEvent(source.Substring(0, source.Length - suffix.Length), suffix, null);
				}
			}
			ControlInfo info = m_View.Find(source);
			if (info == null || string.IsNullOrEmpty(info.Method))
			{
				return new Result(0, ResultSeverity.NoDataFound, "No control " + source + " with a method.");
			}
			System.Web.UI.WebControls.WebControl pressed = ViewControls.Find(Root, info.DecoratedId) as System.Web.UI.WebControls.WebControl;
			if (pressed != null && !pressed.Enabled)
			{
				// a disabled button cannot be pressed (a post naming it is refused, as the product's event validation does)
				return new Result(0, ResultSeverity.NoDataFound, "The control " + source + " is disabled.");
			}
			m_Instance.Context.SourceID = info.DecoratedId;
			object[] args = string.IsNullOrEmpty(info.Argument) ? new object[0] : new object[] { info.Argument };
			return CallMethod(m_Instance, info.Method, args);
		}

		private Result CloseWindow()
		{
			m_Instance.Views.RemoveAt(m_Instance.Views.Count - 1);
			Session.Current = m_Instance;
			return Result.Success;
		}

		// Calls the applet's method; a method missing shows in the message area.
		private Result CallMethod(AppletInstance instance, string method, object[] args)
		{
			if (args.Length > 0 && !instance.Applet.GetType().GetMethods().Any(m => m.Name == method && m.GetParameters().Length > 0))
			{
				args = new object[0];
			}
			return Session.Shown(Guard(() => instance.Call(method, args)));
		}

		// A grid cell link: the column's Zoom applet opened with the row's key (or the ZoomColumn's value); its rows
		// again when that applet closes.
		private Result Zoom(string gridId, string rest)
		{
			string[] parts = rest.Split(new[] { '$' }, 2);
			ControlInfo grid = m_View.Find(gridId);
			if (grid == null || parts.Length < 2)
			{
				return Result.NoDataFound;
			}
			GridState state = GridStateOf(grid);
			GridState.ColumnInfo column = grid.Columns.FirstOrDefault(c => c.ID == parts[1]);
			GridState.GridRow row = state.Rows.FirstOrDefault(r => Binding.ToText(r.Key) == parts[0]);
			if (column == null || row == null || string.IsNullOrEmpty(column.Zoom))
			{
				return Result.NoDataFound;
			}
			object key = row.Key;
			if (!string.IsNullOrEmpty(column.ZoomColumn) && state.Table != null && state.Table.Columns.Contains(column.ZoomColumn) && row.DataRow != null)
			{
				key = row.DataRow[column.ZoomColumn];
			}
			m_Instance.Context.SourceID = grid.DecoratedId;
			AppletInstance child;
			// when the zoomed applet closes, the grid lists its rows again (what was changed there shows)
			return Session.Open(column.Zoom, m_Instance, args => state.Refresh(true), new[] { key }, out child);
		}

		// A grid's Add (its AddMethod), a row's Edit (EditMethod with the row's key), a row's Delete: the row marked
		// deleted, then DeleteMethod or DeleteGridRows.
		private Result GridEvent(string gridId, string action, string rowKey)
		{
			ControlInfo info = m_View.Find(gridId);
			Grid grid = info != null ? ViewControls.Find(Root, info.DecoratedId) as Grid : null;
			if (grid == null)
			{
				return Result.NoDataFound;
			}
			GridState state = GridStateOf(info);
			m_Instance.Context.SourceID = info.DecoratedId;
			if (action == AddSuffix)
			{
				return CallMethod(m_Instance, grid.AddMethod, new object[0]);
			}
			if (action == RowSelectSuffix)
			{
				return CallMethod(m_Instance, grid.SelectMethod, new object[0]);
			}
			if (action == EditSuffix)
			{
				GridState.GridRow row = state.Rows.FirstOrDefault(r => Binding.ToText(r.Key) == rowKey);
				return row != null ? CallMethod(m_Instance, grid.EditMethod, new[] { row.Key }) : Result.NoDataFound;
			}
			GridState.GridRow deleted = state.Rows.FirstOrDefault(r => Binding.ToText(r.Key) == rowKey);
			if (deleted == null)
			{
				return Result.NoDataFound;
			}
			state.DeletedKeys = new ArrayList { deleted.Key };
			// the row leaves the grid at once, as in the browser; the applet refreshes it when it keeps it, and a failed
			// delete puts it back
			int at = state.Rows.IndexOf(deleted);
			state.Rows.Remove(deleted);
			state.SelectedRows.Remove(deleted);
			Result result = Session.Shown(Guard(() => string.IsNullOrEmpty(grid.DeleteMethod) ? Applet.RunDeleteGridRows(state) : m_Instance.Call(grid.DeleteMethod, new object[0])));
			if (result.HasFailed && !state.Rows.Any(r => Binding.ToText(r.Key) == rowKey))
			{
				state.Rows.Insert(Math.Min(at, state.Rows.Count), deleted);
			}
			return result;
		}

		// A tab button: the tab page is shown and its Method called with the tab page's id (SourceID: the pane).
		private Result PickTab(string paneId, string tabId)
		{
			TabPane pane = ViewControls.Find(Root, paneId) as TabPane;
			TabPage tab = pane != null ? pane.Pages.FirstOrDefault(p => p.ID == tabId) : null;
			if (tab == null)
			{
				return Result.NoDataFound;
			}
			return ShowTab(pane, tab);
		}

		private Result ShowTab(TabPane pane, TabPage tab)
		{
			Result result = Result.Success;
			m_Instance.TabState[ViewControls.DecoratedId(pane)] = tab.ID;
			pane.CurrentTab = tab.ID;
			string tabId = ViewControls.DecoratedId(tab);
			if (string.IsNullOrEmpty(tab.Method) || m_Instance.Contents.Any(c => string.Equals(c.View, Url, StringComparison.OrdinalIgnoreCase) && c.Container == tabId))
			{
				// a tab page is filled once, when it is first shown
				return result;
			}
			AppletInstance target = tab.AppletId > 0 && Session.Find(tab.AppletId) != null && Session.Find(tab.AppletId).Applet != null ? Session.Find(tab.AppletId) : m_Instance;
			target.Context.SourceID = ViewControls.DecoratedId(pane);
			result += CallMethod(target, tab.Method, new object[] { tab.ID });
			Session.RunAfterEvent();
			return result;
		}

		// FillTab: the user control at url loaded into the pane's tab page, which is shown.
		public Result FillTab(string paneId, string tabId, string url)
		{
			TabPane pane = ViewControls.Find(Root, paneId) as TabPane;
			TabPage tab = pane != null ? pane.Pages.FirstOrDefault(p => p.ID == tabId) : ViewControls.Find(Root, tabId) as TabPage;
			if (tab == null)
			{
				return new Result(0, ResultSeverity.Error, "No tab page " + tabId + " in " + paneId + ".");
			}
			pane = pane ?? tab.Parent as TabPane;
			if (pane != null)
			{
				m_Instance.TabState[ViewControls.DecoratedId(pane)] = tab.ID;
				pane.CurrentTab = tab.ID;
			}
			return Load(tab, url, true);
		}

		public Result SetCurrentTab(string paneId, string tabId)
		{
			TabPane pane = ViewControls.Find(Root, paneId) as TabPane;
			if (pane == null || !pane.Pages.Any(p => p.ID == tabId))
			{
				return Result.NoDataFound;
			}
			m_Instance.TabState[ViewControls.DecoratedId(pane)] = tabId;
			pane.CurrentTab = tabId;
			return Result.Success;
		}

		// The tab page shown of each pane gets its content (its Method) when nothing has filled it yet.
		private Result FillShownTabs()
		{
			Result result = Result.Success;
			foreach (TabPane pane in Controls().OfType<TabPane>().ToList())
			{
				TabPage tab = pane.CurrentPage;
				if (tab != null)
				{
					result += ShowTab(pane, tab);
				}
			}
			return result;
		}

		#endregion

		#region Contents and contained applets

		// Loads the user control at url into the container of the view that shows it (TabPage.LoadContent, SwapView).
		public static Result LoadInto(Control container, string url)
		{
			Controls.Page page = container.Page as Controls.Page;
			ViewRun run = page != null && page.Owner != null && page.Owner.Run != null ? page.Owner.Run.RunOf(container) : null;
			if (run == null)
			{
				return new Result(0, ResultSeverity.Error, "No view shows the container " + container.ID + " now.");
			}
			return run.Load(container, url, true);
		}

		// A contained applet's InitViewEx: its view loaded into the container of its parent's page.
		public static Result ShowContained(AppletInstance instance, UserControlContainer container, string url)
		{
			ViewRun parent = instance.ContainerParent != null && instance.ContainerParent.Run != null ? instance.ContainerParent.Run.RunOf(container) : null;
			if (parent == null)
			{
				return new Result(0, ResultSeverity.Error, instance.Moniker + " shows only inside its parent's page.");
			}
			instance.Views.Clear();
			instance.ShowView(new ViewEntry { Url = url, Kind = ViewKind.Contained }, false);
			parent.Attach(instance, container, url, true);
			return Result.Success;
		}

		// The run whose view holds the control.
		private ViewRun RunOf(Control control)
		{
			foreach (ViewRun child in m_Children)
			{
				for (Control c = control; c != null; c = c.Parent)
				{
					if (c == child.Root)
					{
						return child.RunOf(control);
					}
				}
			}
			return this;
		}

		private Result Load(Control container, string url, bool record)
		{
			Result result = Result.Success;
			Control view;
			try
			{
				view = m_Page.LoadViewControl(url);
			}
			catch (Exception ex)
			{
				return AppletSession.Failure(ex);
			}
			container.Controls.Clear();
			container.Controls.Add(view);
			if (record)
			{
				m_Instance.RecordContent(Url, ViewControls.DecoratedId(container), url);
			}
			result += JoinContainers(view);
			if (!m_Restoring)
			{
				Refresh();
				TakeControlValues(view);
				result += BindFromComponents(view);
			}
			return result;
		}

		// A container naming a contained applet (not the view's own).
		private bool IsContainedHost(Control control)
		{
			UserControlContainer container = control as UserControlContainer;
			if (container == null || string.IsNullOrEmpty(container.AppletMoniker) || container.AppletMoniker == m_Instance.Moniker)
			{
				return false;
			}
			Type type = AppletSession.AppletType(container.AppletMoniker);
			return type != null && type.IsSubclassOf(typeof(ContainedVisualApplet));
		}

		// The containers under scope that name a contained applet show it: the one they showed before, or a new one.
		private Result JoinContainers(Control scope)
		{
			Result result = Result.Success;
			foreach (UserControlContainer container in ViewInfo.Walk(scope, IsContainedHost).Concat(new[] { scope }).OfType<UserControlContainer>().Where(IsContainedHost).ToList())
			{
				if (m_Children.Any(c => c.Root == container))
				{
					continue;
				}
				string id = ViewControls.DecoratedId(container);
				AppletInstance child = Session.Instances.FirstOrDefault(i => i.ContainerParent == m_Instance && i.ContainerId == id && i.Moniker == container.AppletMoniker && i.IsOpen);
				if (child != null && child.Views.Count > 0)
				{
					result += Attach(child, container, child.Views[0].Url, false);
					continue;
				}
				bool restoring = m_Restoring;
				m_Restoring = false;
				result += Guard(() =>
				{
					AppletInstance created;
					return Session.OpenContained(container.AppletMoniker, m_Instance, id, container, out created);
				});
				m_Restoring = restoring;
			}
			return result;
		}

		// The contained applet's view loaded into its container, with a run of its own under this one.
		private Result Attach(AppletInstance instance, Control container, string url, bool isNew)
		{
			Control view;
			try
			{
				view = m_Page.LoadViewControl(url);
			}
			catch (Exception ex)
			{
				return AppletSession.Failure(ex);
			}
			container.Controls.Clear();
			container.Controls.Add(view);
			ViewRun run = new ViewRun(instance, m_Page, container, url, this);
			run.m_New = isNew;
			m_Children.Add(run);
			Result result = run.Begin();
			if (!m_Restoring)
			{
				Refresh();
			}
			return result;
		}

		#endregion

		#region End, rendering

		// The state saved; the address to go to when the browser is to show another view, else null.
		public string End()
		{
			foreach (ViewRun run in All().ToList())
			{
				if (run.Applet != null && run.m_Instance.IsOpen)
				{
					Guard(() =>
					{
						run.Applet.RunSaveStateSettings(true);
						return Result.Success;
					});
				}
			}
			Session.RunAfterEvent();
			AppletInstance target = AppletSession.TopOf(Session.Current);
			if (target != m_Instance || !m_Instance.IsOpen || !string.Equals(target.CurrentView, Url, StringComparison.OrdinalIgnoreCase) && target.CurrentView != null)
			{
				Detach();
				return AppletSession.UrlOf(target);
			}
			return null;
		}

		private void Detach()
		{
			foreach (ViewRun run in All().ToList())
			{
				if (run.m_Instance.Run == run)
				{
					run.m_Instance.Run = null;
				}
			}
			Session.Rendering = null;
		}

		// Before rendering: the queued commands applied, the shown tabs filled, the values put into the controls;
		// the message lines.
		public IList<string> Prepare()
		{
			List<string> lines = new List<string>();
			ApplyCommands(lines);
			foreach (ViewRun run in All().ToList())
			{
				run.FillShownTabs();
			}
			foreach (ViewRun run in All().Where(r => r.m_New && !r.m_Shown).ToList())
			{
				run.Show();
			}
			ApplyCommands(lines);
			SaveControlState();
			foreach (ViewRun run in All().ToList())
			{
				run.PutValues(lines);
				run.LockInfoPanels();
			}
			Detach();
			return lines;
		}

		private void ApplyCommands(List<string> lines)
		{
			foreach (PageCommand command in m_Instance.Commands.ToList())
			{
				string text = Apply(command);
				if (text != null)
				{
					lines.Add(text);
				}
			}
			m_Instance.Commands.Clear();
		}

		private void PutValues(List<string> lines)
		{
			Hashtable values = m_Instance.ControlValues;
			foreach (ControlInfo info in m_View.Controls)
			{
				Control control = ViewControls.Find(Root, info.DecoratedId);
				switch (info.Kind)
				{
					case ControlKind.Text:
						if (values.ContainsKey(info.DecoratedId))
						{
							((ITextControl)control).Text = Binding.ToText(values[info.DecoratedId]);
						}
						break;
					case ControlKind.Check:
						if (values[info.DecoratedId] is bool)
						{
							((Controls.CheckBox)control).Checked = (bool)values[info.DecoratedId];
						}
						break;
					case ControlKind.Range:
						((SearchRange)control).From = Binding.ToText(values[info.DecoratedId + FromSuffix]);
						((SearchRange)control).To = Binding.ToText(values[info.DecoratedId + ToSuffix]);
						break;
					case ControlKind.Grid:
						((Grid)control).State = GridStateOf(info);
						((Grid)control).HasMethod = m_Instance.HasMethod;
						break;
				}
			}
			foreach (KeyValuePair<string, string> message in m_Instance.ValidationMessages)
			{
				IValidationTarget target = ViewControls.Find(Root, message.Key) as IValidationTarget;
				if (target != null)
				{
					target.ValidationMessage = message.Value;
				}
				else
				{
					lines.Add(message.Value);
				}
			}
			m_Instance.ValidationMessages.Clear();
		}

		// An info viewer's panels (named by their edit buttons' Argument) show their fields read-only
		// unless the panel is in edit mode.
		private void LockInfoPanels()
		{
			if (!(Applet is InfoViewerApplet))
			{
				return;
			}
			foreach (ControlInfo button in m_View.Controls.Where(c => c.Kind == ControlKind.Button && c.Method == "InfoEditButtonClicked" && !string.IsNullOrEmpty(c.Argument)))
			{
				Control panel = ViewControls.Find(Root, button.Argument);
				if (panel == null || m_Instance.EditingPanel == button.Argument)
				{
					continue;
				}
				foreach (Control control in ViewInfo.Walk(panel, IsContainedHost))
				{
					EditBox editBox = control as EditBox;
					HTMLComments comments = control as HTMLComments;
					Controls.CheckBox checkBox = control as Controls.CheckBox;
					if (editBox != null)
					{
						editBox.ReadOnly = true;
					}
					else if (comments != null)
					{
						comments.ReadOnly = true;
					}
					else if (checkBox != null)
					{
						checkBox.Enabled = false;
					}
				}
			}
		}

		// What the controls show (visible, enabled, a label's text) is kept for the next request, as a browser
		// keeps the page it shows.
		private void SaveControlState()
		{
			Dictionary<string, ControlSnapshot> previous;
			m_Instance.ControlStates.TryGetValue(Url, out previous);
			Dictionary<string, ControlSnapshot> states = new Dictionary<string, ControlSnapshot>();
			foreach (Control control in ViewControls.All(Root).Where(c => !string.IsNullOrEmpty(c.ID) && !(c is GridColumn)))
			{
				string id = ViewControls.DecoratedId(control);
				ControlSnapshot before = null;
				if (previous != null)
				{
					previous.TryGetValue(id, out before);
				}
				ControlSnapshot state = new ControlSnapshot();
				state.Visible = control.Parent == null || control.Parent.Visible ? control.Visible : before != null ? before.Visible : null;
				System.Web.UI.WebControls.WebControl web = control as System.Web.UI.WebControls.WebControl;
				if (web != null)
				{
					state.Enabled = web.Enabled;
				}
				System.Web.UI.WebControls.Label label = control as System.Web.UI.WebControls.Label;
				if (label != null)
				{
					state.Text = label.Text;
				}
				states[id] = state;
			}
			m_Instance.ControlStates[Url] = states;
		}

		private void RestoreControlState()
		{
			Dictionary<string, ControlSnapshot> states;
			if (!m_Instance.ControlStates.TryGetValue(Url, out states))
			{
				return;
			}
			foreach (Control control in ViewControls.All(Root).Where(c => !string.IsNullOrEmpty(c.ID)).ToList())
			{
				ControlSnapshot state;
				if (!states.TryGetValue(ViewControls.DecoratedId(control), out state))
				{
					continue;
				}
				if (state.Visible.HasValue)
				{
					control.Visible = state.Visible.Value;
				}
				if (state.Enabled.HasValue && control is System.Web.UI.WebControls.WebControl)
				{
					((System.Web.UI.WebControls.WebControl)control).Enabled = state.Enabled.Value;
				}
				if (state.Text != null && control is System.Web.UI.WebControls.Label)
				{
					((System.Web.UI.WebControls.Label)control).Text = state.Text;
				}
			}
		}

		// A queued command applied to the page; the text to show when it is not one the page acts on.
		private string Apply(PageCommand command)
		{
			CmdSetControlAttribute attribute = command as CmdSetControlAttribute;
			CmdShowTab showTab = command as CmdShowTab;
			CmdSetValidationMsg validation = command as CmdSetValidationMsg;
			CmdSetInternalButtonDisabled disabled = command as CmdSetInternalButtonDisabled;
			CmdSelectMultipleGridRows select = command as CmdSelectMultipleGridRows;
			CmdSetActionButtonCommandsVisibility visibility = command as CmdSetActionButtonCommandsVisibility;
			if (attribute != null)
			{
				// "<grid>_Outer": the box around the grid
				Control control = ViewControls.Find(Root, attribute.ControlID)
					?? (attribute.ControlID != null && attribute.ControlID.EndsWith("_Outer") ? ViewControls.Find(Root, attribute.ControlID.Substring(0, attribute.ControlID.Length - 6)) : null);
				if (control != null)
				{
					SetAttribute(control, attribute.Attribute, attribute.Value);
				}
				return null;
			}
			if (showTab != null)
			{
				Control pane = ViewControls.Find(Root, showTab.TabPaneID);
				Control tab = ViewControls.Find(pane ?? Root, showTab.TabPageID);
				if (tab != null)
				{
					tab.Visible = showTab.Visible;
				}
				return null;
			}
			if (validation != null)
			{
				IValidationTarget target = ViewControls.Find(Root, validation.ControlID) as IValidationTarget;
				if (target == null)
				{
					return validation.Message;
				}
				target.ValidationMessage = validation.Message;
				return null;
			}
			if (disabled != null)
			{
				Control bar = ViewControls.Find(Root, disabled.BarID);
				System.Web.UI.WebControls.WebControl button = ViewControls.Find(bar ?? Root, disabled.ButtonID) as System.Web.UI.WebControls.WebControl;
				if (button != null)
				{
					button.Enabled = !disabled.Disabled;
				}
				return null;
			}
			if (select != null)
			{
				ViewRun run = All().FirstOrDefault(r => r.m_View.Find(select.GridID) != null && r.m_View.Find(select.GridID).Kind == ControlKind.Grid);
				if (run != null)
				{
					GridState state = run.GridStateOf(run.m_View.Find(select.GridID));
					IEnumerable<string> keys = (select.Keys ?? new ArrayList()).Cast<object>().Select(Binding.ToText);
					if (select.Append)
					{
						keys = keys.Concat(state.SelectedRows.Select(r => Binding.ToText(r.Key)));
					}
					state.Select(keys.ToArray());
				}
				return null;
			}
			if (visibility != null)
			{
				Control button = ViewControls.Find(Root, visibility.ButtonID);
				if (button != null)
				{
					button.Visible = visibility.ButtonVisible;
				}
				Control item = ViewControls.Find(Root, visibility.CommandID);
				if (item != null)
				{
					item.Visible = visibility.CommandVisible;
				}
				return null;
			}
			if (command is CmdUpdateRecordSuccess)
			{
				m_Instance.EditingPanel = null;
				return "The record has been saved.";
			}
			return command is CmdInvokeMethod ? null : command.ToString();
		}

		private static void SetAttribute(Control control, string attribute, bool value)
		{
			if (string.Equals(attribute, "Visible", StringComparison.OrdinalIgnoreCase))
			{
				control.Visible = value;
				return;
			}
			PropertyInfo property = control.GetType().GetProperty(attribute, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (property != null && property.CanWrite && property.PropertyType == typeof(bool))
			{
				property.SetValue(control, value);
			}
			else if (string.Equals(attribute, "ReadOnly", StringComparison.OrdinalIgnoreCase) && control is System.Web.UI.WebControls.WebControl)
			{
				((System.Web.UI.WebControls.WebControl)control).Enabled = !value;
			}
		}

		// Runs the applet's code; an exception shows in the message area.
		private Result Guard(Func<Result> action)
		{
			try
			{
				return action() ?? Result.Success;
			}
			catch (Exception ex)
			{
				Result failure = AppletSession.Failure(ex);
				Session.AddMessage(failure.Description);
				return failure;
			}
		}

		#endregion
	}
}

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

		public static ViewInfo Build(Control root, string url)
		{
			ViewInfo view = new ViewInfo { Url = url };
			foreach (Control control in ViewControls.All(root))
			{
				ControlInfo info = Describe(control);
				if (info != null)
				{
					view.Controls.Add(info);
				}
			}
			return view;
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
			if (editBox != null)
			{
				info.Kind = ControlKind.Text;
				info.Bind = editBox.Bind;
				info.Required = editBox.Required;
				info.Method = editBox.Method;
				info.Argument = editBox.Argument;
				info.Caption = editBox.Caption;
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
			if (root == null)
			{
				yield break;
			}
			foreach (Control child in root.Controls)
			{
				yield return child;
				foreach (Control inner in All(child))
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

		// The control whose id or decorated id this is; null when the view has none.
		public static Control Find(Control root, string id)
		{
			if (root == null || string.IsNullOrEmpty(id))
			{
				return null;
			}
			List<Control> all = All(root).Where(c => !string.IsNullOrEmpty(c.ID)).ToList();
			return all.FirstOrDefault(c => DecoratedId(c) == id) ?? all.FirstOrDefault(c => c.ID == id);
		}
	}

	// Component values for controls and grids: Bind="CompId.Path" reads and writes a CompList component.
	internal static class Binding
	{
		// "Inspection.InspectionType.Code" -> the CompList component "Inspection" and the path "InspectionType.Code".
		public static IComponent Component(VisualApplet applet, string bind, out string path)
		{
			path = null;
			if (string.IsNullOrEmpty(bind) || bind.IndexOf('.') < 0)
			{
				return null;
			}
			int dot = bind.IndexOf('.');
			path = bind.Substring(dot + 1);
			return applet.Components.GetByID(bind.Substring(0, dot));
		}

		public static object Read(object component, string path)
		{
			return Query.Evaluate(component, path);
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
			object converted;
			if (!TryConvert(value, property.PropertyType, out converted))
			{
				return new Result(0, ResultSeverity.Error, "'" + value + "' is not a valid " + Describe(property.PropertyType) + ".");
			}
			property.SetValue(owner, converted);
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

	// One request to an applet's view.
	internal class ViewRun
	{
		public const string EventField = "__wxevent";
		public const string ViewField = "__wxview";
		// Event of the host's plain page: close the applet without returning anything.
		public const string CloseEvent = "__close";
		// Suffixes of the form fields that say a check box or a grid was on the page, and a grid's ticked rows.
		public const string PresentSuffix = "$present";
		public const string SelectSuffix = "$sel";
		public const string ZoomSuffix = "$zoom$";
		public const string FromSuffix = "_From";
		public const string ToSuffix = "_To";

		private readonly AppletInstance m_Instance;
		private readonly Controls.Page m_Page;
		private ViewInfo m_View;

		public ViewRun(AppletInstance instance, Controls.Page page, Control root, string url)
		{
			m_Instance = instance;
			m_Page = page;
			Root = root;
			Url = url;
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

		// The view context is set and the state retrieved.
		public Result Begin()
		{
			Result result = Result.Success;
			Session.Rendering = m_Instance;
			m_Instance.Run = this;
			m_Page.Owner = m_Instance;
			m_Instance.Context.Page = m_Page;
			m_Instance.ControlsValid = true;
			m_View = ViewInfo.Build(Root, Url);
			m_Instance.ViewInfos[Url] = m_View;
			if (Applet != null)
			{
				result += Guard(() => Applet.RunRetrieveStateSettings());
			}
			return result;
		}

		// First showing: values kept from before go into the controls, the others join ControlValues; InitialLoad().
		public Result Show()
		{
			Result result = Result.Success;
			Hashtable values = m_Instance.ControlValues;
			foreach (ControlInfo info in m_View.Controls)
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
					case ControlKind.Grid:
						GridStateOf(info);
						break;
				}
			}
			if (Applet != null)
			{
				result += Guard(() => Applet.RunInitialLoad());
				Session.RunAfterEvent();
			}
			return result;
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

		// InitialLoad's base: bound controls get their components' values, bound grids their collections' rows.
		public Result BindFromComponents()
		{
			Result result = Result.Success;
			Hashtable values = m_Instance.ControlValues;
			foreach (ControlInfo info in m_View.Controls.Where(c => !string.IsNullOrEmpty(c.Bind)))
			{
				string path;
				IComponent component = Binding.Component(Applet, info.Bind, out path);
				if (component == null)
				{
					continue;
				}
				Control control = ViewControls.Find(Root, info.DecoratedId);
				if (info.Kind == ControlKind.Text)
				{
					string text = Binding.ToText(Binding.Read(component, path));
					values[info.DecoratedId] = text;
					((ITextControl)control).Text = text;
				}
				else if (info.Kind == ControlKind.Check)
				{
					object value = Binding.Read(component, path);
					if (value is bool)
					{
						values[info.DecoratedId] = value;
						((Controls.CheckBox)control).Checked = (bool)value;
					}
				}
				else if (info.Kind == ControlKind.Grid)
				{
					ControlInfo grid = info;
					GridState state = GridStateOf(grid);
					state.Source = () =>
					{
						IReadOnlyComponent collection = Binding.Read(component, path) as IReadOnlyComponent;
						if (collection != null)
						{
							collection.Load();
						}
						return Binding.Table(Binding.Read(component, path) as IEnumerable, grid.Columns);
					};
					result += state.AddData(Binding.Table(Binding.Read(component, path) as IEnumerable, grid.Columns));
				}
			}
			return result;
		}

		// A post: values copied into ControlValues and the bound components, then the pressed control's method.
		public Result Post(NameValueCollection form)
		{
			Result result = Result.Success;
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
			if (Applet == null || m_Instance.CurrentView == null || !AppletSession.ViewExists(m_Instance.CurrentView))
			{
				if (form[EventField] == CloseEvent)
				{
					Session.Remove(m_Instance);
				}
				return result;
			}
			WriteBoundValues(form);
			result += Event(form[EventField]);
			Session.RunAfterEvent();
			return result;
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
				Result written = Binding.Write(component, path, value);
				if (written.HasFailed)
				{
					m_Instance.ValidationMessages[info.DecoratedId] = written.Description;
					m_Instance.ControlsValid = false;
				}
			}
		}

		// The method the pressed control names: a button's Method (with its Argument), an edit box's lookup, a
		// grid row's zoom.
		private Result Event(string source)
		{
			Result result = Result.Success;
			if (string.IsNullOrEmpty(source))
			{
				return result;
			}
			int zoom = source.IndexOf(ZoomSuffix, StringComparison.Ordinal);
			if (zoom > 0)
			{
				return Zoom(source.Substring(0, zoom), source.Substring(zoom + ZoomSuffix.Length));
			}
			ControlInfo info = m_View.Find(source);
			if (info == null || string.IsNullOrEmpty(info.Method))
			{
				return new Result(0, ResultSeverity.NoDataFound, "No control " + source + " with a method.");
			}
			m_Instance.Context.SourceID = info.DecoratedId;
			object[] args = string.IsNullOrEmpty(info.Argument) ? new object[0] : new object[] { info.Argument };
			result += Guard(() => m_Instance.Call(info.Method, args));
			if (result.IsNoDataFound && result.Description != null && result.Description.Contains(" has no method "))
			{
				Session.AddMessage(result.Description);
			}
			return result;
		}

		// A grid cell link: the column's Zoom applet opened with the row's key (or the ZoomColumn's value).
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
			return Session.Open(column.Zoom, m_Instance, null, new[] { key }, out child);
		}

		// The state saved; the address to go to when the browser is to show another view, else null.
		public string End()
		{
			if (Applet != null && m_Instance.IsOpen)
			{
				Guard(() =>
				{
					Applet.RunSaveStateSettings(true);
					return Result.Success;
				});
			}
			Session.RunAfterEvent();
			AppletInstance target = Session.Current;
			if (target != m_Instance || !m_Instance.IsOpen || !string.Equals(target.CurrentView, Url, StringComparison.OrdinalIgnoreCase) && target.CurrentView != null)
			{
				m_Instance.Run = null;
				Session.Rendering = null;
				return AppletSession.UrlOf(target);
			}
			return null;
		}

		// Before rendering: the queued commands applied, the values put into the controls; the message lines.
		public IList<string> Prepare()
		{
			List<string> lines = new List<string>();
			foreach (PageCommand command in m_Instance.Commands.ToList())
			{
				string text = Apply(command);
				if (text != null)
				{
					lines.Add(text);
				}
			}
			m_Instance.Commands.Clear();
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
			m_Instance.Run = null;
			Session.Rendering = null;
			return lines;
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
				Control control = ViewControls.Find(Root, attribute.ControlID);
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
				ControlInfo grid = m_View.Find(select.GridID);
				if (grid != null && grid.Kind == ControlKind.Grid)
				{
					GridState state = GridStateOf(grid);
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
			return command.ToString();
		}

		private static void SetAttribute(Control control, string attribute, bool value)
		{
			if (attribute == "Visible")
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
	}
}

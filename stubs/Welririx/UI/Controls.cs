// Stand-in of the Welririx framework's web controls (Welririx.UI.Web.Controls): ASP.NET controls carrying
// the properties the module's views and applets use, rendering plain HTML form fields named by their
// decorated ids (the runtime reads them back on a post) and buttons that post the applet method's control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	// A control that shows a validation message beside itself.
	public interface IValidationTarget
	{
		string ValidationMessage { get; set; }
	}

	internal static class Html
	{
		public static string Encode(object value)
		{
			return HttpUtility.HtmlEncode(Convert.ToString(value) ?? "");
		}

		public static void Caption(HtmlTextWriter writer, string forId, string caption)
		{
			if (!string.IsNullOrEmpty(caption))
			{
				writer.Write("<label for=\"" + Encode(forId) + "\">" + Encode(caption) + "</label> ");
			}
		}

		public static void Validation(HtmlTextWriter writer, string message)
		{
			if (!string.IsNullOrEmpty(message))
			{
				writer.Write(" <span class=\"wx-validation\" style=\"color:red\">" + Encode(message) + "</span>");
			}
		}

		// A submit button posting the control whose method the runtime calls.
		public static void EventButton(HtmlTextWriter writer, string source, string text, bool enabled, string title)
		{
			writer.Write("<button type=\"submit\" name=\"" + Welririx.UI.Web.ViewRun.EventField + "\" value=\"" + Encode(source) + "\""
				+ (title != null ? " title=\"" + Encode(title) + "\"" : "") + (enabled ? "" : " disabled=\"disabled\"") + ">" + Encode(text) + "</button>");
		}
	}

	public class EditBox : TextBox, IValidationTarget
	{
		public string Bind { get; set; }
		public string Caption { get; set; }
		// The applet method of the box's lookup button (a popup) and its argument.
		public string Method { get; set; }
		public string Argument { get; set; }
		// "Date" or "Time": the box shows and takes that part of a date and time field.
		public string Format { get; set; }

		public bool Required
		{
			get { return ViewState["Required"] is bool && (bool)ViewState["Required"]; }
			set { ViewState["Required"] = value; }
		}

		public string ValidationMessage { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ViewControls.DecoratedId(this);
			bool enabled = IsEnabled && !ReadOnly;
			writer.Write("<span class=\"wx-edit\">");
			Html.Caption(writer, id, Caption);
			if (TextMode == TextBoxMode.MultiLine)
			{
				writer.Write("<textarea name=\"" + Html.Encode(id) + "\" id=\"" + Html.Encode(id) + "\" rows=\"3\" cols=\"40\"" + (enabled ? "" : " disabled=\"disabled\"") + ">" + Html.Encode(Text) + "</textarea>");
			}
			else
			{
				writer.Write("<input type=\"text\" name=\"" + Html.Encode(id) + "\" id=\"" + Html.Encode(id) + "\" value=\"" + Html.Encode(Text) + "\"" + (enabled ? "" : " disabled=\"disabled\"") + " />");
			}
			if (Required)
			{
				writer.Write(" *");
			}
			if (!string.IsNullOrEmpty(Method))
			{
				writer.Write(" ");
				Html.EventButton(writer, id, "...", enabled, "Look up");
			}
			Html.Validation(writer, ValidationMessage);
			writer.Write("</span>");
		}
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox, IValidationTarget
	{
		public string Bind { get; set; }
		public string ValidationMessage { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ViewControls.DecoratedId(this);
			writer.Write("<span class=\"wx-check\"><input type=\"checkbox\" name=\"" + Html.Encode(id) + "\" id=\"" + Html.Encode(id) + "\" value=\"on\""
				+ (Checked ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") + " />");
			if (IsEnabled)
			{
				writer.Write("<input type=\"hidden\" name=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.PresentSuffix) + "\" value=\"1\" />");
			}
			writer.Write(" <label for=\"" + Html.Encode(id) + "\">" + Html.Encode(Text) + "</label>");
			Html.Validation(writer, ValidationMessage);
			writer.Write("</span>");
		}
	}

	public class HTMLComments : TextBox, IValidationTarget
	{
		public string Bind { get; set; }
		public string Caption { get; set; }

		public bool Required
		{
			get { return ViewState["Required"] is bool && (bool)ViewState["Required"]; }
			set { ViewState["Required"] = value; }
		}

		public string ValidationMessage { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ViewControls.DecoratedId(this);
			writer.Write("<span class=\"wx-comments\">");
			Html.Caption(writer, id, Caption);
			writer.Write("<br /><textarea name=\"" + Html.Encode(id) + "\" id=\"" + Html.Encode(id) + "\" rows=\"4\" cols=\"60\"" + (IsEnabled && !ReadOnly ? "" : " disabled=\"disabled\"") + ">" + Html.Encode(Text) + "</textarea>");
			Html.Validation(writer, ValidationMessage);
			writer.Write("</span>");
		}
	}

	public class Label : System.Web.UI.WebControls.Label
	{
		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		// A label that is a link: the applet method it calls.
		public string Method { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			if (string.IsNullOrEmpty(Method))
			{
				base.Render(writer);
				return;
			}
			Html.EventButton(writer, ViewControls.DecoratedId(this), Text, IsEnabled, null);
		}
	}

	public class Button : System.Web.UI.WebControls.Button
	{
		// Name of the applet method the button calls, and the argument it passes (none when empty).
		public string Method { get; set; }
		public string Argument { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			Html.EventButton(writer, ViewControls.DecoratedId(this), Text, IsEnabled, null);
			writer.Write(" ");
		}
	}

	public class TextButton : Button
	{
	}

	public class MenuCommand : Button
	{
		public MenuCommand()
		{
		}

		public MenuCommand(string text, string method)
		{
			Text = text;
			Method = method;
		}
	}

	public class MenuCommandCollection : List<MenuCommand>
	{
	}

	// A panel with a caption: a fieldset with its legend.
	public class CaptionPanel : Panel
	{
		public string Caption { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<fieldset class=\"wx-" + GetType().Name.ToLowerInvariant() + "\">");
			if (!string.IsNullOrEmpty(Caption))
			{
				writer.Write("<legend>" + Html.Encode(Caption) + "</legend>");
			}
			RenderChildren(writer);
			writer.Write("</fieldset>");
		}
	}

	// The buttons of a view.
	public class NavigationBar : Panel
	{
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-navigationbar\">");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}

	public class GroupBox : CaptionPanel
	{
	}

	public class GroupArea : CaptionPanel
	{
	}

	// Tab pages side by side: a button per visible tab page (it posts the pane's id, "$tab$" and the page's id)
	// and the content of the current page only.
	public class TabPane : Panel
	{
		// Id of the tab page shown (kept by the runtime for the applet); null: the first visible one.
		public string CurrentTab { get; set; }

		// Only tab pages: the markup's white space between them is dropped.
		protected override void AddParsedSubObject(object obj)
		{
			if (obj is TabPage)
			{
				base.AddParsedSubObject(obj);
			}
		}

		public IEnumerable<TabPage> Pages
		{
			get { return Controls.OfType<TabPage>(); }
		}

		// The page shown: the current one while it is visible, else the first visible one.
		public TabPage CurrentPage
		{
			get { return Pages.FirstOrDefault(p => p.ID == CurrentTab && p.Visible) ?? Pages.FirstOrDefault(p => p.Visible); }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ViewControls.DecoratedId(this);
			TabPage current = CurrentPage;
			writer.Write("<div class=\"wx-tabpane\" id=\"" + Html.Encode(id) + "\"><div class=\"wx-tabs\">");
			foreach (TabPage page in Pages.Where(p => p.Visible))
			{
				string text = string.IsNullOrEmpty(page.Caption) ? page.ID : page.Caption;
				Html.EventButton(writer, id + Welririx.UI.Web.ViewRun.TabSuffix + page.ID, page == current ? "[" + text + "]" : text, true, null);
				writer.Write(" ");
			}
			writer.Write("</div>");
			if (current != null)
			{
				current.RenderControl(writer);
			}
			writer.Write("</div>");
		}
	}

	public class TabPage : CaptionPanel
	{
		// Applet (moniker, instance) and method that fill the tab page.
		public string Moniker { get; set; }
		public int AppletId { get; set; }
		public string Method { get; set; }

		// Loads the user control at url into the tab page.
		public Result LoadContent(string url)
		{
			return Welririx.UI.Web.ViewRun.LoadInto(this, url);
		}
	}

	// Holds a user control: a contained applet's view (AppletMoniker names it), a swapped-in view or page extensions.
	public class UserControlContainer : Panel
	{
		public string AppletMoniker { get; set; }
		public int AppletId { get; set; }
	}

	public class TextTemplate : Panel
	{
	}

	// A from/to criterion of a search view.
	public class SearchRange : Panel
	{
		public string Bind { get; set; }
		public string Caption { get; set; }
		public string From { get; set; }
		public string To { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ViewControls.DecoratedId(this);
			writer.Write("<span class=\"wx-range\">");
			Html.Caption(writer, id + Welririx.UI.Web.ViewRun.FromSuffix, Caption);
			writer.Write("from <input type=\"text\" name=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.FromSuffix) + "\" id=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.FromSuffix) + "\" value=\"" + Html.Encode(From) + "\" />");
			writer.Write(" to <input type=\"text\" name=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.ToSuffix) + "\" value=\"" + Html.Encode(To) + "\" />");
			writer.Write("</span>");
		}
	}

	// The criteria and result grid of a search view.
	public class SearchGridLayout : Panel
	{
	}

	public class AttachmentsCtl : CaptionPanel
	{
		// 0: allowed, -1: denied.
		public int ViewAccessId { get; set; }
		public int DeleteAccessId { get; set; }
		public int AddAccessId { get; set; }
	}

	// Asset Management's asset picker (hidden while Asset Management is not licensed).
	public class AssetControl : CaptionPanel
	{
		public AssetControl()
		{
			Caption = "Asset";
		}
	}

	public enum DataType
	{
		String
	}

	// A grid column: its id names the result table's column, Bind the path on the row item.
	public class GridColumn : Control
	{
		public GridColumn()
		{
		}

		public GridColumn(string id, string headerText, string bind)
		{
			ID = id;
			HeaderText = headerText;
			Bind = bind;
		}

		public string HeaderText { get; set; }
		// Path on the row item (or column of the data table).
		public string Bind { get; set; }
		// Moniker of the component (collection) the rows come from.
		public string Moniker { get; set; }
		public DataType DataType { get; set; }
		public int DecimalPlaces { get; set; }
		public bool HideAlways { get; set; }
		public Unit Width { get; set; }
		// Applet the cell links to and the column that holds its key.
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
		// Applet that renders the cell and its mode.
		public string SourceMoniker { get; set; }
		public string SourceMode { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	public class GridColumnCollection : List<GridColumn>
	{
	}

	// A grid: an HTML table with a check box per row carrying the row's key; its rows come from its
	// GridState (the runtime's, in ControlValues).
	[ParseChildren(false)]
	[PersistChildren(true)]
	public class Grid : WebControl
	{
		private readonly GridColumnCollection columns = new GridColumnCollection();

		public string Bind { get; set; }
		// The collection a search lists in the grid.
		public string Moniker { get; set; }
		public string Caption { get; set; }
		public GridColumnCollection Columns { get { return columns; } }
		public string KeyColumn { get; set; }
		public string SortColumn { get; set; }
		public bool UseBindForId { get; set; }
		public bool MultiSelect { get; set; }
		// Applet methods of the grid's Add button, of a row's Edit button (given the row's key) and of its Delete
		// button (none: the runtime marks the row deleted and calls DeleteGridRows).
		public string AddMethod { get; set; }
		public string EditMethod { get; set; }
		public string DeleteMethod { get; set; }
		// Applet method called when the user ticks or unticks a row (the page posts at once).
		public string SelectMethod { get; set; }
		// Whether the applet showing the grid has a method (a view shared by applets offers only their actions).
		internal Func<string, bool> HasMethod { get; set; }

		// The rights on the grid: kept in its state (the runtime's, from one request to the next) once attached.
		public bool CanAdd { get { return Flags.CanAdd; } set { Flags.CanAdd = value; } }
		public bool CanEdit { get { return Flags.CanEdit; } set { Flags.CanEdit = value; } }
		public bool CanDelete { get { return Flags.CanDelete; } set { Flags.CanDelete = value; } }
		// 0: allowed, -1: denied.
		public int ViewAccessID { get { return Flags.ViewAccessID; } set { Flags.ViewAccessID = value; } }
		public int AddAccessID { get { return Flags.AddAccessID; } set { Flags.AddAccessID = value; } }
		public int DeleteAccessID { get { return Flags.DeleteAccessID; } set { Flags.DeleteAccessID = value; } }

		private GridState m_State;
		private readonly GridState m_MarkupFlags = new GridState();

		private GridState Flags
		{
			get { return m_State ?? m_MarkupFlags; }
		}

		// The rows shown; attaching the runtime's state gives it the markup's rights the first time.
		public GridState State
		{
			get { return m_State; }
			set
			{
				if (value != null && value != m_State && !value.FlagsSet)
				{
					value.CanAdd = m_MarkupFlags.CanAdd;
					value.CanEdit = m_MarkupFlags.CanEdit;
					value.CanDelete = m_MarkupFlags.CanDelete;
					value.ViewAccessID = m_MarkupFlags.ViewAccessID;
					value.AddAccessID = m_MarkupFlags.AddAccessID;
					value.DeleteAccessID = m_MarkupFlags.DeleteAccessID;
					value.FlagsSet = true;
				}
				m_State = value;
			}
		}

		protected override void AddParsedSubObject(object obj)
		{
			GridColumn column = obj as GridColumn;
			if (column != null)
			{
				columns.Add(column);
				base.AddParsedSubObject(obj);
			}
		}

		internal void AddColumn(GridColumn column)
		{
			columns.Add(column);
			Controls.Add(column);
		}

		// Fills the grid's rows from the table (columns matched by id, else by Bind).
		public Result AddData(DataTable table)
		{
			Page page = Page as Page;
			GridState state = page != null && page.Owner != null ? Welririx.UI.Web.ViewRun.GridStateOf(page.Owner, this) : State;
			if (state == null)
			{
				state = new GridState { ID = ID };
				state.Columns = Columns.Select(c => new GridState.ColumnInfo { ID = UseBindForId && string.IsNullOrEmpty(c.ID) ? c.Bind : c.ID, Bind = c.Bind, HeaderText = c.HeaderText, HideAlways = c.HideAlways, Zoom = c.Zoom, ZoomColumn = c.ZoomColumn }).ToList();
				state.KeyColumn = KeyColumn;
			}
			State = state;
			return state.AddData(table);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			string id = Welririx.UI.Web.ViewControls.DecoratedId(this);
			GridState state = State ?? new GridState();
			if (ViewAccessID == -1)
			{
				return;
			}
			List<GridState.ColumnInfo> shown = (state.Columns.Count > 0 ? state.Columns : Columns.Select(c => new GridState.ColumnInfo { ID = c.ID, Bind = c.Bind, HeaderText = c.HeaderText, HideAlways = c.HideAlways }).ToList())
				.Where(c => !c.HideAlways).ToList();
			writer.Write("<div class=\"wx-grid\" id=\"" + Html.Encode(id) + "\">");
			if (!string.IsNullOrEmpty(Caption))
			{
				writer.Write("<div>" + Html.Encode(Caption) + "</div>");
			}
			writer.Write("<input type=\"hidden\" name=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.PresentSuffix) + "\" value=\"1\" />");
			Func<string, bool> has = HasMethod ?? (m => true);
			bool canAdd = CanAdd && AddAccessID != -1 && !string.IsNullOrEmpty(AddMethod) && has(AddMethod);
			bool canDelete = CanDelete && DeleteAccessID != -1 && (string.IsNullOrEmpty(DeleteMethod) || has(DeleteMethod));
			bool canEdit = CanEdit && !string.IsNullOrEmpty(EditMethod) && has(EditMethod);
			if (canAdd)
			{
				writer.Write("<div class=\"wx-gridbar\">");
				Html.EventButton(writer, id + Welririx.UI.Web.ViewRun.AddSuffix, "Add", IsEnabled, null);
				writer.Write("</div>");
			}
			writer.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th>Select</th>");
			foreach (GridState.ColumnInfo column in shown)
			{
				writer.Write("<th>" + Html.Encode(column.HeaderText ?? column.ID) + "</th>");
			}
			writer.Write("</tr>");
			foreach (GridState.GridRow row in state.Rows)
			{
				string key = Welririx.UI.Web.Binding.ToText(row.Key);
				bool selected = state.SelectedRows.Contains(row);
				string post = string.IsNullOrEmpty(SelectMethod) ? "" : " onclick=\"var e=document.createElement('input');e.type='hidden';e.name='" + Welririx.UI.Web.ViewRun.EventField + "';e.value='" + Html.Encode(id + Welririx.UI.Web.ViewRun.RowSelectSuffix) + "';this.form.appendChild(e);this.form.submit();\"";
				writer.Write("<tr><td><input type=\"checkbox\" name=\"" + Html.Encode(id + Welririx.UI.Web.ViewRun.SelectSuffix) + "\" value=\"" + Html.Encode(key) + "\"" + (selected ? " checked=\"checked\"" : "") + post + " /> " + Html.Encode(key));
				if (canEdit)
				{
					writer.Write(" ");
					Html.EventButton(writer, id + Welririx.UI.Web.ViewRun.EditSuffix + key, "Edit", IsEnabled, null);
				}
				if (canDelete)
				{
					writer.Write(" ");
					Html.EventButton(writer, id + Welririx.UI.Web.ViewRun.DeleteSuffix + key, "Delete", IsEnabled, null);
				}
				writer.Write("</td>");
				foreach (GridState.ColumnInfo column in shown)
				{
					GridState.GridCell cell = row.Cells.FirstOrDefault(c => c.Column == column) ?? row.Cells.FirstOrDefault(c => c.Column.ID == column.ID);
					string text = Welririx.UI.Web.Binding.ToText(cell != null ? cell.Value : null);
					writer.Write("<td>");
					if (!string.IsNullOrEmpty(column.Zoom) && text.Length > 0)
					{
						Html.EventButton(writer, id + Welririx.UI.Web.ViewRun.ZoomSuffix + key + "$" + column.ID, text, true, column.Zoom);
					}
					else
					{
						writer.Write(Html.Encode(text));
					}
					writer.Write("</td>");
				}
				writer.Write("</tr>");
			}
			writer.Write("</table>");
			if (state.Rows.Count == 0)
			{
				writer.Write("<div class=\"wx-empty\">No rows.</div>");
			}
			writer.Write("</div>");
		}
	}

	// A grid's state: its columns, rows (from a table), the ticked, added, updated and deleted rows.
	public class GridState
	{
		// The column of a result table that holds the row item's key.
		public const string KeyColumnName = "__KEY";

		public class ColumnInfo
		{
			public string ID { get; set; }
			public string Bind { get; set; }
			public string HeaderText { get; set; }
			public bool HideAlways { get; set; }
			public string Zoom { get; set; }
			public string ZoomColumn { get; set; }
		}

		public class GridCell
		{
			public ColumnInfo Column { get; set; }
			public object Value { get; set; }
		}

		public class GridCellCollection : List<GridCell>
		{
			// The cell of the column with this id, else this bind (with or without the entity in front).
			public GridCell this[string column]
			{
				get
				{
					return this.FirstOrDefault(c => c.Column.ID == column)
						?? this.FirstOrDefault(c => c.Column.Bind == column)
						?? this.FirstOrDefault(c => c.Column.Bind != null && c.Column.Bind.EndsWith("." + column));
				}
			}

			public GridCell GetByInternalColumnID(string column)
			{
				return this[column];
			}
		}

		public class GridRow
		{
			public object Key { get; set; }
			public GridCellCollection Cells { get; set; } = new GridCellCollection();
			public DataRow DataRow { get; set; }
		}

		public class GridRowCollection : List<GridRow>
		{
		}

		public string ID { get; set; }
		public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
		public GridRowCollection Rows { get; set; } = new GridRowCollection();
		public GridRowCollection SelectedRows { get; set; } = new GridRowCollection();
		public GridRowCollection AddedRows { get; set; } = new GridRowCollection();
		public GridRowCollection UpdatedRows { get; set; } = new GridRowCollection();
		public object SelectedKey { get; set; }
		public object[] SelectedKeys { get; set; } = new object[0];
		public ArrayList DeletedKeys { get; set; } = new ArrayList();
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }
		// 0: allowed, -1: denied (as on the grid).
		public int ViewAccessID { get; set; }
		public int AddAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		// True once the grid's markup gave the state its rights.
		internal bool FlagsSet { get; set; }
		public string KeyColumn { get; set; }
		public bool MultiSelect { get; set; }
		// The table the rows came from.
		public DataTable Table { get; private set; }
		// Where Refresh gets the rows again (the bound collection, the last search).
		public Func<DataTable> Source { get; set; }

		// Rows again from the grid's source; the rows ticked before stay ticked.
		public Result Refresh(bool reload)
		{
			if (Source == null)
			{
				return Result.NoDataFound;
			}
			string[] ticked = SelectedRows.Select(r => Welririx.UI.Web.Binding.ToText(r.Key)).ToArray();
			Result result = AddData(Source());
			Select(ticked);
			return result;
		}

		public Result ClearSelections()
		{
			SelectedRows.Clear();
			SelectedKey = null;
			SelectedKeys = new object[0];
			return Result.Success;
		}

		public Result AddData(DataTable table)
		{
			return AddData(table, false);
		}

		// The table's rows as the grid's (added to those there when append); columns matched by id, else by Bind.
		public Result AddData(DataTable table, bool append)
		{
			if (!append)
			{
				Rows.Clear();
				DeletedKeys.Clear();
				ClearSelections();
			}
			if (table == null)
			{
				return Result.NoDataFound;
			}
			Table = table;
			if (Columns.Count == 0)
			{
				Columns = table.Columns.Cast<DataColumn>().Where(c => c.ColumnName != KeyColumnName).Select(c => new ColumnInfo { ID = c.ColumnName, Bind = c.ColumnName, HeaderText = c.ColumnName }).ToList();
			}
			int index = Rows.Count;
			foreach (DataRow data in table.Rows)
			{
				GridRow row = new GridRow { DataRow = data, Key = KeyOf(table, data, index++) };
				foreach (ColumnInfo column in Columns)
				{
					string name = column.ID != null && table.Columns.Contains(column.ID) ? column.ID : column.Bind != null && table.Columns.Contains(column.Bind) ? column.Bind : null;
					row.Cells.Add(new GridCell { Column = column, Value = name != null ? data[name] : null });
				}
				Rows.Add(row);
			}
			return Result.Success;
		}

		// The row's key: the KeyColumn's value, else the item's key, else a column bound to a key, else its index.
		private object KeyOf(DataTable table, DataRow row, int index)
		{
			if (!string.IsNullOrEmpty(KeyColumn) && table.Columns.Contains(KeyColumn) && !(row[KeyColumn] is DBNull))
			{
				return row[KeyColumn];
			}
			if (table.Columns.Contains(KeyColumnName) && !(row[KeyColumnName] is DBNull))
			{
				return row[KeyColumnName];
			}
			ColumnInfo keyColumn = Columns.FirstOrDefault(c => c.Bind != null && c.Bind.EndsWith("Key") && table.Columns.Contains(c.ID ?? ""));
			if (keyColumn != null && !(row[keyColumn.ID] is DBNull))
			{
				return row[keyColumn.ID];
			}
			return index;
		}

		// Ticks the rows with these keys (as text), the others not.
		internal void Select(string[] keys)
		{
			HashSet<string> wanted = new HashSet<string>(keys ?? new string[0]);
			SelectedRows.Clear();
			SelectedRows.AddRange(Rows.Where(r => wanted.Contains(Welririx.UI.Web.Binding.ToText(r.Key))));
			SelectedKeys = SelectedRows.Select(r => r.Key).ToArray();
			SelectedKey = SelectedKeys.Length > 0 ? SelectedKeys[0] : null;
		}
	}

	// Page extensions of an agency (user controls added to a view).
	public class AgencyPageExtensionColl
	{
	}

	public static class ServerControlUtils
	{
		// Adds the agency's page extensions for the page into the container; none are configured here.
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl pages, string pageName, Control container)
		{
			return Result.Success;
		}
	}
}

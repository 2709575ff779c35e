// Stand-in of the Welririx framework's web controls (Welririx.UI.Web.Controls): plain ASP.NET controls
// carrying the properties the module's views and applets use.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		// Moniker of the applet the page belongs to.
		public string Applet { get; set; }
		public string HeaderTitle { get; set; }

		// Queues a command that the runtime applies before the page renders.
		public Result AddCommand(PageCommand command) { throw new NotImplementedException(); }
	}

	public class InfoViewerPage : Page
	{
	}

	public class EditBox : TextBox
	{
		public string Bind { get; set; }
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox
	{
		public string Bind { get; set; }
	}

	public class HTMLComments : TextBox
	{
		public string Bind { get; set; }
	}

	public class Label : System.Web.UI.WebControls.Label
	{
		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}
	}

	public class Button : System.Web.UI.WebControls.Button
	{
		// Name of the applet method the button calls.
		public string Method { get; set; }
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

	public class NavigationBar : Panel
	{
	}

	public class GroupBox : Panel
	{
	}

	public class GroupArea : Panel
	{
	}

	public class TabPane : Panel
	{
	}

	public class TabPage : Panel
	{
		// Applet (moniker, instance) and method that fill the tab page.
		public string Moniker { get; set; }
		public int AppletId { get; set; }
		public string Method { get; set; }

		// Loads the user control at url into the tab page.
		public Result LoadContent(string url) { throw new NotImplementedException(); }
	}

	public class UserControlContainer : Panel
	{
		public string AppletMoniker { get; set; }
		public int AppletId { get; set; }
	}

	public class TextTemplate : Panel
	{
	}

	public class SearchRange : Panel
	{
		public string Bind { get; set; }
	}

	public class SearchGridLayout : Panel
	{
	}

	public class AttachmentsCtl : Panel
	{
		// 0: allowed, -1: denied.
		public int ViewAccessId { get; set; }
		public int DeleteAccessId { get; set; }
		public int AddAccessId { get; set; }
	}

	// Asset Management's asset picker.
	public class AssetControl : Panel
	{
	}

	public enum DataType
	{
		String
	}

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
	}

	public class GridColumnCollection : List<GridColumn>
	{
	}

	public class Grid : WebControl
	{
		private readonly GridColumnCollection columns = new GridColumnCollection();

		public string Bind { get; set; }
		public GridColumnCollection Columns { get { return columns; } }
		public string KeyColumn { get; set; }
		public string SortColumn { get; set; }
		public bool UseBindForId { get; set; }
		public bool MultiSelect { get; set; }
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }
		// 0: allowed, -1: denied.
		public int ViewAccessID { get; set; }
		public int AddAccessID { get; set; }
		public int DeleteAccessID { get; set; }

		// Fills the grid's rows from the table.
		public Result AddData(DataTable table) { throw new NotImplementedException(); }
	}

	// A grid's posted state: its columns, the ticked, added, updated and deleted rows.
	public class GridState
	{
		public class ColumnInfo
		{
			public string ID { get; set; }
			public string Bind { get; set; }
		}

		public class GridCell
		{
			public ColumnInfo Column { get; set; }
			public object Value { get; set; }
		}

		public class GridCellCollection : List<GridCell>
		{
			public GridCell this[string column] { get { throw new NotImplementedException(); } }

			public GridCell GetByInternalColumnID(string column) { throw new NotImplementedException(); }
		}

		public class GridRow
		{
			public GridCellCollection Cells { get; set; } = new GridCellCollection();
		}

		public class GridRowCollection : List<GridRow>
		{
		}

		public string ID { get; set; }
		public List<ColumnInfo> Columns { get; set; } = new List<ColumnInfo>();
		public GridRowCollection SelectedRows { get; set; } = new GridRowCollection();
		public GridRowCollection AddedRows { get; set; } = new GridRowCollection();
		public GridRowCollection UpdatedRows { get; set; } = new GridRowCollection();
		public object SelectedKey { get; set; }
		public object[] SelectedKeys { get; set; }
		public System.Collections.ArrayList DeletedKeys { get; set; } = new System.Collections.ArrayList();
		public bool CanAdd { get; set; }
		public bool CanEdit { get; set; }
		public bool CanDelete { get; set; }

		// Rows again from the grid's source.
		public Result Refresh(bool reload) { throw new NotImplementedException(); }
		public Result ClearSelections() { throw new NotImplementedException(); }
		public Result AddData(DataTable table) { throw new NotImplementedException(); }
		public Result AddData(DataTable table, bool append) { throw new NotImplementedException(); }
	}

	// Page extensions of an agency (user controls added to a view).
	public class AgencyPageExtensionColl
	{
	}

	public static class ServerControlUtils
	{
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl pages, string pageName, Control container) { throw new NotImplementedException(); }
	}
}

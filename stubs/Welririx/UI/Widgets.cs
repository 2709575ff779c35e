// Stand-in of the Welririx host's start-page widgets (Welririx.UI.Web home page): the host's start page as an
// applet of the session, whose children are the module's widget applets -- the inspection calendar
// (ICalendarPopulator) and the to-do list (IToDoList) -- created by moniker and called through their
// interfaces; what they add is shown on the start page, and the applets they open return to it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using Welririx.Core;
using Welririx.Core.Calendar;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	// The start page as an applet of the session: the parent of the widgets' applets, which call it back
	// (RefreshForChild) when a window they opened closes.
	public class StartPageApplet : VisualApplet
	{
		// The start page's view: the widgets' applets show there too.
		public const string StartPageView = "~/Default.aspx";
		public const string CalendarMoniker = "Welririx.CDR.Planning.PlanInspectionCalendarApplet";
		public const string ToDoListMoniker = "Welririx.CDR.Planning.PlanInspectionCheckToDoListApplet";
		// The form field naming the widget action posted to the start page.
		public const string ActionField = "__wxwidget";

		public CalendarWidget Calendar { get; private set; }
		public ToDoListWidget ToDoList { get; private set; }

		// The session's start page applet and its widgets, opened on the first call.
		public static StartPageApplet Of(AppletSession session)
		{
			StartPageApplet start = session.Instances.Select(i => i.Applet).OfType<StartPageApplet>().FirstOrDefault();
			if (start == null)
			{
				AppletInstance current = session.Current;
				session.Open(typeof(StartPageApplet).FullName, new object[0]);
				start = session.Instances.Select(i => i.Applet).OfType<StartPageApplet>().First();
				session.Current = current;
			}
			return start;
		}

		public override Result InitView()
		{
			Result result = SetViewPage(StartPageView);
			Calendar = new CalendarWidget(OpenWidget(CalendarMoniker, ref result));
			ToDoList = new ToDoListWidget(OpenWidget(ToDoListMoniker, ref result));
			result += ToDoList.Start();
			return result;
		}

		// The widget's applet as a child of the start page; it names no view: the start page is where it shows.
		private AppletInstance OpenWidget(string moniker, ref Result result)
		{
			AppletInstance widget;
			result += Instance.Session.Open(moniker, Instance, null, new object[0], out widget);
			widget.Views.Add(new ViewEntry { Url = StartPageView, Kind = ViewKind.Page });
			return widget;
		}

		// A window the calendar opened has closed: the calendar asks its populator again.
		public Result RefreshForChild(params object[] args)
		{
			return Calendar.Populate();
		}

		// The start page's request: the calendar's choices (query) and a widget's action (form). Returns the
		// address the browser is to go to next, or null to show the start page (its widgets' applets asked again).
		public string Handle(HttpRequest request)
		{
			AppletSession session = Instance.Session;
			if (session.Current != null && session.Current.CurrentView == StartPageView)
			{
				session.Current = null;
			}
			Result result = Calendar.Choose(request.QueryString);
			string action = request.HttpMethod == "POST" ? request.Form[ActionField] : null;
			if (action == null)
			{
				Report(result);
				Report(ToDoList.Refresh());
				Report(Calendar.Populate());
				return null;
			}
			string[] parts = action.Split(new[] { ':' }, 2);
			string argument = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "calZoom":
					result += Calendar.Zoom(argument);
					break;
				case "calReschedule":
					result += Calendar.Reschedule(request.Form["calItem"], request.Form["calTo"], request.Form["calDate"]);
					break;
				case "todoCommand":
					result += ToDoList.Command(argument, request.Form["todoSel"]);
					break;
				case "todoZoom":
					string[] cell = argument.Split(new[] { '$' }, 2);
					result += ToDoList.Zoom(cell[0], cell.Length > 1 ? cell[1] : "");
					break;
			}
			Report(result);
			return AppletSession.UrlOf(session.Current);
		}

		private void Report(Result result)
		{
			if (result.HasFailed)
			{
				Instance.Session.AddMessage(result.Description);
			}
		}

		// The widgets as the start page shows them.
		public string Html()
		{
			return ToDoList.Html() + Calendar.Html();
		}

		// Runs a widget applet's code; an exception becomes a failed result.
		internal static Result Guard(Func<Result> action)
		{
			try
			{
				return action() ?? Result.Success;
			}
			catch (Exception ex)
			{
				return AppletSession.Failure(ex);
			}
		}

		internal static string Encode(object value)
		{
			return HttpUtility.HtmlEncode(value as string ?? Binding.ToText(value));
		}

		internal static string Button(string action, string text)
		{
			return "<button type=\"submit\" name=\"" + ActionField + "\" value=\"" + Encode(action) + "\">" + Encode(text) + "</button>";
		}
	}

	// The days the calendar shows and the count lines the populator adds for them.
	public class SummaryCalendarItems : List<SummaryCalendarItem>, ISummaryCalendarItemCollection
	{
		public SummaryCalendarItems(DateTime begin, DateTime end)
		{
			BeginRange = begin;
			EndRange = end;
		}

		public DateTime BeginRange { get; private set; }
		public DateTime EndRange { get; private set; }
	}

	// The day the calendar shows and the items the populator adds for it.
	public class DetailCalendarItems : List<DetailCalendarItem>, IDetailCalendarItemCollection
	{
		public DetailCalendarItems(DateTime begin, DateTime end)
		{
			BeginRange = begin;
			EndRange = end;
		}

		public DateTime BeginRange { get; private set; }
		public DateTime EndRange { get; private set; }

		public void SetCanReschedule(bool canReschedule, string title)
		{
			foreach (DetailCalendarItem item in this.Where(i => i.Title == title))
			{
				item.CanReschedule = canReschedule;
			}
		}
	}

	// The calendar widget: employees, a month (summary per day) and a day (its items); an item opens through
	// OnZoom; the reschedule form moves an item to another employee and date through OnRescheduleItem.
	public class CalendarWidget
	{
		private readonly AppletInstance m_Instance;

		internal CalendarWidget(AppletInstance instance)
		{
			m_Instance = instance;
			string me = instance.Session.User.Employee.EmployeeID;
			EmployeeIds = Inspectors().Contains(me) ? new[] { me } : new string[0];
			Month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			Day = DateTime.Today;
		}

		public string[] EmployeeIds { get; private set; }
		// The first day of the month shown.
		public DateTime Month { get; private set; }
		public DateTime Day { get; private set; }
		public bool ShowCompleted { get; private set; }
		public bool ShowUnassigned { get; private set; }
		public SummaryCalendarItems MonthItems { get; private set; }
		public DetailCalendarItems DayItems { get; private set; }

		private ICalendarPopulator Populator
		{
			get { return (ICalendarPopulator)m_Instance.Applet; }
		}

		// The employee ids of the inspectors the calendar offers.
		public static List<string> Inspectors()
		{
			DBOperativeCollection columns = new DBOperativeCollection();
			columns.Add(new IDOperativeByCommonID(Configuration.AppId, "Employee.EmployeeID"));
			DBOperativeCollection wheres = new DBOperativeCollection();
			wheres.Add(new IDOperativeByCommonID(Configuration.AppId, "Employee.IsInspector", ComparisonOperator.EqualsTo, true));
			return DataSource.Select("Employee", columns, wheres, null).Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r[0])).ToList();
		}

		// Shows these employees' month and day.
		public Result Show(string[] employeeIds, DateTime month, DateTime day, bool showCompleted, bool showUnassigned)
		{
			EmployeeIds = employeeIds ?? new string[0];
			Month = new DateTime(month.Year, month.Month, 1);
			Day = day.Date;
			ShowCompleted = showCompleted;
			ShowUnassigned = showUnassigned;
			return Populate();
		}

		// The calendar form's choices: Show (calShow), or a day of the month picked (calPick) as the day.
		internal Result Choose(NameValueCollection query)
		{
			DateTime month;
			DateTime day;
			if (query["calShow"] == null && query["calPick"] == null)
			{
				return Result.Success;
			}
			if (!DateTime.TryParseExact(query["calMonth"] ?? "", "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out month)
				|| !DateTime.TryParseExact(query["calPick"] ?? query["calDay"] ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
			{
				return new Result(0, ResultSeverity.Error, "Give the month as yyyy-MM and the day as yyyy-MM-dd.");
			}
			return Show(query.GetValues("calEmp"), month, day, query["calCompleted"] != null, query["calUnassigned"] != null);
		}

		// The populator asked for the month (its first to its last day) and the day.
		public Result Populate()
		{
			Result result = Result.Success;
			MonthItems = new SummaryCalendarItems(Month, Month.AddMonths(1).AddDays(-1));
			DayItems = new DetailCalendarItems(Day, Day);
			result += StartPageApplet.Guard(() => Populator.GetSummaryCalendarItems(MonthItems, EmployeeIds, ShowCompleted, ShowUnassigned));
			result += StartPageApplet.Guard(() => Populator.GetDetailCalendarItems(DayItems, EmployeeIds, ShowCompleted, ShowUnassigned));
			return result;
		}

		// A click on an item: the populator opens it.
		public Result Zoom(string key)
		{
			return StartPageApplet.Guard(() => Populator.OnZoom(key));
		}

		// The reschedule form: the date alone keeps the item's time of day.
		internal Result Reschedule(string key, string employeeId, string dateText)
		{
			DateTime date;
			if (string.IsNullOrEmpty(key))
			{
				return new Result(0, ResultSeverity.Error, "Pick an item of the day to reschedule.");
			}
			if (!DateTime.TryParse(dateText ?? "", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			{
				return new Result(0, ResultSeverity.Error, "'" + dateText + "' is not a date.");
			}
			DetailCalendarItem item = DayItems.FirstOrDefault(i => i.Key == key);
			if (item != null && dateText.Trim().Length <= 10)
			{
				date = date.Date + item.Start.TimeOfDay;
			}
			return Reschedule(key, employeeId, date);
		}

		// Moves the item; the populator adds the moved item to the day's items, where it takes the old one's place.
		public Result Reschedule(string key, string employeeId, DateTime date)
		{
			DetailCalendarItems items = DayItems ?? new DetailCalendarItems(Day, Day);
			int count = items.Count;
			Result result = StartPageApplet.Guard(() => Populator.OnRescheduleItem(key, employeeId, date, items));
			if (result.IsSuccess && items.Count > count)
			{
				DetailCalendarItem moved = items[items.Count - 1];
				items.RemoveAll(i => i.Key == key && i != moved || i == moved && moved.Start.Date != Day);
				m_Instance.Session.AddMessage("Rescheduled: " + moved.Description + " #" + moved.Key + " to " + moved.EmployeeID + " on " + Binding.ToText(moved.Start) + ".");
			}
			return result;
		}

		internal string Html()
		{
			StringBuilder html = new StringBuilder("<h2>Inspection calendar</h2><form method=\"get\" action=\"/\"><p>Employees: ");
			List<string> inspectors = Inspectors();
			foreach (string inspector in inspectors)
			{
				html.Append("<label><input type=\"checkbox\" name=\"calEmp\" value=\"" + StartPageApplet.Encode(inspector) + "\"" + (EmployeeIds.Contains(inspector) ? " checked=\"checked\"" : "") + " /> " + StartPageApplet.Encode(inspector) + "</label> ");
			}
			html.Append("</p><p>Month (yyyy-MM) <input type=\"text\" name=\"calMonth\" value=\"" + Month.ToString("yyyy-MM", CultureInfo.InvariantCulture) + "\" /> Day (yyyy-MM-dd) <input type=\"text\" name=\"calDay\" value=\""
				+ Day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\" /> <label><input type=\"checkbox\" name=\"calCompleted\"" + (ShowCompleted ? " checked=\"checked\"" : "") + " /> completed</label> "
				+ "<label><input type=\"checkbox\" name=\"calUnassigned\"" + (ShowUnassigned ? " checked=\"checked\"" : "") + " /> unassigned</label> <button type=\"submit\" name=\"calShow\" value=\"1\">Show</button></p>");
			html.Append("<h3>" + Month.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + "</h3><ul>");
			foreach (SummaryCalendarItem item in MonthItems)
			{
				html.Append("<li><button type=\"submit\" name=\"calPick\" value=\"" + item.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\">" + item.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "</button> " + StartPageApplet.Encode(item.Label) + "</li>");
			}
			html.Append(MonthItems.Count == 0 ? "<li>No inspections.</li>" : "").Append("</ul></form>");
			html.Append("<form method=\"post\" action=\"/\"><h3>" + Day.ToString("yyyy-MM-dd dddd", CultureInfo.InvariantCulture) + "</h3><ul>");
			foreach (DetailCalendarItem item in DayItems)
			{
				html.Append("<li>" + StartPageApplet.Button("calZoom:" + item.Key, item.Start.ToString("HH:mm", CultureInfo.InvariantCulture) + " " + item.Title + " #" + item.Key) + " " + StartPageApplet.Encode(item.Description + " (" + item.EmployeeID.Trim() + ")") + "</li>");
			}
			html.Append(DayItems.Count == 0 ? "<li>No inspections.</li>" : "").Append("</ul><p>Reschedule <select name=\"calItem\">");
			foreach (DetailCalendarItem item in DayItems.Where(i => i.CanReschedule))
			{
				html.Append("<option value=\"" + StartPageApplet.Encode(item.Key) + "\">#" + StartPageApplet.Encode(item.Key + " " + item.Description) + "</option>");
			}
			html.Append("</select> to <select name=\"calTo\">");
			foreach (string inspector in inspectors)
			{
				html.Append("<option value=\"" + StartPageApplet.Encode(inspector) + "\">" + StartPageApplet.Encode(inspector) + "</option>");
			}
			html.Append("</select> on <input type=\"text\" name=\"calDate\" title=\"yyyy-MM-dd [HH:mm]\" /> " + StartPageApplet.Button("calReschedule", "Reschedule") + "</p></form>");
			return html.ToString();
		}
	}

	// The to-do widget: a grid the applet defines and fills, and the commands it offers for a selected row.
	public class ToDoListWidget
	{
		public const string GridId = "gToDoList";

		private readonly AppletInstance m_Instance;
		private readonly StringDictionary m_Parameters = new StringDictionary();

		internal ToDoListWidget(AppletInstance instance)
		{
			m_Instance = instance;
			Grid = new Grid { ID = GridId };
			Commands = new MenuCommandCollection();
		}

		public Grid Grid { get; private set; }
		public MenuCommandCollection Commands { get; private set; }

		// The grid's rows: the applet's GridState, kept under the grid's id in the applet's control values.
		public GridState State
		{
			get { return m_Instance.ControlValues[GridId] as GridState; }
		}

		private IToDoList ToDo
		{
			get { return (IToDoList)m_Instance.Applet; }
		}

		// The applet defines the grid's columns and commands; the grid's state gets those columns.
		internal Result Start()
		{
			Result result = Result.Success;
			result += StartPageApplet.Guard(() => ToDo.InitializeToDoListGrid(Grid, m_Instance.Session.User, m_Parameters));
			result += StartPageApplet.Guard(() => ToDo.SetToDoListGridId(GridId));
			GridState state = new GridState { ID = GridId, KeyColumn = DataColumn(Grid.KeyColumn), MultiSelect = Grid.MultiSelect };
			state.Columns = Grid.Columns.Select(c => new GridState.ColumnInfo { ID = c.ID, Bind = c.Bind, HeaderText = c.HeaderText, HideAlways = c.HideAlways, Zoom = c.Zoom, ZoomColumn = c.ZoomColumn }).ToList();
			m_Instance.ControlValues[GridId] = state;
			result += Refresh();
			result += StartPageApplet.Guard(() => ToDo.PopulateToDoListActionCommands(Commands));
			return result;
		}

		// The result table's column of a grid column: its Bind when the grid uses binds for ids.
		private string DataColumn(string columnId)
		{
			GridColumn column = Grid.Columns.FirstOrDefault(c => c.ID == columnId);
			return column != null && Grid.UseBindForId && !string.IsNullOrEmpty(column.Bind) ? column.Bind : columnId;
		}

		// The applet fills the grid again; the rows sorted by the grid's sort column.
		public Result Refresh()
		{
			Result result = StartPageApplet.Guard(() => ToDo.UpdateToDoListGrid(GridId, State, m_Instance.Session.User, m_Parameters));
			Sort();
			return result;
		}

		private void Sort()
		{
			GridState state = State;
			if (state == null || string.IsNullOrEmpty(Grid.SortColumn))
			{
				return;
			}
			List<GridState.GridRow> rows = state.Rows.OrderBy(r => r.Cells[Grid.SortColumn] != null && !(r.Cells[Grid.SortColumn].Value is DBNull) ? r.Cells[Grid.SortColumn].Value : null, Comparer<object>.Default).ToList();
			state.Rows.Clear();
			state.Rows.AddRange(rows);
		}

		// A command on the selected row: the applet's method called with the grid's id.
		public Result Command(string method, object key)
		{
			if (!Commands.Any(c => c.Method == method))
			{
				return new Result(0, ResultSeverity.Error, "The to-do list has no command " + method + ".");
			}
			State.Select(key != null ? new[] { Binding.ToText(key) } : new string[0]);
			m_Instance.Context.SourceID = GridId;
			return StartPageApplet.Guard(() => m_Instance.Call(method, new object[] { GridId }));
		}

		// A zoom cell: the column's applet opened with the row's key (or its zoom column's value).
		public Result Zoom(object rowKey, string columnId)
		{
			GridState state = State;
			GridState.GridRow row = state.Rows.FirstOrDefault(r => Binding.ToText(r.Key) == Binding.ToText(rowKey));
			GridState.ColumnInfo column = state.Columns.FirstOrDefault(c => c.ID == columnId);
			if (row == null || column == null || string.IsNullOrEmpty(column.Zoom))
			{
				return Result.NoDataFound;
			}
			object key = row.Key;
			string data = DataColumn(column.ZoomColumn);
			if (!string.IsNullOrEmpty(column.ZoomColumn) && row.DataRow != null && row.DataRow.Table.Columns.Contains(data))
			{
				key = row.DataRow[data];
			}
			AppletInstance child;
			return m_Instance.Session.Open(column.Zoom, m_Instance, null, new[] { key }, out child);
		}

		// A cell's text; a column another module's applet renders (SourceMoniker: the address) shows the result
		// columns under its Bind.
		private string Cell(GridState.GridRow row, GridState.ColumnInfo column)
		{
			string text = Binding.ToText(row.Cells[column.ID] != null ? row.Cells[column.ID].Value : null);
			GridColumn source = Grid.Columns.FirstOrDefault(c => c.ID == column.ID && !string.IsNullOrEmpty(c.SourceMoniker));
			if (text.Length > 0 || source == null || row.DataRow == null)
			{
				return text;
			}
			return string.Join(" ", row.DataRow.Table.Columns.Cast<System.Data.DataColumn>().Where(c => c.ColumnName.StartsWith(source.Bind + ".", StringComparison.Ordinal))
				.Select(c => Binding.ToText(row.DataRow[c]).Trim()).Where(t => t.Length > 0));
		}

		internal string Html()
		{
			GridState state = State ?? new GridState();
			List<GridState.ColumnInfo> shown = state.Columns.Where(c => !c.HideAlways).ToList();
			StringBuilder html = new StringBuilder("<h2>To-do list</h2><form method=\"post\" action=\"/\"><table border=\"1\" cellspacing=\"0\" cellpadding=\"3\"><tr><th>Select</th>");
			foreach (GridState.ColumnInfo column in shown)
			{
				html.Append("<th>" + StartPageApplet.Encode(column.HeaderText) + "</th>");
			}
			html.Append("</tr>");
			foreach (GridState.GridRow row in state.Rows)
			{
				string key = Binding.ToText(row.Key);
				html.Append("<tr><td><input type=\"" + (Grid.MultiSelect ? "checkbox" : "radio") + "\" name=\"todoSel\" value=\"" + StartPageApplet.Encode(key) + "\" /></td>");
				foreach (GridState.ColumnInfo column in shown)
				{
					string text = Cell(row, column);
					html.Append("<td>" + (!string.IsNullOrEmpty(column.Zoom) && text.Length > 0 ? StartPageApplet.Button("todoZoom:" + key + "$" + column.ID, text) : StartPageApplet.Encode(text)) + "</td>");
				}
				html.Append("</tr>");
			}
			html.Append("</table>" + (state.Rows.Count == 0 ? "<p>Nothing to do.</p>" : "") + "<p>");
			foreach (MenuCommand command in Commands)
			{
				html.Append(StartPageApplet.Button("todoCommand:" + command.Method, command.Text) + " ");
			}
			return html.Append("</p></form>").ToString();
		}
	}
}

// Stand-in of the Welririx host without a browser (for tests): the views' markup read into the stand-in
// controls, and an AppletHost that does what the browser and the host pages do — opens an applet by
// moniker, shows its view, sets control values, ticks grid rows, presses buttons, follows the runtime to
// the next view — through the same runtime steps (ViewRun) the web pages run.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	// Reads the wx: controls of a view's markup (.aspx, .ascx) into controls.
	internal static class Markup
	{
		private static readonly Regex Tag = new Regex(@"<(/?)wx:(\w+)((?:\s+[\w:.\-]+\s*=\s*(?:""[^""]*""|'[^']*'))*)\s*(/?)>", RegexOptions.Singleline);
		private static readonly Regex Attribute = new Regex(@"([\w:.\-]+)\s*=\s*(?:""([^""]*)""|'([^']*)')", RegexOptions.Singleline);
		private static readonly Regex Comments = new Regex(@"<%--.*?--%>|<!--.*?-->", RegexOptions.Singleline);
		private static readonly Regex Inherits = new Regex(@"<%@\s*(?:Page|Control)\b[^>]*\bInherits\s*=\s*""([^""]+)""", RegexOptions.Singleline);

		// The class the view's directive names as its code-behind (when the module or framework has a concrete one).
		public static Type CodeBehind(string file)
		{
			Match match = Inherits.Match(File.ReadAllText(file));
			if (!match.Success)
			{
				return null;
			}
			Type type = AppletSession.ModuleAssembly.GetType(match.Groups[1].Value, false) ?? typeof(Grid).Assembly.GetType(match.Groups[1].Value, false);
			return type != null && !type.IsAbstract ? type : null;
		}

		// A user control of the view's code-behind class (else a plain one) holding the view's controls.
		public static Control LoadControl(string file)
		{
			Type type = CodeBehind(file);
			Control control = type != null && typeof(System.Web.UI.UserControl).IsAssignableFrom(type) ? (Control)Activator.CreateInstance(type) : new System.Web.UI.UserControl();
			Load(file, control);
			return control;
		}

		public static void Load(string file, Control into)
		{
			string text = Comments.Replace(File.ReadAllText(file), "");
			Stack<Control> open = new Stack<Control>();
			open.Push(into);
			foreach (Match match in Tag.Matches(text))
			{
				if (match.Groups[1].Value == "/")
				{
					if (open.Count > 1)
					{
						open.Pop();
					}
					continue;
				}
				Type type = typeof(Grid).Assembly.GetType("Welririx.UI.Web.Controls." + match.Groups[2].Value, false);
				if (type == null)
				{
					throw new InvalidOperationException(file + ": no control wx:" + match.Groups[2].Value);
				}
				Control control = (Control)Activator.CreateInstance(type);
				foreach (Match attribute in Attribute.Matches(match.Groups[3].Value))
				{
					Set(control, attribute.Groups[1].Value, HttpUtility.HtmlDecode(attribute.Groups[2].Success ? attribute.Groups[2].Value : attribute.Groups[3].Value));
				}
				Grid grid = open.Peek() as Grid;
				if (grid != null && control is GridColumn)
				{
					grid.AddColumn((GridColumn)control);
				}
				else
				{
					open.Peek().Controls.Add(control);
				}
				if (match.Groups[4].Value != "/")
				{
					open.Push(control);
				}
			}
		}

		private static void Set(Control control, string name, string value)
		{
			if (string.Equals(name, "runat", StringComparison.OrdinalIgnoreCase))
			{
				return;
			}
			PropertyInfo property = control.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (property == null || !property.CanWrite)
			{
				return;
			}
			Type type = property.PropertyType;
			object converted = type == typeof(string) ? value
				: type.IsEnum ? Enum.Parse(type, value, true)
				: type == typeof(Unit) ? Unit.Parse(value, CultureInfo.InvariantCulture)
				: TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
			property.SetValue(control, converted);
		}
	}

	// What a browser and the host pages do, without either: for tests.
	public class AppletHost
	{
		private readonly string m_SiteRoot;
		private readonly HttpContext m_HttpContext;
		private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();
		private readonly Dictionary<string, string[]> m_Ticks = new Dictionary<string, string[]>();
		private Controls.Page m_Page;
		private AppletInstance m_Shown;
		private string m_ShownView;

		// siteRoot: the folder that holds Planning/ (src/Web); the user a name of Users.xml.
		public AppletHost(string siteRoot, string userName)
		{
			m_SiteRoot = siteRoot;
			m_HttpContext = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
			HttpSessionStateContainer container = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
			SessionStateUtility.AddHttpSessionStateToContext(m_HttpContext, container);
			Welririx.Core.User.User user = Welririx.Core.User.User.SignIn(userName);
			if (user == null)
			{
				throw new ArgumentException("No user " + userName);
			}
			Session = new AppletSession(user, m_HttpContext.Session);
			Messages = new List<string>();
		}

		public AppletSession Session { get; private set; }

		// What the message area showed since the last Open or Press.
		public List<string> Messages { get; private set; }

		// The applet whose view is shown (null: the start page).
		public AppletInstance Current
		{
			get { return m_Shown; }
		}

		public string View
		{
			get { return m_ShownView; }
		}

		// Opens the applet as the start page does and shows its view.
		public Result Open(string moniker, params object[] args)
		{
			Messages.Clear();
			Result result = Session.Open(moniker, args);
			Show();
			return result;
		}

		// The control of the shown view (by id or decorated id); null when absent.
		public Control Find(string id)
		{
			return ViewControls.FindNamed(m_Page, id);
		}

		public string DecoratedId(string id)
		{
			Control control = Find(id);
			if (control == null)
			{
				throw new ArgumentException(m_ShownView + " has no control " + id);
			}
			return ViewControls.DecoratedId(control);
		}

		// Types into an edit box (text) or ticks a check box (bool) for the next Press.
		public void SetValue(string id, object value)
		{
			Control control = Find(id);
			foreach (string suffix in new[] { ViewRun.FromSuffix, ViewRun.ToSuffix })
			{
				// the from or to box of a search range
				if (control == null && id.EndsWith(suffix) && Find(id.Substring(0, id.Length - suffix.Length)) is SearchRange)
				{
					m_Values[DecoratedId(id.Substring(0, id.Length - suffix.Length)) + suffix] = Convert.ToString(value, CultureInfo.InvariantCulture);
					return;
				}
			}
			string decorated = DecoratedId(id);
			if (control is System.Web.UI.WebControls.CheckBox)
			{
				m_Values[decorated + ViewRun.PresentSuffix] = "1";
				m_Values[decorated] = Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "on" : null;
			}
			else
			{
				m_Values[decorated] = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		// Ticks these rows of the grid (by key), the others not, for the next Press.
		public void Tick(string gridId, params object[] keys)
		{
			m_Ticks[DecoratedId(gridId)] = keys.Select(Binding.ToText).ToArray();
		}

		// The value the runtime holds for the control of the shown view.
		public object Value(string id)
		{
			string decorated = DecoratedId(id);
			AppletInstance owner = Session.Instances.FirstOrDefault(i => i != m_Shown && AppletSession.TopOf(i) == m_Shown && i.ControlValues.ContainsKey(decorated));
			return (owner ?? m_Shown).ControlValues[decorated];
		}

		public GridState Grid(string id)
		{
			return Value(id) as GridState;
		}

		// Presses the button (or an edit box's lookup) of the shown view: the page's fields are posted as a
		// browser posts them, with the values set since.
		public Result Press(string id)
		{
			return Post(DecoratedId(id));
		}

		// Picks the tab page of the tab pane.
		public Result PickTab(string paneId, string tabId)
		{
			return Post(DecoratedId(paneId) + ViewRun.TabSuffix + tabId);
		}

		// The grid's Add button, a row's Delete and Edit buttons and a cell's zoom link.
		public Result GridAdd(string gridId)
		{
			return Post(DecoratedId(gridId) + ViewRun.AddSuffix);
		}

		public Result GridDelete(string gridId, object key)
		{
			return Post(DecoratedId(gridId) + ViewRun.DeleteSuffix + Binding.ToText(key));
		}

		// Ticks these rows of a grid whose ticking posts at once (SelectMethod).
		public Result GridSelect(string gridId, params object[] keys)
		{
			Tick(gridId, keys);
			return Post(DecoratedId(gridId) + ViewRun.RowSelectSuffix);
		}

		public Result GridEdit(string gridId, object key)
		{
			return Post(DecoratedId(gridId) + ViewRun.EditSuffix + Binding.ToText(key));
		}

		public Result Zoom(string gridId, object key, string columnId)
		{
			return Post(DecoratedId(gridId) + ViewRun.ZoomSuffix + Binding.ToText(key) + "$" + columnId);
		}

		// The Close button of the host's plain page (an applet of another module).
		public Result Close()
		{
			return Post(ViewRun.CloseEvent);
		}

		private Result Post(string source)
		{
			Messages.Clear();
			NameValueCollection form = Form();
			form[ViewRun.EventField] = source;
			// each request builds the page anew, as the web server does
			m_Page = Build(m_Shown, m_ShownView);
			ViewRun run = new ViewRun(m_Shown, m_Page, m_Page, m_ShownView ?? "");
			Result result = run.Begin();
			result += run.Post(form);
			if (run.End() == null)
			{
				Render(run);
			}
			else
			{
				Show();
			}
			return result;
		}

		// The fields of the shown view as a browser posts them (visible, enabled ones), then the values set.
		private NameValueCollection Form()
		{
			NameValueCollection form = new NameValueCollection();
			foreach (Control control in ViewControls.All(m_Page).Where(c => !string.IsNullOrEmpty(c.ID) && ViewControls.IsShown(c)))
			{
				string id = ViewControls.DecoratedId(control);
				bool enabled = !(control is WebControl) || ((WebControl)control).Enabled;
				if ((control is EditBox || control is HTMLComments) && enabled && !((TextBox)control).ReadOnly)
				{
					form[id] = ((TextBox)control).Text ?? "";
				}
				else if (control is Controls.CheckBox && enabled)
				{
					form[id + ViewRun.PresentSuffix] = "1";
					if (((Controls.CheckBox)control).Checked)
					{
						form[id] = "on";
					}
				}
				else if (control is SearchRange)
				{
					form[id + ViewRun.FromSuffix] = ((SearchRange)control).From ?? "";
					form[id + ViewRun.ToSuffix] = ((SearchRange)control).To ?? "";
				}
				else if (control is Controls.Grid)
				{
					form[id + ViewRun.PresentSuffix] = "1";
					GridState state = ((Controls.Grid)control).State;
					foreach (GridState.GridRow row in state != null ? state.SelectedRows : new GridState.GridRowCollection())
					{
						form.Add(id + ViewRun.SelectSuffix, Binding.ToText(row.Key));
					}
				}
			}
			foreach (KeyValuePair<string, string> value in m_Values)
			{
				form.Remove(value.Key);
				if (value.Value != null)
				{
					form[value.Key] = value.Value;
				}
			}
			foreach (KeyValuePair<string, string[]> ticks in m_Ticks)
			{
				form.Remove(ticks.Key + ViewRun.SelectSuffix);
				foreach (string key in ticks.Value)
				{
					form.Add(ticks.Key + ViewRun.SelectSuffix, key);
				}
			}
			m_Values.Clear();
			m_Ticks.Clear();
			form[ViewRun.ViewField] = m_ShownView ?? "";
			return form;
		}

		// Shows what the runtime says the browser is to show next, as the host pages do on a GET.
		private void Show()
		{
			for (int hops = 0; hops < 20; hops++)
			{
				AppletInstance instance = AppletSession.TopOf(Session.Current);
				m_Shown = instance;
				m_ShownView = instance != null ? instance.CurrentView : null;
				m_Page = Build(instance, m_ShownView);
				if (instance == null)
				{
					Messages.AddRange(Session.TakeMessages());
					return;
				}
				ViewRun run = new ViewRun(instance, m_Page, m_Page, m_ShownView ?? "");
				run.Begin();
				run.Show();
				if (run.End() == null)
				{
					Render(run);
					return;
				}
			}
			throw new InvalidOperationException("The views keep sending the browser on.");
		}

		// The page of the view: its code-behind class (a plain page for an .ascx view or none) with the view's controls.
		private Controls.Page Build(AppletInstance instance, string view)
		{
			Controls.Page page = new Controls.Page();
			if (instance == null || instance.Applet == null || view == null)
			{
				return page;
			}
			string file = FileOf(view);
			if (view.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
			{
				Type type = Markup.CodeBehind(file);
				page = type != null && typeof(Controls.Page).IsAssignableFrom(type) ? (Controls.Page)Activator.CreateInstance(type) : page;
			}
			page.Loader = url => Markup.LoadControl(FileOf(url));
			if (view.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase))
			{
				page.Controls.Add(page.LoadViewControl(view));
			}
			else
			{
				Markup.Load(file, page);
			}
			return page;
		}

		private string FileOf(string view)
		{
			return Path.Combine(m_SiteRoot, view.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
		}

		private void Render(ViewRun run)
		{
			IList<string> lines = run.Prepare();
			Messages.AddRange(Session.TakeMessages());
			Messages.AddRange(lines);
		}
	}
}

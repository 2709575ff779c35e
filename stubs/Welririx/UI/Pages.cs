// Stand-in of the Welririx framework's pages and the host's own pages (Welririx.UI.Web.Controls.Page and the
// host of Welririx.UI.Web): the page every view inherits joins the applet that ?applet=ID names and runs the
// runtime's request steps in the ASP.NET page life cycle; the host's generic page shows .ascx views, applets
// of other modules and applets without a view; the start page lists the module's applets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		private ViewRun m_Run;
		private AppletSession m_Session;
		private Literal m_Area;
		private bool m_Redirected;

		// Moniker of the applet the page belongs to.
		public string Applet { get; set; }
		public string HeaderTitle { get; set; }

		// The applet instance whose view the page shows (its commands queue there).
		internal AppletInstance Owner { get; set; }

		// Loads a view's user control (a tab's content, a contained applet's view); the host without a browser
		// reads the markup instead of compiling it.
		internal Func<string, Control> Loader { get; set; }

		internal Control LoadViewControl(string url)
		{
			Control view = Loader != null ? Loader(url) : LoadControl(url);
			view.ID = Path.GetFileNameWithoutExtension(url);
			return view;
		}

		// Queues a command that the runtime applies before the view renders.
		public Result AddCommand(PageCommand command)
		{
			if (Owner != null)
			{
				Owner.Commands.Add(command);
			}
			return Result.Success;
		}

		// False for the host's own pages that show no applet.
		protected virtual bool IsAppletView
		{
			get { return true; }
		}

		// The view this page shows for the applet (an .aspx: the page itself).
		protected virtual Control LoadView(AppletInstance instance)
		{
			return this;
		}

		protected virtual bool ShowsView(AppletInstance instance)
		{
			return string.Equals(instance.CurrentView, AppRelativeVirtualPath, StringComparison.OrdinalIgnoreCase);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// the runtime keeps what the controls show (ControlStates); the view state would bring back a panel's lock
			EnableViewState = false;
			if (IsAppletView)
			{
				Join();
			}
		}

		// Joins the applet ?applet=ID names; another view of it than this page is redirected to.
		private void Join()
		{
			m_Session = AppletSession.Of(Context);
			m_Area = new Literal();
			(Form ?? (Control)this).Controls.AddAt(0, m_Area);
			int id;
			AppletInstance instance = int.TryParse(Request.QueryString["applet"], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? m_Session.Find(id) : null;
			if (instance == null)
			{
				m_Session.AddMessage("No open applet shows this page (?applet= names none): open one from the start page.");
				return;
			}
			if (!ShowsView(instance))
			{
				Redirect(AppletSession.UrlOf(instance));
				return;
			}
			Owner = instance;
			m_Run = new ViewRun(instance, this, LoadView(instance), instance.CurrentView ?? "");
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			if (m_Run == null || m_Redirected)
			{
				return;
			}
			m_Run.Begin();
			if (Request.HttpMethod == "POST" && string.Equals(Request.Form[ViewRun.ViewField], m_Run.Url, StringComparison.OrdinalIgnoreCase))
			{
				m_Run.Post(Request.Form);
			}
			else
			{
				m_Run.Show();
			}
			string redirect = m_Run.End();
			if (redirect != null)
			{
				Redirect(redirect);
			}
		}

		private void Redirect(string url)
		{
			m_Redirected = true;
			Response.Redirect(url, false);
			Context.ApplicationInstance.CompleteRequest();
		}

		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			if (m_Redirected || m_Area == null)
			{
				return;
			}
			List<string> lines = new List<string>();
			if (m_Run != null)
			{
				lines.AddRange(m_Run.Prepare());
			}
			lines.InsertRange(0, m_Session.TakeMessages());
			m_Area.Text = HeaderHtml(lines);
		}

		// The host's header: the way back to the start page, the applet and its window's title, the message
		// area, and the view the form posts for.
		private string HeaderHtml(IList<string> lines)
		{
			StringBuilder html = new StringBuilder();
			html.Append("<div class=\"wx-header\"><a href=\"/\">Start page</a>");
			ViewEntry entry = Owner != null ? Owner.CurrentEntry : null;
			if (Owner != null)
			{
				html.Append(" | " + HttpUtility.HtmlEncode(Owner.Moniker) + " #" + Owner.Id);
			}
			html.Append("</div>");
			string title = entry != null && !string.IsNullOrEmpty(entry.Title) ? entry.Title : HeaderTitle;
			if (!string.IsNullOrEmpty(title))
			{
				html.Append("<h2>" + HttpUtility.HtmlEncode(title) + "</h2>");
			}
			html.Append(MessageArea(lines));
			if (entry != null && (entry.Kind == ViewKind.Window || entry.Kind == ViewKind.Modal))
			{
				// the window's own close box: the window closes, returning nothing
				html.Append("<p><button type=\"submit\" name=\"" + ViewRun.EventField + "\" value=\"" + ViewRun.CloseEvent + "\">Close window</button></p>");
			}
			ControlInfo button = m_Run != null ? m_Run.DefaultButton : null;
			if (button != null)
			{
				// first in the form, so that Enter in a text box presses the view's first button, not a lookup
				html.Append("<button type=\"submit\" name=\"" + ViewRun.EventField + "\" value=\"" + HttpUtility.HtmlEncode(button.DecoratedId) + "\" tabindex=\"-1\" aria-hidden=\"true\" style=\"position:absolute;left:-9999px\">" + HttpUtility.HtmlEncode(button.Caption) + "</button>");
			}
			html.Append("<input type=\"hidden\" name=\"" + ViewRun.ViewField + "\" value=\"" + HttpUtility.HtmlEncode(m_Run != null ? m_Run.Url : "") + "\" />");
			return html.ToString();
		}

		internal static string MessageArea(IList<string> lines)
		{
			StringBuilder html = new StringBuilder("<div id=\"wx-messages\">");
			foreach (string line in lines)
			{
				html.Append("<p class=\"wx-message\"><b>" + HttpUtility.HtmlEncode(line) + "</b></p>");
			}
			return html.Append("</div>").ToString();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!m_Redirected)
			{
				base.Render(writer);
			}
		}
	}

	public class InfoViewerPage : Page
	{
	}

	// The page of a view with no code-behind of its own.
	public class UserControl : System.Web.UI.UserControl
	{
	}
}

namespace Welririx.UI.Web
{
	// The host's generic page (Host.aspx?applet=ID): an .ascx view loaded into its form; for an applet of
	// another module, a plain page naming the moniker and its arguments with a Close button that returns
	// nothing; for an applet without a view, the same.
	public class HostPage : Welririx.UI.Web.Controls.Page
	{
		protected override bool ShowsView(AppletInstance instance)
		{
			return instance.CurrentView == null || !instance.CurrentView.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase);
		}

		protected override Control LoadView(AppletInstance instance)
		{
			Control form = Form ?? (Control)this;
			if (instance.Applet != null && instance.CurrentView != null)
			{
				form.Controls.Add(LoadViewControl(instance.CurrentView));
				return this;
			}
			string text = instance.Applet == null
				? "The applet " + instance.Moniker + " belongs to another module: this module does not hold it."
				: "The applet " + instance.Moniker + " has no view of its own.";
			form.Controls.Add(new Literal { Text = "<p>" + HttpUtility.HtmlEncode(text) + "</p><p>Arguments: " + HttpUtility.HtmlEncode(Describe(instance.Arguments)) + "</p>"
				+ "<button type=\"submit\" name=\"" + ViewRun.EventField + "\" value=\"" + ViewRun.CloseEvent + "\">Close</button>" });
			return this;
		}

		internal static string Describe(object[] args)
		{
			if (args == null || args.Length == 0)
			{
				return "(none)";
			}
			return string.Join(", ", args.Select(a => a == null ? "null" : a is Array ? "[" + string.Join(", ", ((Array)a).Cast<object>()) + "]" : a is System.Collections.ArrayList ? "[" + string.Join(", ", ((System.Collections.ArrayList)a).Cast<object>()) + "]" : a.ToString()));
		}
	}

	// The host's start page (/): every applet of the module with an argument box and an Open button, the open
	// applets, and the host widgets (to-do list, calendar).
	public class StartPage : Welririx.UI.Web.Controls.Page
	{
		protected override bool IsAppletView
		{
			get { return false; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AppletSession session = AppletSession.Of(Context);
			string moniker = Request.QueryString["open"];
			if (!string.IsNullOrEmpty(moniker))
			{
				Result result = session.Open(moniker, ParseArguments(Request.QueryString["arg"]));
				if (session.Current != null || result.IsSuccess)
				{
					Response.Redirect(AppletSession.UrlOf(session.Current), false);
					Context.ApplicationInstance.CompleteRequest();
					return;
				}
			}
			string next = StartPageApplet.Of(session).Handle(Request);
			if (next != null)
			{
				Response.Redirect(next, false);
				Context.ApplicationInstance.CompleteRequest();
			}
		}

		// "2" -> 2, "true" -> true, "PA-1001" -> "PA-1001"; "2,3" -> 2, 3; empty -> no argument.
		public static object[] ParseArguments(string text)
		{
			List<object> args = new List<object>();
			if (string.IsNullOrWhiteSpace(text))
			{
				return args.ToArray();
			}
			foreach (string part in text.Split(',').Select(p => p.Trim()))
			{
				int number;
				bool flag;
				if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				{
					args.Add(number);
				}
				else if (bool.TryParse(part, out flag))
				{
					args.Add(flag);
				}
				else
				{
					args.Add(part);
				}
			}
			return args.ToArray();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (Response.IsRequestBeingRedirected || Response.RedirectLocation != null)
			{
				return;
			}
			AppletSession session = AppletSession.Of(Context);
			StringBuilder html = new StringBuilder();
			html.Append("<!DOCTYPE html><html><head><title>Planning Inspections</title></head><body><h1>Planning Inspections</h1>");
			html.Append("<p>Signed in as " + HttpUtility.HtmlEncode(((Welririx.Core.User.User)session.User).Name) + ".</p>");
			html.Append(MessageArea(session.TakeMessages()));
			html.Append("<h2>Applets</h2><ul>");
			foreach (Type type in AppletSession.ModuleApplets())
			{
				html.Append("<li><form method=\"get\" action=\"/\">" + HttpUtility.HtmlEncode(type.Name) + " <input type=\"hidden\" name=\"open\" value=\"" + HttpUtility.HtmlEncode(type.FullName) + "\" />"
					+ "<input type=\"text\" name=\"arg\" title=\"Argument(s), comma separated\" /> <button type=\"submit\">Open</button></form></li>");
			}
			html.Append("</ul>");
			List<AppletInstance> open = session.Instances.ToList();
			if (open.Count > 0)
			{
				html.Append("<h2>Open applets</h2><ul>");
				foreach (AppletInstance instance in open)
				{
					html.Append("<li><a href=\"" + HttpUtility.HtmlEncode(AppletSession.UrlOf(instance)) + "\">" + HttpUtility.HtmlEncode(instance.Moniker) + " #" + instance.Id + "</a></li>");
				}
				html.Append("</ul>");
			}
			html.Append(StartPageApplet.Of(session).Html());
			html.Append("</body></html>");
			writer.Write(html.ToString());
		}
	}
}

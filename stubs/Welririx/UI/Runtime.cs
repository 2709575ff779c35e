// Stand-in of the Welririx framework's applet runtime (Welririx.UI.Web): one user's open applets, kept in
// the ASP.NET session; each applet instance with its state, control values and views; what the browser is
// to show next; applets created by moniker and their methods called by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	// How a view is shown: in the main frame, in a window, in a modal window, inside its parent's page.
	public enum ViewKind
	{
		Page,
		Window,
		Modal,
		Contained
	}

	// A user control loaded into a container of a view (a tab page's content, a swapped-in view).
	internal class ContentEntry
	{
		public string View;
		public string Container;
		public string Url;
	}

	// A view an applet has opened: the .aspx or .ascx, how it is shown and its window's size and title.
	public class ViewEntry
	{
		public string Url { get; set; }
		public ViewKind Kind { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public string Title { get; set; }
		// True once the view was shown (InitialLoad runs at its first showing only).
		internal bool Shown { get; set; }
	}

	// One user's applets: the ASP.NET session holds it under SessionKey.
	public class AppletSession
	{
		public const string SessionKey = "Welririx.UI.Web.AppletSession";
		// Where the module's views are.
		public const string ViewPath = "~/Planning";
		public const string ModuleAssemblyName = "Welririx.CDR.Planning";
		// The host's generic page: .ascx views, applets of other modules, applets without a view.
		public const string HostPageUrl = "/Host.aspx";
		public const string StartPageUrl = "/";

		private readonly Dictionary<int, AppletInstance> m_Instances = new Dictionary<int, AppletInstance>();
		private readonly List<string> m_Messages = new List<string>();
		private readonly Queue<Action> m_AfterEvent = new Queue<Action>();
		private int m_NextId = 1;

		public AppletSession(IAccessUser user, HttpSessionState session)
		{
			User = user;
			Session = session;
			if (session != null)
			{
				session[SessionKey] = this;
			}
		}

		public IAccessUser User { get; private set; }
		public HttpSessionState Session { get; private set; }

		// The applet whose current view the browser is to show; null: the start page.
		public AppletInstance Current { get; internal set; }

		// The applet whose view the request being served shows (null while none is).
		public AppletInstance Rendering { get; internal set; }

		public IEnumerable<AppletInstance> Instances
		{
			get { return m_Instances.Values; }
		}

		// The session's applets; the user is the one Web.config's appSetting "User" names.
		public static AppletSession Of(HttpContext context)
		{
			AppletSession session = context.Session[SessionKey] as AppletSession;
			if (session == null)
			{
				string name = ConfigurationManager.AppSettings["User"];
				IAccessUser user = Welririx.Core.User.User.SignIn(name);
				if (user == null)
				{
					throw new InvalidOperationException("Web.config's appSetting User names no user of stubs/Welririx/Data/Users.xml: " + name);
				}
				session = new AppletSession(user, context.Session);
			}
			return session;
		}

		#region Applet classes

		public static Assembly ModuleAssembly
		{
			get { return Assembly.Load(ModuleAssemblyName); }
		}

		// Every applet of the module: its public, non-abstract applet classes.
		public static IEnumerable<Type> ModuleApplets()
		{
			return ModuleAssembly.GetTypes().Where(t => t.IsPublic && !t.IsAbstract && t.IsSubclassOf(typeof(VisualApplet))).OrderBy(t => t.Name);
		}

		// The applet class behind a moniker (its full name), in the module or the framework; null: another module's.
		public static Type AppletType(string moniker)
		{
			foreach (Assembly assembly in new[] { ModuleAssembly, typeof(VisualApplet).Assembly })
			{
				Type type = assembly.GetType(moniker, false);
				if (type != null && !type.IsAbstract && type.IsSubclassOf(typeof(VisualApplet)))
				{
					return type;
				}
			}
			return null;
		}

		#endregion

		#region Opening and closing applets

		// Opens an applet as the start page does.
		public Result Open(string moniker, params object[] args)
		{
			AppletInstance instance;
			return Open(moniker, null, null, args, out instance);
		}

		// Creates the applet with a new InstanceId, SetDefaultValues(), then the InitView that fits the arguments.
		internal Result Open(string moniker, AppletInstance parent, EventDelegate onClose, object[] args, out AppletInstance instance)
		{
			Result result = Result.Success;
			Type type = AppletType(moniker);
			VisualApplet applet = type != null ? (VisualApplet)Activator.CreateInstance(type) : null;
			instance = new AppletInstance(this, m_NextId++, moniker, applet, parent, onClose, args ?? new object[0]);
			m_Instances[instance.Id] = instance;
			Current = instance;
			if (applet != null)
			{
				try
				{
					result += instance.Start();
				}
				catch (Exception ex)
				{
					result += Failure(ex);
				}
				if (result.HasFailed)
				{
					AddMessage("Could not open " + moniker + ": " + result.Description);
				}
			}
			return result;
		}

		// Creates the contained applet that the container of the parent's page names, SetDefaultValues(), then
		// InitViewEx(the parent's key, container): it shows its view inside the container.
		internal Result OpenContained(string moniker, AppletInstance parent, string containerId, UserControlContainer container, out AppletInstance instance)
		{
			Result result = Result.Success;
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(AppletType(moniker));
			object key = parent.CurrentKey();
			instance = new AppletInstance(this, m_NextId++, moniker, applet, parent, null, new[] { key });
			instance.ContainerParent = parent;
			instance.ContainerId = containerId;
			m_Instances[instance.Id] = instance;
			applet.Attach(instance);
			result += applet.RunSetDefaultValues();
			if (result.IsSuccess)
			{
				result += applet.InitViewEx(key, container);
			}
			return result;
		}

		// The applet whose page shows this one: a contained applet showing in its container is shown by its parent's page.
		public static AppletInstance TopOf(AppletInstance instance)
		{
			while (instance != null && instance.ContainerParent != null && instance.Views.Count <= 1 && instance.ContainerParent.IsOpen)
			{
				instance = instance.ContainerParent;
			}
			return instance;
		}

		// Drops the applet (and the children it still has open); the parent's view is shown again.
		internal void Remove(AppletInstance instance)
		{
			foreach (AppletInstance child in m_Instances.Values.Where(i => i.Parent == instance).ToList())
			{
				Remove(child);
			}
			instance.IsOpen = false;
			m_Instances.Remove(instance.Id);
			if (Current == instance || Current == null || !Current.IsOpen)
			{
				Current = instance.Parent != null && instance.Parent.IsOpen ? instance.Parent : null;
			}
		}

		public AppletInstance Find(int id)
		{
			AppletInstance instance;
			return m_Instances.TryGetValue(id, out instance) ? instance : null;
		}

		// The address that shows the applet's current view.
		public static string UrlOf(AppletInstance instance)
		{
			instance = TopOf(instance);
			if (instance == null || !instance.IsOpen)
			{
				return StartPageUrl;
			}
			string view = instance.CurrentView;
			if (view != null && view.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase))
			{
				return view.TrimStart('~') + "?applet=" + instance.Id;
			}
			return HostPageUrl + "?applet=" + instance.Id;
		}

		#endregion

		#region Work after the event, messages

		// Runs after the event method returns (close delegates, CloseModalView("Method")).
		internal void AfterEvent(Action action)
		{
			m_AfterEvent.Enqueue(action);
		}

		internal void RunAfterEvent()
		{
			while (m_AfterEvent.Count > 0)
			{
				Action action = m_AfterEvent.Dequeue();
				try
				{
					action();
				}
				catch (Exception ex)
				{
					AddMessage(Failure(ex).Description);
				}
			}
		}

		// A line of the message area of the next page shown.
		public void AddMessage(string text)
		{
			m_Messages.Add(text ?? "");
		}

		// A missing method or a failed result shows in the message area (the error box of a method that failed).
		internal Result Shown(Result result)
		{
			if (result.IsNoDataFound && result.Description != null && result.Description.Contains(" has no method ")
				|| result.HasFailed && result.Exception == null && !string.IsNullOrEmpty(result.Description))
			{
				AddMessage(result.Description);
			}
			return result;
		}

		// The lines waiting for the message area; the area shows them once.
		public IList<string> TakeMessages()
		{
			List<string> messages = new List<string>(m_Messages);
			m_Messages.Clear();
			return messages;
		}

		internal static Result Failure(Exception ex)
		{
			while (ex is TargetInvocationException && ex.InnerException != null)
			{
				ex = ex.InnerException;
			}
			return new Result(0, ResultSeverity.Error, ex.GetType().Name + ": " + ex.Message, ex);
		}

		#endregion
	}

	// An open applet: the applet object, its view context, state, control values, views and parent.
	public class AppletInstance
	{
		internal AppletInstance(AppletSession session, int id, string moniker, VisualApplet applet, AppletInstance parent, EventDelegate onClose, object[] args)
		{
			Session = session;
			Id = id;
			Moniker = moniker;
			Applet = applet;
			Parent = parent;
			OnClose = onClose;
			Arguments = args;
			IsOpen = true;
			State = new Dictionary<string, object>();
			Views = new List<ViewEntry>();
			ViewInfos = new Dictionary<string, ViewInfo>(StringComparer.OrdinalIgnoreCase);
			Commands = new List<PageCommand>();
			ValidationMessages = new Dictionary<string, string>();
			Contents = new List<ContentEntry>();
			TabState = new Dictionary<string, string>();
			ControlStates = new Dictionary<string, Dictionary<string, ControlSnapshot>>(StringComparer.OrdinalIgnoreCase);
			Key = args != null && args.Length > 0 ? (args[0] is object[] && ((object[])args[0]).Length == 1 ? ((object[])args[0])[0] : args[0]) : null;
			Context = new Context { InstanceId = id, ControlValues = new Hashtable(), Session = session.Session, CurrentUser = session.User };
		}

		public AppletSession Session { get; private set; }
		public int Id { get; private set; }
		public string Moniker { get; private set; }
		// Null for an applet of another module (shown by the host's plain page).
		public VisualApplet Applet { get; private set; }
		public AppletInstance Parent { get; private set; }
		// The parent's method called when the applet closes.
		public EventDelegate OnClose { get; private set; }
		public object[] Arguments { get; private set; }
		public bool IsOpen { get; internal set; }

		internal Context Context { get; private set; }
		internal Dictionary<string, object> State { get; private set; }
		// The views opened: the first is the applet's own, the others windows it opened over it.
		internal List<ViewEntry> Views { get; private set; }
		// What each view (by url) holds: its controls, their binds and methods; kept from its last showing.
		internal Dictionary<string, ViewInfo> ViewInfos { get; private set; }
		// Commands queued for the next showing of the applet's view.
		internal List<PageCommand> Commands { get; private set; }
		// Decorated id -> text shown beside the control at the next showing.
		internal Dictionary<string, string> ValidationMessages { get; private set; }
		// The request to the applet's view being served (null between requests).
		internal ViewRun Run { get; set; }
		// False once a posted value did not convert or a required control was empty.
		internal bool ControlsValid { get; set; }
		// The key the applet works on: the first argument, for a contained applet its parent's (ToChildApplets).
		internal object Key { get; set; }
		// A contained applet: the applet whose page holds it and the decorated id of its container there.
		internal AppletInstance ContainerParent { get; set; }
		internal string ContainerId { get; set; }
		// User controls loaded into containers of the applet's views, loaded again at each request, in order.
		internal List<ContentEntry> Contents { get; private set; }
		// Decorated tab pane id -> id of the tab page shown.
		internal Dictionary<string, string> TabState { get; private set; }
		// View -> decorated id -> what the control showed at the end of the last request (kept as a browser keeps it).
		internal Dictionary<string, Dictionary<string, ControlSnapshot>> ControlStates { get; private set; }
		// The info viewer panel in edit mode (InfoEditButtonClicked), or null.
		internal string EditingPanel { get; set; }

		// The key the applet shows now: an info viewer's record, else its own key.
		internal object CurrentKey()
		{
			InfoViewerApplet viewer = Applet as InfoViewerApplet;
			object key = viewer != null ? viewer.CurrentInfoKey() : null;
			return key ?? Key;
		}

		// Records that the user control url fills the container of the view (replacing what filled it).
		internal void RecordContent(string view, string container, string url)
		{
			ContentEntry entry = Contents.FirstOrDefault(c => string.Equals(c.View, view, StringComparison.OrdinalIgnoreCase) && c.Container == container);
			if (entry == null)
			{
				Contents.Add(new ContentEntry { View = view, Container = container, Url = url });
			}
			else
			{
				entry.Url = url;
			}
		}

		// The list an info viewer opened from a grid moves through: the ticked rows when they hold the key (from a
		// search, its whole result list), else the grid's rows; just the key when the opener has no grid holding it.
		internal List<object> InfoListOfOpener(string gridName, object key)
		{
			List<object> keys = new List<object> { key };
			if (Parent == null || key == null)
			{
				return keys;
			}
			string text = Binding.ToText(key);
			GridState grid = (gridName != null ? Parent.ControlValues[gridName] as GridState : null)
				?? Parent.ControlValues.Values.OfType<GridState>().FirstOrDefault(g => g.Rows.Any(r => Binding.ToText(r.Key) == text));
			if (grid == null)
			{
				return keys;
			}
			if (!(Parent.Applet is Welririx.Search.SearchApplet) && grid.SelectedRows.Any(r => Binding.ToText(r.Key) == text))
			{
				return grid.SelectedRows.Select(r => r.Key).ToList();
			}
			return grid.Rows.Any(r => Binding.ToText(r.Key) == text) ? grid.Rows.Select(r => r.Key).ToList() : keys;
		}

		public Hashtable ControlValues
		{
			get { return Context.ControlValues; }
		}

		public string CurrentView
		{
			get { return Views.Count > 0 ? Views[Views.Count - 1].Url : null; }
		}

		public ViewEntry CurrentEntry
		{
			get { return Views.Count > 0 ? Views[Views.Count - 1] : null; }
		}

		// SetDefaultValues(), then the InitView overload that fits the arguments.
		internal Result Start()
		{
			Result result = Result.Success;
			Applet.Attach(this);
			result += Applet.RunSetDefaultValues();
			if (result.HasFailed)
			{
				return result;
			}
			object[] callArgs;
			MethodInfo initView = MethodBinder.Choose(Applet.GetType(), "InitView", Arguments, out callArgs);
			if (initView == null)
			{
				return new Result(0, ResultSeverity.Error, "no InitView of " + Moniker + " takes (" + MethodBinder.Describe(Arguments) + ")");
			}
			result += (Result)initView.Invoke(Applet, callArgs) ?? Result.Success;
			return result;
		}

		// Calls the applet's public method of that name with the arguments; NoDataFound when it has none.
		internal Result Call(string method, object[] args)
		{
			object[] callArgs;
			MethodInfo info = MethodBinder.Choose(Applet.GetType(), method, args ?? new object[0], out callArgs);
			if (info == null)
			{
				return new Result(0, ResultSeverity.NoDataFound, Moniker + " has no method " + method + "(" + MethodBinder.Describe(args) + ")");
			}
			object value = info.Invoke(Applet, callArgs);
			return value as Result ?? Result.Success;
		}

		internal bool HasMethod(string method)
		{
			return Applet != null && Applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Any(m => m.Name == method);
		}

		// The view the applet shows in the main frame or the first window it opened.
		internal void ShowView(ViewEntry entry, bool over)
		{
			if (!over)
			{
				Views.Clear();
			}
			Views.Add(entry);
			if (entry.Kind != ViewKind.Contained)
			{
				Session.Current = this;
			}
		}
	}

	// What a control showed at the end of a request.
	internal class ControlSnapshot
	{
		public bool? Visible;
		public bool? Enabled;
		public string Text;
	}

	// Picks the overload of a method that fits the arguments as a caller passed them: exact types first, then
	// assignable ones (IComponent, ArrayList, object), then `params` arrays, then text converted (start page).
	internal static class MethodBinder
	{
		public static MethodInfo Choose(Type type, string name, object[] args, out object[] callArgs)
		{
			callArgs = null;
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo method in Candidates(type, name))
			{
				object[] candidateArgs;
				int score = Score(method.GetParameters(), args, out candidateArgs);
				if (score > bestScore)
				{
					best = method;
					bestScore = score;
					callArgs = candidateArgs;
				}
			}
			return best;
		}

		// Public instance methods of that name; of a signature declared again lower down, the most derived.
		private static IEnumerable<MethodInfo> Candidates(Type type, string name)
		{
			return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == name && !m.IsGenericMethodDefinition)
				.GroupBy(m => string.Join(",", m.GetParameters().Select(p => p.ParameterType.FullName)))
				.Select(g => g.OrderByDescending(m => Depth(m.DeclaringType)).First());
		}

		private static int Depth(Type type)
		{
			int depth = 0;
			for (; type != null; type = type.BaseType)
			{
				depth++;
			}
			return depth;
		}

		private static int Score(ParameterInfo[] parameters, object[] args, out object[] callArgs)
		{
			callArgs = null;
			int best = -1;
			bool isParams = parameters.Length > 0 && parameters[parameters.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
			// as given
			if (parameters.Length == args.Length)
			{
				object[] converted = new object[args.Length];
				int score = 0;
				for (int i = 0; i < args.Length && score >= 0; i++)
				{
					int s = Fit(parameters[i].ParameterType, args[i], out converted[i]);
					score = s < 0 ? -1 : score + s;
				}
				if (score >= 0)
				{
					best = score * 4 + 3;
					callArgs = converted;
				}
			}
			// params expanded
			if (isParams && args.Length >= parameters.Length - 1)
			{
				int fixedCount = parameters.Length - 1;
				Type element = parameters[fixedCount].ParameterType.GetElementType();
				object[] converted = new object[parameters.Length];
				Array rest = Array.CreateInstance(element, args.Length - fixedCount);
				int score = 0;
				for (int i = 0; i < args.Length && score >= 0; i++)
				{
					object value;
					int s = Fit(i < fixedCount ? parameters[i].ParameterType : element, args[i], out value);
					score = s < 0 ? -1 : score + s;
					if (s >= 0)
					{
						if (i < fixedCount)
						{
							converted[i] = value;
						}
						else
						{
							rest.SetValue(value, i - fixedCount);
						}
					}
				}
				converted[fixedCount] = rest;
				if (score >= 0 && score * 4 + 1 > best)
				{
					best = score * 4 + 1;
					callArgs = converted;
				}
			}
			// one list parameter taking all the arguments (start page: "2,3")
			if (best < 0 && parameters.Length == 1 && args.Length > 1 && !isParams)
			{
				Type list = parameters[0].ParameterType;
				if (list == typeof(ArrayList))
				{
					callArgs = new object[] { new ArrayList(args) };
					best = 0;
				}
				else if (list.IsArray)
				{
					Array array = Array.CreateInstance(list.GetElementType(), args.Length);
					bool fits = true;
					for (int i = 0; i < args.Length && fits; i++)
					{
						object value;
						fits = Fit(list.GetElementType(), args[i], out value) >= 0;
						if (fits)
						{
							array.SetValue(value, i);
						}
					}
					if (fits)
					{
						callArgs = new object[] { array };
						best = 0;
					}
				}
			}
			return best;
		}

		// 3: same type, 2: assignable (or null), 1: taken as object or an enum parsed from text, 0: converted from text or a number; -1: does not fit.
		private static int Fit(Type type, object arg, out object value)
		{
			value = arg;
			if (arg == null)
			{
				return !type.IsValueType || Nullable.GetUnderlyingType(type) != null ? 2 : -1;
			}
			if (arg.GetType() == type)
			{
				return 3;
			}
			if (type.IsInstanceOfType(arg))
			{
				return type == typeof(object) ? 1 : 2;
			}
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			try
			{
				if (arg is string && target.IsEnum)
				{
					value = Enum.Parse(target, (string)arg, true);
					return 1;
				}
				if ((arg is string || arg is IConvertible && arg.GetType().IsPrimitive) && (target.IsPrimitive || target == typeof(string) || target == typeof(decimal) || target == typeof(DateTime)))
				{
					value = Convert.ChangeType(arg, target, CultureInfo.InvariantCulture);
					return 0;
				}
			}
			catch (Exception)
			{
			}
			return -1;
		}

		public static string Describe(object[] args)
		{
			return args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name + " " + a));
		}
	}
}

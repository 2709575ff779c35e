// Stand-in of the Welririx framework (Welririx.Core): conversions, null defaults, resource strings, the
// server application (components by moniker, server date, events, schema loader, page extensions), the
// unexpected-failure codes and the module's configuration (its application id).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core
{
	public static class Converter
	{
		// "" for null.
		public static string CastToString(object value)
		{
			if (value == null || value is DBNull)
				return NullDefault.StringDefault;
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		// 0 for null or blank.
		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0))
				return 0;
			return Convert.ToInt32(value, CultureInfo.CurrentCulture);
		}
	}

	// The values that stand for "no value".
	public static class NullDefault
	{
		public const string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}

	// The module's localized resource strings (ServerApplication.Strings): src/Web/Planning/Strings.xml, found
	// under the site root (or, outside a site, under the nearest folder above that holds src/Web).
	public class Strings
	{
		private static Dictionary<string, string> m_Strings;

		private static Dictionary<string, string> All
		{
			get
			{
				if (m_Strings == null)
				{
					Dictionary<string, string> strings = new Dictionary<string, string>();
					string file = FindFile();
					if (file != null)
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(file);
						foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("String"))
						{
							strings[element.GetAttribute("id")] = element.InnerText;
						}
					}
					m_Strings = strings;
				}
				return m_Strings;
			}
		}

		private static string FindFile()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				foreach (string candidate in new[] { Path.Combine(dir.FullName, "Planning", "Strings.xml"), Path.Combine(dir.FullName, "src", "Web", "Planning", "Strings.xml") })
				{
					if (File.Exists(candidate))
					{
						return candidate;
					}
				}
			}
			return null;
		}

		// The string id names for the applet; Result.NoDataFound when there is none.
		public Result LoadLocalString(ref string text, object applet, string id)
		{
			return Load(ref text, id, null);
		}

		// The same, called on the type (src: Strings.LoadLocalString(ref s, this, id)); {0}... replaced by args.
		public static Result LoadLocalString(ref string text, object applet, string id, params object[] args)
		{
			return Load(ref text, id, args);
		}

		internal static Result Load(ref string text, string id, object[] args)
		{
			string found;
			if (id == null || !All.TryGetValue(id, out found))
			{
				return Result.NoDataFound;
			}
			text = args != null && args.Length > 0 ? string.Format(found, args) : found;
			return Result.Success;
		}
	}
}

namespace Welririx.Core.ExceptionManager
{
	// Result codes of unexpected failures.
	public enum UserExceptions
	{
		UnKnownError
	}
}

namespace Welririx.Core
{
	// The server application.
	public static class ServerApplication
	{
		static ServerApplication()
		{
			Strings = new Strings();
		}

		public static Strings Strings { get; private set; }

		// The component behind the moniker (e.g. "Welririx.CDR.Planning.Inspection") for the user.
		public static IComponent NewComponent(string moniker, IComponent parent, IAccessUser user)
		{
			return ComponentRegistry.Create(moniker, user);
		}

		// The component class that implements T.
		public static T NewComponent<T>(IAccessUser user) where T : class
		{
			return ComponentRegistry.Create(typeof(T), user) as T;
		}

		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}

		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		// Runs the handler registered under the key (a schedule condition formula) with the arguments.
		public static Result InvokeSpecificEvent(int handlerKey, UserInfo userInfo, out object returnValue, params object[] args)
		{
			return ScheduleConditions.Invoke(handlerKey, out returnValue, args);
		}

		public static SchemaLoader GetSchemaLoader(IDBProvider provider)
		{
			return new SchemaLoader();
		}

		// The agency's page extensions for a detail class; no agency extends a page in this stand-in.
		public static Result GetPageExtensionCollection(ArrayList parameters, out Welririx.UI.Web.Controls.AgencyPageExtensionColl pageColl)
		{
			pageColl = null;
			return Result.NoDataFound;
		}
	}
}

namespace Welririx.Core
{
	// The module's configuration.
	public static class Configuration
	{
		// The application id that common ids are qualified with.
		public const string AppId = "CDR.Planning";
	}
}

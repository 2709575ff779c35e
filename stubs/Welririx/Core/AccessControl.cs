// Stand-in of the Welririx framework's access control (Welririx.Core.AccessControl): the signed-in user,
// the access paths granted to them and their employee.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.AccessControl
{
	// Access paths are "CDR/Planning/Application Types/<type>/Inspection/<code>/...", given whole or by part.
	public interface IAccessUser
	{
		IEmployee Employee { get; }
		UserInfo UserInfo { get; }
		IDBProvider GetProvider();

		bool HasAccess(params string[] accessPath);
		bool HasAccess(IList<string> accessPath);
		// True when the user has every access path given.
		bool HaveAccRight(params string[] accessPaths);
		int GetAccessId(string[] accessPath, out Result result);
		Result GetAccPath(int accessId, ref string accessPath);
		Result GetAccessPath(int accessId, out IList<string> accessPath);
		bool HasPurchasedServerLicense(string product);
	}

	// Who a component works for: passed to new components and to invoked events.
	public class UserInfo
	{
		public IDBProvider UsersDefaultProvider { get; set; }
	}
}

namespace Welririx.Core.User
{
	// The user behind IAccessUser (src casts CurrentUser to it): a row of stubs/Welririx/Data/Users.xml, its
	// employee and the access paths granted to it. A path is allowed when it starts with a granted one.
	// It is also read as a component of the database (src: ((IReadOnlyComponent)CurrentUser).GetProvider()).
	public class User : IAccessUser, IReadOnlyComponent
	{
		private readonly string[] m_Grants;

		private User(string name, IEmployee employee, string[] grants)
		{
			Name = name;
			Employee = employee;
			m_Grants = grants;
			UserInfo = new UserInfo { UsersDefaultProvider = MemoryProvider.Instance };
		}

		/// <summary>The user of that name, or null when none has it.</summary>
		public static User SignIn(string name)
		{
			Dictionary<string, object> row = MemoryDatabase.Rows("User").FirstOrDefault(r => string.Equals((string)r["Name"], name, StringComparison.OrdinalIgnoreCase));
			if (row == null)
			{
				return null;
			}
			string[] grants = ((string)row["Grants"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			User user = new User((string)row["Name"], null, grants);
			IEmployee employee = ServerApplication.NewComponent<IEmployee>(user);
			employee.PrimaryKey = Convert.ToInt32(row["Employee"]);
			employee.LoadByKey();
			user.Employee = employee;
			return user;
		}

		public string Name { get; private set; }
		public IEmployee Employee { get; private set; }
		public UserInfo UserInfo { get; private set; }

		public IDBProvider GetProvider()
		{
			return MemoryProvider.Instance;
		}

		public bool HasAccess(params string[] accessPath)
		{
			return Allowed(string.Join("/", accessPath));
		}

		public bool HasAccess(IList<string> accessPath)
		{
			return Allowed(string.Join("/", accessPath));
		}

		public bool HaveAccRight(params string[] accessPaths)
		{
			return accessPaths.All(Allowed);
		}

		private bool Allowed(string path)
		{
			return m_Grants.Any(g => path == g || path.StartsWith(g + "/", StringComparison.Ordinal));
		}

		/// <summary>The id of the access item holding the path; fails when no item holds it.</summary>
		public int GetAccessId(string[] accessPath, out Result result)
		{
			string path = string.Join("/", accessPath);
			Dictionary<string, object> item = MemoryDatabase.Rows("AccessItem").FirstOrDefault(r => (string)r["AccessPath"] == path);
			if (item == null)
			{
				result = new Result(0, ResultSeverity.Error, "No access item holds " + path + ".");
				return 0;
			}
			result = Result.Success;
			return Convert.ToInt32(item["AccessId"]);
		}

		public Result GetAccPath(int accessId, ref string accessPath)
		{
			Dictionary<string, object> item = MemoryDatabase.Rows("AccessItem").FirstOrDefault(r => Convert.ToInt32(r["AccessId"]) == accessId);
			if (item == null)
			{
				return new Result(0, ResultSeverity.Error, "No access item has the id " + accessId + ".");
			}
			accessPath = (string)item["AccessPath"];
			return Result.Success;
		}

		/// <summary>The item's path by its parts, in a list the caller may change (the detail viewer swaps the last part).</summary>
		public Result GetAccessPath(int accessId, out IList<string> accessPath)
		{
			string path = null;
			Result result = GetAccPath(accessId, ref path);
			accessPath = path != null ? new List<string>(path.Split('/')) : new List<string>();
			return result;
		}

		object IReadOnlyComponent.PrimaryKey { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		bool IReadOnlyComponent.IsLoaded { get { return true; } }
		Result IReadOnlyComponent.LoadByKey() { throw new NotImplementedException(); }
		Result IReadOnlyComponent.LoadByID() { throw new NotImplementedException(); }
		Result IReadOnlyComponent.Load() { throw new NotImplementedException(); }
		Result IReadOnlyComponent.Load(IDBOperativeCollection wheres) { throw new NotImplementedException(); }
		Result IReadOnlyComponent.Load(IDBOperativeCollection joins, IDBOperativeCollection wheres) { throw new NotImplementedException(); }
		Result IReadOnlyComponent.Load(IDBOperativeCollection joins, IDBOperativeCollection wheres, IDBOperativeCollection sortOrder) { throw new NotImplementedException(); }
		Result IReadOnlyComponent.Clear() { throw new NotImplementedException(); }

		/// <summary>No licence server is here: no server licence is ever purchased.</summary>
		public bool HasPurchasedServerLicense(string product)
		{
			return false;
		}
	}
}

// Stand-in of the Welririx framework's access control (Welririx.Core.AccessControl): the signed-in user,
// the access paths granted to them and their employee.
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.AccessControl;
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
	// The user behind IAccessUser (src casts CurrentUser to it).
	public class User : IAccessUser
	{
		public IEmployee Employee { get; set; }
		public UserInfo UserInfo { get; set; }

		public IDBProvider GetProvider()
		{
			throw new NotImplementedException();
		}

		public bool HasAccess(params string[] accessPath)
		{
			throw new NotImplementedException();
		}

		public bool HasAccess(IList<string> accessPath)
		{
			throw new NotImplementedException();
		}

		public bool HaveAccRight(params string[] accessPaths)
		{
			throw new NotImplementedException();
		}

		public int GetAccessId(string[] accessPath, out Result result)
		{
			throw new NotImplementedException();
		}

		public Result GetAccPath(int accessId, ref string accessPath)
		{
			throw new NotImplementedException();
		}

		public Result GetAccessPath(int accessId, out IList<string> accessPath)
		{
			throw new NotImplementedException();
		}

		public bool HasPurchasedServerLicense(string product)
		{
			throw new NotImplementedException();
		}
	}
}

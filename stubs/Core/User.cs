// Stand-in of the Welririx platform (Welririx.Core): the signed-in user, from the data file's Users
// table; its access rights are those of the user component (AccessUser). Product licences ("CDR Billing",
// "Asset Management", ...) are the maker's purchase checks: this stand-in answers "not purchased".
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Data;

namespace Welririx.Core
{
	public class User : Welririx.Core.AccessControl.AccessUser, IUserInfo
	{
		public DataRow Row { get; private set; }
		public User UserInfo { get { return this; } }
		/// <summary>The employee record of the user.</summary>
		public override Welririx.Core.AccessControl.IEmployee Employee { get { return base.Employee; } }
		/// <summary>The user's data provider: the data store.</summary>
		public DataStore UsersDefaultProvider { get { return DataStore.Current; } }

		User(string name) { UserName = name; }

		/// <summary>Signs in the user of that name from the data store's Users table.</summary>
		public static User SignIn(DataStore store, string userName)
		{
			DataRow row = store.Table("Users").Rows.Cast<DataRow>()
				.FirstOrDefault(r => string.Equals((string)r["UserName"], userName, StringComparison.OrdinalIgnoreCase));
			if (row == null) throw new InvalidOperationException("No user " + userName + " in the data file");
			return new User((string)row["UserName"]) { Row = row, IsStored = true };
		}

		/// <summary>Both rights are needed (e.g. a licence type's right and the status's right).</summary>
		public bool HaveAccRight(string path, string otherPath) { return HaveAccRight(path) && HaveAccRight(otherPath); }

		public bool HasAccess(IList<string> parts) { return HaveAccRight(string.Join("/", parts)); }
		public bool HasAccess(int accessId)
		{
			string path;
			return TryGetAccessPath(accessId, out path) && HaveAccRight(path);
		}

		/// <summary>The access items met so far: each access path gets an id when first asked for (the agency's items, the data file's AccessItem table, have theirs).</summary>
		static readonly Dictionary<int, string> accessPaths = new Dictionary<int, string>();

		/// <summary>The path of the access item <paramref name="accessId"/>: one met so far, else one of the AccessItem table.</summary>
		static bool TryGetAccessPath(int accessId, out string path)
		{
			if (accessPaths.TryGetValue(accessId, out path)) return true;
			DataTable items = DataStore.Current.Data.Tables["AccessItem"];
			DataRow row = items == null ? null : items.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Equals(r["AccessId"], accessId));
			path = row == null ? null : ((string)row["Path"]).Trim('/');
			return path != null;
		}

		/// <summary>The id of the access item of <paramref name="path"/>.</summary>
		public int GetAccessId(string path, out Result result)
		{
			result = Result.Success;
			string p = (path ?? "").Trim('/');
			foreach (KeyValuePair<int, string> e in accessPaths)
				if (string.Equals(e.Value, p, StringComparison.OrdinalIgnoreCase)) return e.Key;
			int id = accessPaths.Count + 2;
			string other;
			while (TryGetAccessPath(id, out other)) id++;
			accessPaths[id] = p;
			return id;
		}

		/// <summary>The parts of the path of the access item <paramref name="accessId"/>.</summary>
		public Result GetAccessPath(int accessId, out IList<string> parts)
		{
			string path;
			parts = TryGetAccessPath(accessId, out path) ? new List<string>(path.Split('/')) : new List<string>();
			return parts.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public Result GetAccPath(int accessId, ref string path)
		{
			string p;
			if (!TryGetAccessPath(accessId, out p)) return Result.NoDataFound;
			path = p;
			return Result.Success;
		}

		/// <summary>The maker's product licences: not purchased here.</summary>
		public bool HasPurchasedServerLicense(string product) { return false; }
		public bool HasLicense(string product) { return false; }
	}
}

using System;
using System.Linq;
using SQLite;
using ValvaNex;
namespace QuavaRia
{
	/// <summary>
	/// DB impl. A class that implements all DB functionalities.
	/// </summary>
	public class DBImpl : SQLiteConnection {
		/// <summary>
		/// Creating the table at every open is harmless because CreateTable leaves an existing
		/// table in place.
		/// </summary>
		public DBImpl(string path) :  base (path) {
			CreateTable<LocalUser>();
		}
		/// <summary>
		/// Inserts the user.
		/// </summary>
		/// <returns>
		/// The user.
		/// </returns>
		/// <param name='userId'>
		/// User identifier.
		/// </param>
		/// <param name='email'>
		/// Email.
		/// </param>
		/// <param name='accessToken'>
		/// Access token.
		/// </param>
		/// <param name='server'>
		/// Server.
		/// </param>
		public LocalUser InsertUser (int userId, string email, string accessToken, string server, UserPermission u) {
			int count = Table<LocalUser>().Count();
			// Only one user row is kept; when one exists, this updates that row instead of
			// inserting.
			if(count > 0) {
				// UpdateUser matches by userId, so a different user logging in gets null back and
				// takes the row's place below.
				LocalUser p = UpdateUser(userId, email, accessToken, server, u);
				if (p != null)
					return p;
			}
			var lu = new LocalUser {
				userId = userId,
				userEmail = email,
				accessToken = accessToken,
				server = server,
				isTimesheetEnabled = u.isTimesheetEnabled,
				isProjectEnabled = u.isProjectEnabled
			};
			// The table is cleared before the insert so it holds at most one row.
			DeleteAll<LocalUser>();
			Insert (lu);
			return lu;
		}
		/// <summary>
		/// Updates the user.
		/// </summary>
		/// <returns>
		/// The user.
		/// </returns>
		/// <param name='userId'>
		/// User identifier.
		/// </param>
		/// <param name='email'>
		/// Email.
		/// </param>
		/// <param name='accesstoken'>
		/// Accesstoken.
		/// </param>
		/// <param name='server'>
		/// Server.
		/// </param>
		public LocalUser UpdateUser (int userId, string email, string accesstoken, string server, UserPermission up) {
			var p = Table<LocalUser>().Where (x => x.userId == userId).FirstOrDefault ();
			if (p == null) return null;
			p.userId = userId;
			p.userEmail = email;
			p.accessToken = accesstoken;
			p.server = server;
			p.isTimesheetEnabled = up.isTimesheetEnabled;
			p.isProjectEnabled = up.isProjectEnabled;
			Update (p);
			return p;
		}
		/// <summary>
		/// Decorator method that invokes the method in parent class to delete the entire table.
		/// </summary>
		/// <returns>
		/// The logout.
		/// </returns>
		public bool UserLogout () {
			// The method returns true only if at least one row was deleted.
			return DeleteAll<LocalUser>() > 0;
		}
		/// <summary>
		/// Gets the user. Searches for the first occurrence of the object in the table.
		/// </summary>
		/// <returns>
		/// The user.
		/// </returns>
		public LocalUser getUser () {
			// Only one row is expected, so the first row is the signed-in user; it is null when
			// logged out.
			return Table<LocalUser>().FirstOrDefault ();
		}
	}
}

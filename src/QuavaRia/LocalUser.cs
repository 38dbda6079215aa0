using SQLite;
namespace QuavaRia {
	/// <summary>
	/// Local user. A class that models the table to store the user credentials in local Sqlite.
	/// </summary>
	public class LocalUser {
		/// <summary>
		/// Maps to the single-row local table that holds the signed-in user's session and
		/// permissions.
		/// </summary>
		public LocalUser() {

		}
		[AutoIncrement, PrimaryKey]
		public int Id {
			get;
			set;
		}
		public int userId {
			get;
			set;
		}
		public string userEmail {
			get;
			set;
		}
		public string accessToken {
			get;
			set;
		}
		public string server {
			get;
			set;
		}
		public bool isTimesheetEnabled {
			get;
			set;
		}
		public bool isProjectEnabled {
			get;
			set;
		}
		public override string ToString () {
			// The output includes the access token, so logging it exposes the credential.
			return "local user: " + userEmail + " " + accessToken + " " + server;
		}
	}
}

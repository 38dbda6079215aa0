/*
 * Covers app start, login, the side menu, leaving with the back key, and push messages. The nested
 * Push class reaches the service's OnMessage, so a test can hand it an intent directly, while the
 * device's push command covers the usual path. The application context and its shared preferences
 * are read directly to check what a push stored.
 */
using System.Linq;
using Android.App;
using Android.Content;
using PushNotification;
using PushSharp.Client;
using ValvaNex;
using Xunit;

namespace Tests
{
	/// <summary>Start, login, the menu and push messages.</summary>
	public class StartTests
	{
		/// <summary>The app's push service, handed a message as GCM hands it one.</summary>
		class Push : PushHandlerService
		{
			public void Deliver (Intent intent)
			{
				// Passes the application context with the intent, the two arguments that OnMessage
				// takes.
				OnMessage (Application.Context, intent);
			}
		}

		[Fact]
		public void LauncherShowsLoginAndAStoredUserOpensTheMainScreenWithFreshPermissions ()
		{
			using (var phone = new Phone (null)) {
				Assert.Contains ("EditText#loginServerAddress", phone.Do ());
				phone.Login ("staff", "staff123");
				// Timesheets are disabled on the server after login; the restart must carry this
				// into the stored user and move Profile to row 6.
				phone.Server.Users [0].IsTimesheetEnabled = false;
				phone.Restart ();
				var menu = phone.Do ("tap menuButton");
				Assert.Contains ("== StartUpActivity", menu);
				Assert.Equal (6, Phone.Row (menu, "Profile"));
				Assert.False (Helper.db.getUser ().isTimesheetEnabled);
			}
		}

		[Fact]
		public void LoginReachesTheDashboardAndAWrongPasswordStaysOnTheForm ()
		{
			using (var phone = new Phone (null)) {
				// A wrong password keeps the login form and shows the same toast as empty fields.
				var screen = phone.Login ("staff", "wrong");
				Assert.Contains ("== LoginToCheckIn", screen);
				Assert.Contains ("toast: Please Enter your username and password", screen);
				screen = phone.Login ("staff", "staff123");
				Assert.Contains ("== StartUpActivity", screen);
				Assert.Contains ("TextView#leftBtn \"OVERVIEW\"", screen);
				// The typed address gets the service path appended and is kept in
				// MainApplication.serverAddr.
				Assert.Equal (phone.Url + "/services/svc/RosterApp.svc", MainApplication.serverAddr);
				Assert.Equal (1, Helper.db.getUser ().userId);
			}
		}

		[Fact]
		public void MenuFollowsPermissionsEachPageOpensAndBackLeavesOnTheSecondPress ()
		{
			using (var guest = new Phone ("guest", "guest123"))
				Assert.Equal (4, Phone.Row (guest.Do ("tap menuButton"), "Profile"));
			using (var phone = new Phone ()) {
				// Pairs of a page title and an id that only that page shows; the loop steps by
				// two.
				var pages = new [] { "Schedule", "headertex", "Check In / Out", "taskListView", "Availability", "addNew", "Projects", "taskInfo", "Tasks", "taskHeaderTilte", "Timesheet", "timesheetList", "Profile", "firstname", "Dashboard", "overviewBtn" };
				for (int i = 0; i < pages.Length; i += 2)
					Assert.Contains ("#" + pages [i + 1], phone.Open (pages [i]));
				// The first back on a top page only warns, and opening another page resets this,
				// so the warning comes again.
				Assert.Contains ("toast: Press back again to exit", phone.Do ("back"));
				phone.Open ("Schedule");
				Assert.Contains ("toast: Press back again to exit", phone.Do ("back"));
				Assert.True (phone.Device.Running);
				// A second back in a row closes the app.
				phone.Do ("back");
				Assert.False (phone.Device.Running);
			}
		}

		[Fact]
		public void LoginSendsTheRegistrationIdAndAPushedMessageIsStoredAndNotified ()
		{
			using (var phone = new Phone ()) {
				// Login must send this non-empty registration id to the server as the user's
				// DevToken.
				var id = PushClient.GetRegistrationId (Application.Context);
				Assert.NotEmpty (id);
				Assert.Equal (id, phone.Server.Users [0].DevToken);
				// The pushed text is shown as a notification and stored as last_msg.
				Assert.Contains ("notification: @rensato_logo Mframework: Shift moved to 10:00", phone.Do ("push Shift moved to 10:00"));
				var prefs = Application.Context.GetSharedPreferences (Application.Context.PackageName, FileCreationMode.Private);
				Assert.Equal ("Shift moved to 10:00", prefs.GetString ("last_msg", null).Trim ());
				// An intent with only collapse_key and no message overwrites last_msg with a value
				// that is empty after trimming.
				new Push ().Deliver (new Intent (Application.Context, typeof (PushHandlerService)).PutExtra ("collapse_key", "roster"));
				Assert.Equal ("", prefs.GetString ("last_msg", null).Trim ());
				var main = phone.Device.Activity;
				// Tapping the notification starts a new StartUpActivity instead of returning to
				// the one already shown.
				Assert.Contains ("== StartUpActivity", phone.Do ("notification"));
				Assert.NotSame (main, phone.Device.Activity);
			}
		}
	}
}

/*
 * Drives the app through Phone, which gives each test a fresh server built from seed.json and a
 * device with its own data folder, and logs in unless given a null user. Each test checks the
 * rendered screen text and the server's lists. Screen checks match fragments of widget type, id
 * and quoted text, so a change in how screens render breaks them. The library test calls the local
 * database directly on a temporary file. The last test turns the device network off and stops the
 * server to reach the two timeout messages.
 */
using System;
using System.IO;
using System.Linq;
using MobileQuickBox;
using MobileQuickBox.Library;
using QuavaRia;
using ValvaNex;
using Xunit;

namespace Tests
{
	/// <summary>Profile, timesheets, the library calls and the network's failures.</summary>
	public class AccountTests
	{
		[Fact]
		public void ProfileLoadsSavesRefusesMismatchedPasswordsAndLogsOut ()
		{
			using (var phone = new Phone ()) {
				var screen = phone.Open ("Profile");
				Assert.Contains ("EditText#firstname \"Anna\"", screen);
				Assert.Contains ("EditText#passwd \"staff123\"", screen);
				// The password field loads the stored value, so changing only the confirmation
				// field is enough to raise the mismatch message.
				Assert.Contains ("\"Password and confirmed password do not match\"", phone.Do ("type passwd2 other", "tap actionbutton_text"));
				// button 1 dismisses the mismatch dialog before the matching confirmation and a
				// new first name are typed.
				screen = phone.Do ("button 1", "type passwd2 staff123", "type firstname Annie", "tap actionbutton_text");
				Assert.Contains ("toast: Profile has been saved", screen);
				Assert.Equal ("Annie", phone.Server.Users [0].FirstName);
				// The server keeps the password as Other.Other_ returns it, not as typed.
				Assert.Equal (Other.Other_ ("staff123"), phone.Server.Users [0].Password);
				// Logging out needs a confirmation (button 1), lands on the login screen and
				// removes the local user row.
				Assert.Contains ("== LoginToCheckIn", phone.Do ("tap logout_btn/actionbutton_text", "button 1"));
				Assert.Null (Helper.db.getUser ());
			}
		}

		[Fact]
		public void TimesheetsLoadANewOneIsSavedAndATappedOneIsUpdated ()
		{
			using (var phone = new Phone ()) {
				var day = DateTime.Today.AddDays (6).ToString ("yyyy-MM-dd");
				Assert.Contains ("[1] \"Count pallets\" | \"Harbour Logistics\"", phone.Open ("Timesheet"));
				// Company row 1 must reach the server as company id 2, and time 23:30 as 23.5
				// hours after midnight on that day.
				var screen = phone.Do ("select tsCompany 1", "type tsTaskName Night shift", "tap tsDateFrom", "date " + day, "tap tsDateTo", "date " + day, "tap tsTimeTo", "time 23:30", "tap tsOnsite", "tap actionbutton_text");
				Assert.Contains ("toast: Timesheet saved", screen);
				Assert.Contains ("\"Night shift\" | \"Harbour Logistics\"", screen);
				Assert.Contains (phone.Server.Timesheets, t => t.TaskName == "Night shift" && t.CompanyId == 2 && t.IsOnsite && t.EndTime == DateTime.Today.AddDays (6).AddHours (23.5));
				// Tapping row 0 edits the existing timesheet: the server's first entry keeps task
				// id 8 and the count stays at 3, so the save updated it and added nothing.
				phone.Do ("item timesheetList 0", "type tsDesc Late finish", "tap actionbutton_text");
				Assert.Equal ("Late finish", phone.Server.Timesheets [0].Desc);
				Assert.Equal (8, phone.Server.Timesheets [0].TaskId);
				Assert.Equal (3, phone.Server.Timesheets.Count);
			}
		}

		[Fact]
		public void LibraryEncodesPasswordsChecksEmailsAndKeepsOneUserRow ()
		{
			// The round trip through Other.Other_ and Other._Other gives back the input, while
			// _Other on a plain string returns an empty string.
			Assert.Equal ("staff123", Other._Other (Other.Other_ ("staff123")));
			Assert.Equal (string.Empty, Other._Other ("staff123"));
			Assert.True (Validations.TestEmailRegex ("anna.berg@example.com"));
			Assert.False (Validations.TestEmailRegex ("anna.berg@example"));
			var db = new DBImpl (Path.GetTempFileName ());
			var permission = new UserPermission { isProjectEnabled = true };
			db.InsertUser (1, "anna.berg@example.com", "token", "127.0.0.1", permission);
			// Inserting a second user returns that user and replaces the first, so only one
			// LocalUser row remains.
			Assert.Equal (2, db.InsertUser (2, "ben.cole@example.com", "other", "127.0.0.1", permission).userId);
			Assert.Equal (2, db.getUser ().userId);
			Assert.Equal (1, db.Table<LocalUser> ().Count ());
			// The first logout removes the row and reports true; the second finds none and reports
			// false.
			Assert.True (db.UserLogout ());
			Assert.False (db.UserLogout ());
			Assert.Null (db.getUser ());
		}

		[Fact]
		public void ServiceDatesAreReadWithAndWithoutTheirQuotes ()
		{
			// The expected value is shifted to local time, so both inputs must be read as UTC.
			var expected = new DateTime (2026, 12, 15, 9, 0, 0, DateTimeKind.Utc).ToLocalTime ();
			// This form keeps the JSON quotes and escaped slashes; the next one is bare.
			Assert.Equal (expected, Helper.ConvertJsonStringToDateTime ("\"\\/Date(1797325200000+0000)\\/\""));
			Assert.Equal (expected, Helper.ConvertJsonStringToDateTime ("/Date(1797325200000+0000)/"));
		}

		[Fact]
		public void OfflineAndUnansweredCallsSayToCheckTheConnection ()
		{
			// A null user skips the login, so the first login can run with the network off.
			using (var phone = new Phone (null)) {
				phone.Do ("network off");
				Assert.Contains ("\"Please check your internet and server address.\"", phone.Login ("staff", "staff123"));
				phone.Do ("button 1", "network on");
				phone.Login ("staff", "staff123");
				phone.Do ("network off");
				Assert.Contains ("toast: Timed Out, please check your internet connection", phone.Open ("Schedule"));
				phone.Do ("network on");
				// The offline device and the unanswering server give two messages that differ only
				// in the case of "out".
				phone.Server.Stop ();
				Assert.Contains ("toast: Timed out, please check your internet connection", phone.Open ("Projects"));
			}
		}
	}
}

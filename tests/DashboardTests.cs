/*
 * Checks the dashboard's counters, its row selection and confirm button, and the history page's
 * hours and four-week chart. After login the phone is already on the dashboard, so Do with no
 * commands just renders the current screen. The Figures helper reads the num and num1 counters and
 * the chart numbers so that history can be compared before and after a server change.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>The dashboard's overview and history.</summary>
	public class DashboardTests
	{
		[Fact]
		public void ConfirmingTwoSelectedTasksMovesThemToTheSchedule ()
		{
			using (var phone = new Phone ()) {
				var screen = phone.Do ();
				Assert.Contains ("TextView#num \"4\"", screen);
				// Reopening the dashboard drops this selection: the count after the next confirm
				// is 2, so this task was not confirmed with the two below.
				phone.Do ("item listView " + Phone.Row (screen, "Check fire exits"));
				screen = phone.Open ("Dashboard");
				screen = phone.Do ("item listView " + Phone.Row (screen, "Paint meeting room"), "item listView " + Phone.Row (screen, "Count pallets"));
				Assert.Contains ("TextView#num1 \"2\"", screen);
				screen = phone.Do ("tap actionbutton_text");
				Assert.Contains ("TextView#num \"2\"", screen);
				Assert.DoesNotContain ("Paint meeting room", screen);
				Assert.Equal (3, phone.Task (1).Status);
				Assert.Equal (3, phone.Task (3).Status);
				// Selecting the remaining task and confirming removes it and sets task 4 to status
				// 3.
				Assert.DoesNotContain ("Check fire exits", phone.Do ("item listView " + Phone.Row (screen, "Check fire exits"), "tap actionbutton_text"));
				Assert.Equal (3, phone.Task (4).Status);
				phone.Open ("Schedule");
				Assert.Contains ("Paint meeting room", phone.Do ("day " + phone.Task (1).StartDate.ToString ("yyyy-MM-dd")));
			}
		}

		[Fact]
		public void SelectionCountsFollowEachTapAndTheConfirmButtonHidesWhenNoneIsSelected ()
		{
			using (var phone = new Phone ()) {
				Assert.Contains ("TextView#num1 \"3\"", phone.Do ("item listView 0"));
				Assert.Contains ("LinearLayout#confirm_tasks", phone.Do ());
				// Tapping the same row a second time brings num1 back to 4 and removes
				// confirm_tasks from the screen.
				var screen = phone.Do ("item listView 0");
				Assert.Contains ("TextView#num1 \"4\"", screen);
				Assert.DoesNotContain ("confirm_tasks", screen);
			}
		}

		static int[] Figures (string screen)
		{
			// Gathers every num or num1 value, negatives allowed, followed by each Last 4 Weeks
			// number, so the history test can compare the figures by position.
			return Regex.Matches (screen, "TextView#num1? \"(-?\\d+)\"").Cast<Match> ().Select (m => int.Parse (m.Groups [1].Value))
				.Concat (Regex.Matches (screen, "Last 4 Weeks (\\d+)").Cast<Match> ().Select (m => int.Parse (m.Groups [1].Value))).ToArray ();
		}

		[Fact]
		public void HistoryShowsTheHoursAndWeeklyChartOfTheServicesCheckIns ()
		{
			using (var phone = new Phone ()) {
				var before = Figures (phone.Do ("tap historyBtn"));
				// A three-hour check-in added on the server today shows up only after the
				// dashboard is reopened.
				phone.Server.CheckIns.Add (new RosterServer.CheckIn { Id = 99, UserId = 1, TaskId = 8, Start = DateTime.Today, End = DateTime.Today.AddHours (3) });
				phone.Open ("Schedule");
				var screen = phone.Open ("Dashboard");
				Assert.Equal (4, Regex.Matches (screen, "Previous 4 Weeks").Count);
				var after = Figures (screen);
				// Positions 0, 1 and 7 grow by 3, position 2 is 38, position 3 is 35 minus the old
				// second figure, and 4 to 6 stay the same; an old second figure of 10 would give
				// 25.
				Assert.Equal (new [] { before [0] + 3, before [1] + 3, 38, 35 - before [1], before [4], before [5], before [6], before [7] + 3 }, after);
			}
		}
	}
}

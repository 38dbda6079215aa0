/*
 * Exercises the calendar pages: the month and week views of the schedule, checking in, checking
 * out and cancelling from the task list, adding availability, and the colours that entries get.
 * Rows are found by title through Phone.Row, so the tests do not rely on list order. Task states
 * are read back from the server through Phone.Task.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ValvaNex;
using Xunit;

namespace Tests
{
	/// <summary>The schedule, check in and out, and availability.</summary>
	public class CalendarTests
	{
		/// <summary>
		/// Formatted as yyyy-MM-dd, the form that both the date command and the schedule rows use.
		/// </summary>
		static readonly string today = DateTime.Today.ToString ("yyyy-MM-dd");

		[Fact]
		public void ScheduleShowsConfirmedTasksOpensADayAndAnAppointmentsComment ()
		{
			using (var phone = new Phone ()) {
				var month = phone.Open ("Schedule");
				Assert.Contains (today + " 07:00-15:00 Clean loading dock", month);
				// This task is absent until its status becomes 3, as the colour test below sets
				// it.
				Assert.DoesNotContain ("Paint meeting room", month);
				var week = phone.Do ("day " + today);
				Assert.Contains ("WeekCalendar " + today, week);
				// Tapping an appointment shows its comment as a toast.
				Assert.Contains ("toast: Sweep and hose down", phone.Do ("appointment " + Phone.Row (week, "Clean loading dock")));
				// bCompose goes back from the week view to the month view; from there each bNext
				// must advance exactly one calendar month.
				Assert.Contains ("MonthCalendar", phone.Do ("tap bCompose"));
				// Six years: enough for steps of 30 days to skip or repeat a month from any day.
				for (int i = 1; i <= 72; i++)
					Assert.Contains ("MonthCalendar " + DateTime.Today.AddMonths (i).ToString ("MMMM yyyy"), phone.Do ("tap bNext"));
			}
		}

		[Fact]
		public void CheckInCheckOutAndCancelReachTheService ()
		{
			using (var phone = new Phone ()) {
				var screen = phone.Open ("Check In / Out");
				// checkinNowButton checks in: task 5 goes to status 4 and gets a check-in with no
				// end.
				screen = phone.Do ("item taskListView " + Phone.Row (screen, "Install shelves"), "tap checkinNowButton/dialogButtonItem");
				Assert.Contains ("toast: Checked In", screen);
				Assert.Equal (4, phone.Task (5).Status);
				Assert.Contains (phone.Server.CheckIns, c => c.TaskId == 5 && c.End == null);
				// For a task already checked in, the plain dialog button checks out: task 7 goes
				// to status 7, leaves the list, and each of its check-ins gets an end.
				screen = phone.Do ("item taskListView " + Phone.Row (screen, "Clean loading dock"), "tap dialogButtonItem");
				Assert.Contains ("toast: Checked Out", screen);
				Assert.DoesNotContain ("Clean loading dock", screen);
				Assert.Equal (7, phone.Task (7).Status);
				Assert.All (phone.Server.CheckIns.Where (c => c.TaskId == 7), c => Assert.NotNull (c.End));
				// checkinSubmitButton cancels instead, giving task 6 status 11.
				screen = phone.Do ("item taskListView " + Phone.Row (screen, "Label storage bins"), "tap checkinSubmitButton/dialogButtonItem");
				Assert.Contains ("toast: Canceled Schedule", screen);
				Assert.Equal (11, phone.Task (6).Status);
			}
		}

		[Fact]
		public void NewAvailabilityIsSavedAndShownAndAnEmptyFieldIsRefused ()
		{
			using (var phone = new Phone ()) {
				phone.Open ("Availability");
				// Every field except the comment is filled, so the save must be refused with an
				// alert.
				var screen = phone.Do ("tap aviDateFrom", "date " + today, "tap aviTimeFrom", "time 9:05", "tap aviDateTo", "date " + today, "tap aviTimeTo", "time 17:00", "tap actionbutton_text");
				Assert.Contains ("alert \"Incorrect Input\": \"Please enter all fields before save\"", screen);
				screen = phone.Do ("button 1", "type aviComment Morning only", "tap actionbutton_text");
				Assert.Contains ("toast: Sucessfully added", screen);
				// Time typed as 9:05 must reach the server as today plus 9 hours and 5 minutes.
				Assert.Contains (phone.Server.Availabilities, a => a.Description == "Morning only" && a.From == DateTime.Today.AddHours (9).AddMinutes (5));
				// addAll lists the entry with the same time padded to 09:05.
				Assert.Contains (today + " 09:05-17:00", phone.Do ("tap addAll"));
			}
		}

		static string Colour (string screen, string title)
		{
			// A failed match has an empty group, so a title without a following #word gives an
			// empty string.
			return Regex.Match (screen, Regex.Escape (title) + " (#\\w+)").Groups [1].Value;
		}

		[Fact]
		public void SameDayEntriesShareAColourAndTheNextDaySkipsTheirGroups ()
		{
			using (var phone = new Phone ()) {
				// Status 3 confirms task 1, so it joins the other tasks on today's week view.
				phone.Task (1).Status = 3;
				phone.Open ("Schedule");
				var week = phone.Do ("day " + today);
				Assert.Equal (Colour (week, "Paint meeting room"), Colour (week, "Install shelves"));
				Assert.Equal (Helper.GroupDColors.BackgroundColor.ToString (), Colour (week, "Label storage bins"));
				phone.Open ("Availability");
				var day = phone.Do ("tap addAll", "day " + DateTime.Today.AddDays (1).ToString ("yyyy-MM-dd"));
				// Takes the colour at the end of each numbered row on tomorrow's view; exactly two
				// rows must show one shared colour.
				var colours = Regex.Matches (day, "\\[\\d\\] .* (#\\w+)").Cast<Match> ().Select (m => m.Groups [1].Value).ToList ();
				Assert.Equal (2, colours.Count);
				Assert.Equal (colours [0], colours [1]);
			}
		}
	}
}

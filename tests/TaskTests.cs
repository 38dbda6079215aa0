/*
 * Drives the project and task pages: the project list and its completion figures, the new-task
 * form, comments, task logs and their completion limit, a camera picture, and the back key across
 * the task screens. OpenTask reaches the Tasks list through the side menu and taps the row that
 * holds the title. Saving a log opens no progress dialog, so those tests poll with Phone.Wait
 * until the screen shows the new log count or name. Completion values are read from the server to
 * check how logs add up.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>Projects and tasks with their comments, logs and photos.</summary>
	public class TaskTests
	{
		/// <summary>
		/// Seven days ahead, in the form that the date command takes.
		/// </summary>
		static readonly string nextWeek = DateTime.Today.AddDays (7).ToString ("yyyy-MM-dd");

		static string OpenTask (Phone phone, string title)
		{
			// Opens Tasks through the menu and taps the first row that holds the title.
			return phone.Do ("item taskListView " + Phone.Row (phone.Open ("Tasks"), title));
		}

		[Fact]
		public void ProjectListShowsCompletionsAndAProjectOpensItsTasks ()
		{
			using (var phone = new Phone ()) {
				var screen = phone.Open ("Projects");
				Assert.Contains ("PROJECT LIST(2 PROJECTS) Completion - 16%", screen);
				Assert.Contains ("\"Office Refit\" | \"Open\" | \"Medium Priority\" | \"26%\"", screen);
				// Opening a project limits the task list to its own tasks, so a task from the
				// other project is absent.
				screen = phone.Do ("item taskListView " + Phone.Row (screen, "Office Refit"));
				Assert.Contains ("TASK LIST(4 TASKS) Completion - 15%", screen);
				Assert.Contains ("Paint meeting room", screen);
				// back from a project's task list returns to the project list.
				Assert.DoesNotContain ("Count pallets", screen);
				Assert.Contains ("PROJECT LIST", phone.Do ("back"));
			}
		}

		[Fact]
		public void NewTaskSavedFromTheFormAppearsInTheList ()
		{
			using (var phone = new Phone ()) {
				phone.Open ("Tasks");
				// Priority row 2 must reach the server as priority 3 and show as High Priority.
				var screen = phone.Do ("tap actionbutton_text", "type editTask_action_bg_newProject_taskTitle Hang pictures", "tap editTask_action_dateFrom_newProject_editText", "date " + nextWeek,
					"tap editTask_action_dateTo_newProject_editText", "date " + nextWeek, "select editTask_action_spinner_newProject_priority 2", "tap editTask_action_newProject_saveTaskLog");
				Assert.Contains ("toast: New Task has been Added", screen);
				Assert.Contains ("\"Hang pictures\" | \"Open\" | \"High Priority\"", screen);
				// The task belongs to the logged-in user, id 1, and starts at midnight seven days
				// ahead.
				Assert.Contains (phone.Server.Tasks, t => t.Title == "Hang pictures" && t.Priority == 3 && t.UserId == 1 && t.StartDate == DateTime.Today.AddDays (7));
			}
		}

		[Fact]
		public void CommentsAreListedAndANewOneIsAdded ()
		{
			using (var phone = new Phone ()) {
				var screen = OpenTask (phone, "Install shelves");
				// The seeded comment text carries quotes of its own, so it shows inside doubled
				// quotes.
				Assert.Contains ("\"Ben\" | \"\"Materials Brackets are in the van\"\"", screen);
				screen = phone.Do ("type comments_comment_newComment_tv Looks good", "tap comments_comment_newComment_btn");
				// The new comment comes first as "Me", while the server records the profile's
				// first name as the commenter.
				Assert.Contains ("[0] \"Me\" | \"Looks good\"", screen);
				Assert.Contains (phone.Server.Comments, c => c.TaskId == 5 && c.Content == "Looks good" && c.Commenter == "Anna");
			}
		}

		[Fact]
		public void NewAndEditedLogsReachTheServiceAndTheTaskCompletionFollows ()
		{
			using (var phone = new Phone ()) {
				OpenTask (phone, "Install shelves");
				// The tab title counts the logs: 2 at first, then 3 once the new one is saved.
				Assert.Contains ("Install shelves (2 Task Logs)", phone.Do ("tap tdLogs"));
				// taskdetailfooterbar opens an empty log editor, and the seek bar sets the new
				// log's completion to 40.
				phone.Do ("tap taskdetailfooterbar", "type editTask_action_bg_newProject_taskTitle Brackets", "tap editTask_action_dateFrom_newProject_editText", "date " + nextWeek,
					"tap editTask_action_dateTo_newProject_editText", "date " + nextWeek, "seek editTask_action_bg_taskCompletion 40", "tap actionbutton_text");
				var screen = phone.Wait ("Install shelves (3 Task Logs)");
				// The existing logs give 60, so adding 40 makes 100, and editing it down to 10
				// later makes 70: the completion is the sum of the logs.
				Assert.Equal (100, phone.Server.Completion (phone.Task (5)));
				phone.Do ("item taskloglist " + Phone.Row (screen, "Brackets"), "type editTask_action_bg_newProject_taskTitle Brackets fixed", "seek editTask_action_bg_taskCompletion 10", "tap actionbutton_text");
				phone.Wait ("Brackets fixed");
				Assert.Contains (phone.Server.TaskLogs, l => l.Name == "Brackets fixed" && l.Completion == 10 && l.TaskId == 5);
				Assert.Equal (70, phone.Server.Completion (phone.Task (5)));
				// A null entry in the server's log list must make the logs tab show its empty
				// message.
				phone.Server.TaskLogs.Add (null);
				Assert.Contains ("NO TASK LOG HAS BEEN FOUND", phone.Do ("tap tdLogs"));
			}
		}

		[Fact]
		public void LogEditorLimitsCompletionToWhatTheOtherLogsLeave ()
		{
			using (var phone = new Phone ()) {
				// With this log at 55, 25 is left: a new log's bar is capped at 25 even when
				// seeked to 50, and editing the 55 log allows up to 80, its own 55 plus those 25.
				phone.Server.TaskLogs [0].Completion = 55;
				OpenTask (phone, "Install shelves");
				var logs = phone.Do ("tap tdLogs");
				Assert.Contains ("SeekBar#editTask_action_bg_taskCompletion 25/25", phone.Do ("tap taskdetailfooterbar", "seek editTask_action_bg_taskCompletion 50"));
				// back leaves the new-log editor without saving and returns to the log list.
				phone.Do ("back");
				Assert.Contains ("SeekBar#editTask_action_bg_taskCompletion 55/80", phone.Do ("item taskloglist " + Phone.Row (logs, "\"55%\"")));
			}
		}

		[Fact]
		public void PictureTakenWithTheCameraShowsOnTheTabAndUploadSaysSo ()
		{
			using (var phone = new Phone ()) {
				OpenTask (phone, "Install shelves");
				// tdFile opens the files tab, and taskFileBtn starts the camera, which tapping
				// tff_image closes by taking the picture.
				phone.Do ("tap tdFile", "tap taskFileBtn");
				var screen = phone.Do ("tap tff_image");
				Assert.Contains ("ImageView#tff_image bitmap 96x128", screen);
				Assert.DoesNotContain ("CameraPreview", screen);
				// Tapping taskFileBtn again, once a picture is shown, starts the upload.
				Assert.Contains ("toast: Uploading picture", phone.Do ("tap taskFileBtn"));
			}
		}

		[Fact]
		public void BackWalksFromEditorToDetailsToListAndFromTheNewTaskFormToTheList ()
		{
			using (var phone = new Phone ()) {
				OpenTask (phone, "Install shelves");
				phone.Do ("tap tdLogs", "tap taskdetailfooterbar");
				// back steps from the log editor to the task's logs tab, then to the task list;
				// from the new-task form it also goes to the list, and from there the exit warning
				// appears.
				Assert.Contains ("LinearLayout#tdlogs", phone.Do ("back"));
				Assert.Contains ("TASK LIST(", phone.Do ("back"));
				phone.Do ("tap actionbutton_text");
				Assert.Contains ("TASK LIST(", phone.Do ("back"));
				Assert.Contains ("toast: Press back again to exit", phone.Do ("back"));
				Assert.True (phone.Device.Running);
			}
		}
	}
}

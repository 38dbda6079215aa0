/*
 * Detail view of one task with three tabs: comments, task logs and a camera-based file tab. The
 * constructor builds the three tab objects over their sub-views, labels the tab bar and starts
 * with the comment tab selected. loadPage(TaskItem) stores the task, fills the comment tab's
 * header and replays a click on whichever tab is selected. Clicking the comment or log tab starts
 * a web request whose callback parses the JSON reply and, on the UI thread, shows that tab and
 * hides the other two. The file tab is shown directly.
 */
using System;
using System.Json;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using ValvaNex;
using Newtonsoft.Json.Linq;
namespace ValvaNex
{
	class TaskDetails : Page {
		TaskComment commTab;
		TaskLogs logsTab;
		TaskFilePage fileTab;
		Button leftBtn, centerBtn, rightBtn;

		public TaskDetails(View td, TaskEdit te, Activity a) : base(td, a) {
			commTab = new TaskComment (td.FindViewById(Resource.Id.tdcomm), a);
			logsTab = new TaskLogs(td.FindViewById(Resource.Id.tdlogs), te, a, this);
			fileTab = new TaskFilePage (td.FindViewById (Resource.Id.TaskFileView), a);
			this.view.FindViewById<ImageView> (Resource.Id.tdIcon1).SetImageResource (Resource.Drawable.comment);
			this.view.FindViewById<ImageView>(Resource.Id.tdIcon2).SetImageResource(Resource.Drawable.createnew);
			this.view.FindViewById<ImageView>(Resource.Id.tdIcon3).SetImageResource(Resource.Drawable.createnew);
			this.view.FindViewById<TextView> (Resource.Id.tdLabel1).Text = "COMMENT";
			this.view.FindViewById<TextView> (Resource.Id.tdLabel2).Text = "TASK LOG";
			this.view.FindViewById<TextView> (Resource.Id.tdLabel3).Text = "TASK FILE";
			leftBtn = this.view.FindViewById<Button> (Resource.Id.tdComment);
			centerBtn = this.view.FindViewById<Button>(Resource.Id.tdLogs);
			rightBtn = this.view.FindViewById<Button> (Resource.Id.tdFile);
			leftBtn.Selected = true;
			centerBtn.Selected = false;
			rightBtn.Selected = false;
			leftBtn.Click += HandleTabBarClick;
			centerBtn.Click += HandleTabBarClick;
			rightBtn.Click += HandleTabBarClick;
		}

		/// <summary>
		/// Set only by loadPage(TaskItem) with a non-null argument. The tab handlers and the log
		/// callback read task.itemID, so a task must be loaded before any tab is clicked or loaded.
		/// </summary>
		public TaskItem task {
			private set;
			get;
		}

		void HandleTabBarClick(object sender, EventArgs e) {
			// The progress indicator opened here is closed by finishLoadingComments or
			// finishLoadingTaskLog, or, for the file tab, by fileTab.show.
			Helper.Processing (context, string.Empty);
			if(sender.Equals(leftBtn)) {
				leftBtn.Selected = true;
				centerBtn.Selected = false;
				rightBtn.Selected = false;
				WebServices.GetComments (task.itemID.ToString(), finishLoadingComments);
				return;
			}
			if(sender.Equals(centerBtn)) {
				leftBtn.Selected = false;
				centerBtn.Selected = true;
				rightBtn.Selected = false;
				WebServices.getTaskLogList (task.itemID.ToString (), finishLoadingTaskLog);
				return;
			}
				// Any sender other than the left and center buttons lands here, so the right
				// button needs no explicit check.
				leftBtn.Selected = false;
				rightBtn.Selected = true;
				centerBtn.Selected = false;
				commTab.hide ();
				logsTab.hide ();
				fileTab.show ();
				return;
		}

		/// <summary>
		/// Unlike the overload below, this neither changes the stored task nor reloads a tab.
		/// </summary>
		public override void loadPage () {
			base.loadPage ();
			SetBackButtonDefault ();
			Helper.TASK_MENU_LEVEL = 1;
		}
		public void loadPage(TaskItem c) {
			base.loadPage ();
			SetBackButtonDefault ();
			Helper.TASK_MENU_LEVEL = 1;
			if (c != null) {
				task = c;
			}
			this.context.RunOnUiThread (()=>{
				commTab.bindData(task);
			});
			// Reloads the tab that was selected last, so returning to this page with a new task
			// keeps the user's tab instead of jumping back to comments.
			if (leftBtn.Selected)
				HandleTabBarClick (leftBtn, null);
			else if (centerBtn.Selected)
				HandleTabBarClick (centerBtn, null);
			else
				HandleTabBarClick (rightBtn, null);
		}
		
		private void finishLoadingComments(bool isComplete, string content){
			Console.WriteLine (content);
			// On timeout the visible tab stays as it was; only the indicator is closed and a
			// message shown.
			if (!isComplete) {
				Helper.Finish ();
				Helper.msg (context, "Timed out, please check your internet connection");
				return;
			}
			Helper.Finish ();
			List<Comment> list = new List<Comment> ();
			if (!string.IsNullOrEmpty (content) && !content.Contains("Request Error")){
				JArray arr = JArray.Parse (content);
				foreach (var obj in arr) {
					JObject o = (JObject) obj;
					var c = new Comment ();
					c.Time = DateTime.Parse(o ["time"].ToString().Trim()).ToShortDateString ();
					c.Commentor = o ["commenter"].ToString().Trim();
					// Title and body are joined with a space and wrapped in double quotes, e.g.
					// title Fix and content done give "Fix done".
					c.Content = "\""+o ["title"].ToString().Trim()+" "+o ["content"].ToString().Trim()+"\"";
					list.Add (c);
				}
			}
			context.RunOnUiThread (()=>{
				commTab.loadComments (list, context);
				commTab.show ();
				logsTab.hide ();
				fileTab.hide ();
			});
		}
		
		private void finishLoadingTaskLog(bool isComplete, string content){
			Console.WriteLine ("Return content " + content);
			if (!isComplete) {
				Helper.Finish ();
				Helper.msg (context, "Timed out, please check your internet connection");
				return;
			}
			Helper.Finish ();
			List<TaskItem> list = new List<TaskItem> ();
			// As in the comments callback, a body that contains "Request Error" is treated as an
			// empty list instead of being parsed as JSON.
			if (!string.IsNullOrEmpty (content) && !content.Contains("Request Error")) {
				JArray arr = JArray.Parse (content);
				foreach (var obj in arr) {
					JObject o = (JObject)obj;
					int thisProgress = int.Parse (o ["Completion"].ToString ().Trim ());
					// Every log row is tagged with the currently loaded task's id rather than a
					// value from the reply.
					var t = new TaskItem {
						JobTitle = o ["TaskName"].ToString ().Trim (),
						DateText = DateTime.Parse (o ["StartTime"].ToString ().Trim ()).ToShortDateString (),
						JobTime = DateTime.Parse (o ["StartTime"].ToString ().Trim ()).ToString ("HH:mm"),
						taskLogId = int.Parse (o ["TaskLogId"].ToString ().Trim ()),
						completion = thisProgress,
						dueDate = DateTime.Parse (o ["EndTime"].ToString ().Trim ()).ToShortDateString (),
						dueTime = DateTime.Parse (o ["EndTime"].ToString ().Trim ()).ToString ("HH:mm"),
						description = o ["TaskDescription"].ToString ().Trim (),
						itemID = this.task.itemID
					};
					list.Add (t);
				}
			}
			context.RunOnUiThread (()=>{
				logsTab.updateList (list, task);
				commTab.hide ();
				logsTab.show ();
				fileTab.hide ();
			});
		}
		
		/// <summary>
		/// Gets the task log list.
		/// </summary>
		/// <returns>
		/// The task log list.
		/// </returns>
		public ListView GetTaskLogsList () {
			return this.logsTab.GetTaskLogList ();
		}
	}
}

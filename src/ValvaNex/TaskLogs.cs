using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using ValvaNex;
using System.Json;
namespace ValvaNex
{
	/// <summary>
	/// Individual task's task log tab.
	/// </summary>
	class TaskLogs {
		View logTab;
		ListView tasklogs;
		TaskLogItemAdapter tiAdp;
		Activity cont;
		TaskEdit te;
		TaskItem task;
		TaskDetails parent;
		List<TaskItem> logList = new List<TaskItem> ();
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskLogs"/> class.
		/// </summary>
		/// <param name='td'>
		/// TaskLog tab view.
		/// </param>
		/// <param name='te'>
		/// Te.
		/// </param>
		/// <param name='a'>
		/// Context application.
		/// </param>
		/// <param name='par'>
		/// TaskDetails instance (parent).
		/// </param>
		public TaskLogs(View td, TaskEdit te, Activity a, TaskDetails par) {
			parent = par;
			logTab = td;
			tasklogs = td.FindViewById<ListView> (Resource.Id.taskloglist);
			td.FindViewById<Button>(Resource.Id.taskdetailfooterbar).Text = "Add New Log";
			td.FindViewById<Button>(Resource.Id.taskdetailfooterbar).Click += (c, b) => {
				// The completions of all logs already listed are summed and passed to the editor,
				// so a new log is judged against the progress the task already has.
				var logProgress = 0;
				// Before the first updateList, logList is empty and the new log starts from 0.
				foreach(var s in logList)
					logProgress += s.completion;
				te.loadPage(new TaskItem(){itemID = this.parent.task.itemID}, parent, logProgress);
			};
			cont = a;
			// An empty adapter is set here so the list is valid before updateList supplies real
			// logs.
			tasklogs.Adapter = new TaskLogItemAdapter (cont, new List<TaskItem> ());
			this.te = te;
			logTab.FindViewById<TextView>(Resource.Id.taskloginfo).Text = "NO TASK LOG HAS BEEN FOUND";
			tasklogs.ItemClick += HandleEditTaskLog;
		}
		
		/// <summary>
		/// Handles the user touch event on each task log item.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		/// <param name='e'>
		/// E.
		/// </param>
		void HandleEditTaskLog (object sender, AdapterView.ItemClickEventArgs e)
		{
			var logProgress = 0;
			foreach(var s in logList)
				logProgress += s.completion;
			// The tapped log's own completion is taken out of the total, so editing it does not
			// count its old value twice. Example: logs at 30 and 20 with the 20 tapped give 30.
			logProgress -= tiAdp.GetItemAtPosition(e.Position).completion;
			te.loadPage(tiAdp.GetItemAtPosition(e.Position), parent, logProgress);
		}
		/// <summary>
		/// Updates the list view.
		/// </summary>
		/// <param name='l'>
		/// the task log list.
		/// </param>
		/// <param name='task'>
		/// the task that the task log belong to.
		/// </param>
		public void updateList(List<TaskItem>l, TaskItem task) {
			// logList and tiAdp are replaced together, so positions from ItemClick match the list
			// that is summed.
			logList = l;
			tiAdp = new TaskLogItemAdapter (cont, l);
			tasklogs.Adapter = tiAdp;
			this.task = task;
			Helper.SetDivider (tasklogs);
			// An empty list shows the same placeholder text the constructor sets.
			if(l.Count == 0)
				logTab.FindViewById<TextView>(Resource.Id.taskloginfo).Text = "NO TASK LOG HAS BEEN FOUND";
			else
				logTab.FindViewById<TextView>(Resource.Id.taskloginfo).Text = task.JobTitle + " (" + l.Count + " Task Logs)";
		}
		/// <summary>
		/// Show this instance.
		/// </summary>
		public void show(){
			logTab.Visibility = ViewStates.Visible;
		}
		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void hide(){
			// Invisible keeps the tab's layout space, unlike Gone.
			logTab.Visibility = ViewStates.Invisible;
		}
		/// <summary>
		/// Gets the task log list.
		/// </summary>
		/// <returns>
		/// The task log list.
		/// </returns>
		public ListView GetTaskLogList() {
			return this.tasklogs;
		}
	}
}

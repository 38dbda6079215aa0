/*
 * Shows the current user's projects in a list and opens a chosen project's tasks. loadPage resets
 * the menu state, shows a progress indicator and requests the project list. finishLoadingList
 * turns the JSON reply into TaskItem rows and sums their completion values. Then, on the UI
 * thread, it installs a ProjectAdapter and writes a header with the project count and average
 * completion. Tapping a row passes that row's project id to the hosting activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Json;
namespace ValvaNex
{
	class ProjectManagementPage : Page {
		ProjectAdapter tiAdp;
		ListView lv;
		public ProjectManagementPage(View tList, Activity act): base(tList, act){
			lv = view.FindViewById<ListView> (Resource.Id.taskListView);
			lv.ItemClick += HandleTaskItemClick;
			Helper.SetDivider (lv);
		}

		void HandleTaskItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The cast means this page must be hosted by a StartUpActivity.
			TaskItem item = ((ProjectAdapter)lv.Adapter).GetItemAtPosition (e.Position);
			((StartUpActivity)context).RedirectToTaskmanagement (item.itemID);
		}

		public override void loadPage () {
			base.loadPage ();
			SetDefaultMenuButton ();
			Helper.TASK_MENU_LEVEL = -1;
			Helper.Processing (context, "");
			WebServices.GetProjectList (MainApplication.systemUserId+"", finishLoadingList);
		}

		private void finishLoadingList (bool isComplete, string content){
			if (!isComplete) {
				Helper.Finish ();
				Helper.msg (context, "Timed out, please check your internet connection");
				return;
			}
			Console.WriteLine(content);
			int compTotal = 0;
			Helper.Finish ();
			List<TaskItem> tasks = new List<TaskItem> ();
			if (!string.IsNullOrEmpty (content)) {
				var arr = JsonValue.Parse (content);
				foreach (JsonObject t in arr) {
					// System.Json renders string values with their surrounding quotes, hence
					// Trim('"'). A missing Status, Priority or Completion falls back to 0, while
					// ProjectName and ProjectId must be present.
					var status = t.ContainsKey ("Status") ? t ["Status"].ToString ().Trim ('"') : "0";
					var priority = t.ContainsKey ("Priority") ? t ["Priority"].ToString ().Trim('"') : "0";
					var progress = int.Parse(t.ContainsKey("Completion") ? t["Completion"].ToString().Trim('"') : "0");
					compTotal += progress;
					var project = new TaskItem {
						JobTitle = t ["ProjectName"].ToString ().Trim ('"'),
						Priority = int.Parse(priority),
						itemID = Int32.Parse (t ["ProjectId"].ToString ().Trim ('"')),
						status = int.Parse (status),
						completion = progress
					};
					tasks.Add (project);
				}
			}
			context.RunOnUiThread (() => {
				tiAdp = new ProjectAdapter(context, tasks);
				lv.Adapter = tiAdp;
				
				// This is an integer average, so completions 50 and 75 give 125 / 2 = 62%; the
				// count check keeps an empty list from dividing by zero.
				if (tasks.Count != 0)
					view.FindViewById<TextView>(Resource.Id.taskInfo).Text = "PROJECT LIST(" + tasks.Count + " PROJECTS) Completion - " + (compTotal/tasks.Count) + "%";
				else
					view.FindViewById<TextView>(Resource.Id.taskInfo).Text = "NO PROJECT HAS BEE FOUND";
			});
		}
	}
}

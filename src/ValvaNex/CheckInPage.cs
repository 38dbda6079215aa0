using System;
using System.Collections.Generic;
using System.Json;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MobileQuickBox;
using Newtonsoft.Json.Linq;
namespace ValvaNex
{
	/// <summary>
	/// 'CheckIn / CheckOut' tab
	/// </summary>
	class CheckInPage : Page {
		/// <summary>
		/// Check-in / check-out list of confirmed tasks; tapping a task opens the check-in/out
		/// dialog.
		/// </summary>
		ListView lv;
		DialogPage dialogPage;
		/// <summary>
		/// Initializes a new instance of the <see cref="CheckInPage"/> class.
		/// </summary>
		/// <param name="v">V.</param>
		/// <param name="a">A.</param>
		public CheckInPage (View v, Activity a) : base (v, a) {
			lv = view.FindViewById<ListView> (Resource.Id.taskListView);
			lv.ItemClick += HandleCheckInOutFunction;
			DisplayMetrics dm = new DisplayMetrics();
			context.WindowManager.DefaultDisplay.GetMetrics(dm);
			// The dialog is sized to three quarters of the screen width. Example: 1080 px gives
			// 1080/4*3 = 810.
			dialogPage = new DialogPage(ref lv, context.LayoutInflater.Inflate(Resource.Layout.EditTask, null), dm.WidthPixels/4*3, context);
		}

		/// <summary>
		/// handles user touch event of each task item
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void HandleCheckInOutFunction (object sender, AdapterView.ItemClickEventArgs e)
		{
			ComplexItem item = ((ComplexItemAdapter)lv.Adapter).GetItemAtPosition(e.Position);
			// Selected marks a task with Status 4; such tasks open the dialog with false, all
			// others with true.
			if (item.Selected)
				dialogPage.ShowCheckOutIn (false, ref item, e.Position);
			else
				dialogPage.ShowCheckOutIn (true, ref item, e.Position);
		}
		public override void loadPage(){
			Helper.Processing(context, "Loading Schedules");
			base.loadPage();
			WebServices.GetConfirmedTask (MainApplication.systemUserId + "", Other._Other(MainApplication.systemAccessToken), finishLoadingTasks);
		}
		
		/// <summary>
		/// delegate method invoked when the web service on fetching task items completes.
		/// </summary>
		/// <param name="isComp">bool value to indicate if the web service response is successful</param>
		/// <param name="content">string response from the web service</param>
		private void finishLoadingTasks(bool isComp, string content){
			if (!isComp) {
				Helper.Finish ();
				Helper.msg (context, "Timed out, please check your internet connection");
				return;
			}
			Helper.Finish ();
			List<ComplexItem> tks = new List<ComplexItem>();
			if (!string.IsNullOrEmpty (content)) {
				JArray arr = JArray.Parse (content);
				foreach (var obj in arr) {
					JObject o = (JObject)obj;
					var c = new ComplexItem {
						JobTitle = o ["TaskName"].ToString ().Trim ().Split (',') [0],
						DateTitle = "Date",
						DateText = DateTime.Parse (o ["StartDate"].ToString ().Trim ()).ToShortDateString (),
						JobTime = DateTime.Parse (o ["StartDate"].ToString ().Trim ()).ToString ("HH:mm") + " - " + DateTime.Parse (o ["EndDate"].ToString ()).ToString ("HH:mm"),
						Priority = int.Parse (o ["Priority"].ToString ().Trim ()),
						itemID = int.Parse (o ["TaskId"].ToString ().Trim ()),
						Selected = int.Parse (o ["Status"].ToString ().Trim ()) == 4,
						Start = DateTime.Parse (o ["StartDate"].ToString ().Trim ())
					};
					tks.Add (c);
				}
			}
			context.RunOnUiThread (() => {
				// The adapter is replaced on every load, so the positions used by
				// HandleCheckInOutFunction match this list.
				lv.Adapter = new ComplexItemAdapter (context, tks);
				Helper.SetDivider (lv);
			});
		}
	}
}

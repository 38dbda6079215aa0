/*
 * Drives a two-tab dashboard: an overview tab listing unconfirmed tasks that the user can tick and
 * confirm, and a history tab showing working-hour totals and a line chart. DashBoardPage owns both
 * tab views and wraps each one in a nested helper, OverView or History, that fills its own
 * widgets. Requests show Helper.Processing before calling WebServices. Replies come back through
 * callbacks, and the OverView callbacks call Helper.Finish on both outcomes before pushing widget
 * changes through RunOnUiThread. Counters exist only as TextView text and are parsed back with
 * int.Parse when needed.
 */
using System;
using Android.Content;
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Json;
using MobileQuickBox;

namespace ValvaNex
{
	partial class DashBoardPage : Page
	{
		OverView ov;
		History his;
		Button ovBtn, hisBtn;
		View ovPage,hisPage;
		/// <summary>
		/// Looks up both tab containers and both buttons, starts on the overview tab, and builds
		/// the two helpers. Both buttons share one click handler, which tells them apart by sender.
		/// </summary>
		public DashBoardPage (View v,Activity act) : base(v,act)
		{
			ovPage = view.FindViewById<LinearLayout>(Resource.Id.overview);
			hisPage = view.FindViewById<LinearLayout> (Resource.Id.history);
			SetTabBar (Resource.Drawable.overview_icon, Resource.Drawable.history_icon, "OVERVIEW", "HISTORY");

			ovBtn = view.FindViewById<Button> (Resource.Id.overviewBtn);
			hisBtn = view.FindViewById<Button> (Resource.Id.historyBtn);

			ovBtn.Selected = true;
			hisBtn.Selected = false;

			ovBtn.Click+= HandleTabButtonClick;
			hisBtn.Click+= HandleTabButtonClick;

			ov = new OverView (ovPage, context);
			his = new History (hisPage,context);


		}
		/// <summary>
		/// Each time the page opens it is put back in the main panel, the unconfirmed tasks are
		/// reloaded and the chart is rebuilt. If the history tab was left selected, its handler
		/// runs again so statistics are fetched into the new chart.
		/// </summary>
		override public void loadPage()
		{
			base.loadPage();
			((StartUpActivity)context).SetMenuToMenuBtn ();
			ov.loadSchedules ();
			his.initializeChart ();
			if (hisBtn.Selected)
				HandleTabButtonClick (hisBtn, EventArgs.Empty);
		}

		/// <summary>
		/// Switches tabs by toggling Selected and Visibility; Invisible, unlike Gone, keeps the
		/// hidden tab's layout space. Only the history branch calls the network, so every switch to
		/// history requests statistics again and hands the result to finishLoadingStatistics.
		/// </summary>
		void HandleTabButtonClick (object sender, EventArgs e)
		{
			if (sender.Equals (ovBtn)) {
				ovBtn.Selected = true;
				hisBtn.Selected = false;
				ovPage.Visibility = ViewStates.Visible;
				hisPage.Visibility = ViewStates.Invisible;
			} else {
				Helper.Processing (context, "Retriving Data");
				ovBtn.Selected = false;
				hisBtn.Selected = true;
				ovPage.Visibility = ViewStates.Invisible;
				hisPage.Visibility = ViewStates.Visible;

				WebServices.GetWorkingHoursStatistics(MainApplication.systemUserId+String.Empty,Other._Other (MainApplication.systemAccessToken), finishLoadingStatistics);
			}
		}

		/// <summary>
		/// Owns the unconfirmed-task list: it loads the list, tracks the items the user ticked in
		/// selected, and sends their ids for confirmation.
		/// </summary>
		private class OverView
		{
			View view;
			ListView lv;
			Activity cont;
			/// <summary>
			/// Holds the items ticked in this session, in click order. It is cleared on every
			/// reload and after a successful confirmation.
			/// </summary>
			List<ComplexItem> selected;
			Button confirm;
			public OverView (View v,Activity a)
			{
				view= v;
				lv = view.FindViewById<ListView>(Resource.Id.listView);
				cont = a;
				lv.ItemClick+= HandleItemClick;
				selected = new List<ComplexItem>();
				confirm= view.FindViewById<LinearLayout> (Resource.Id.cof_btn).FindViewById<Button>(Resource.Id.actionbutton_text);
				confirm.Text = "Confirm Tasks";

				confirm.Click+= HandleConfirmTasks;
			}
			/// <summary>
			/// Both counters live only in TextViews, and every access looks the view up again.
			/// HandleItemClick parses the text with int.Parse, so the text must be an integer.
			/// </summary>
			public string numToSched{
				get{
					return view.FindViewById<TextView>(Resource.Id.num).Text;
				}set{
					view.FindViewById<TextView>(Resource.Id.num).Text = value;
				}

			}
			public string numToConf{
				get{
					return view.FindViewById<TextView>(Resource.Id.num1).Text;
				}set{
					view.FindViewById<TextView>(Resource.Id.num1).Text = value;
				}
				
			}

			/// <summary>
			/// Joins the ids of the selected items with commas. For example, ids 12 and 15 give
			/// "12,15," and TrimEnd turns that into "12,15". With nothing selected, an empty string
			/// is sent.
			/// </summary>
			void HandleConfirmTasks (object sender, EventArgs e)
			{
				Helper.Processing (cont, String.Empty);
				string content = String.Empty;
				foreach (ComplexItem ci in selected) {
					content +=ci.itemID+",";
				}
				content = content.TrimEnd(new char[]{','});

				WebServices.ConfirmTasks (content, finishConfirmation);
			}
			/// <summary>
			/// Only the exact reply "true" removes the confirmed items from the adapter's list. The
			/// removals run before the UI-thread block, which then refreshes the list, sets
			/// numToSched to the remaining count and hides the confirm panel.
			/// </summary>
			private void finishConfirmation(bool isComp,string content)
			{
				if (isComp) {
					Helper.Finish ();
					if(content.Equals("true"))
					{
						foreach (ComplexItem ci in selected) {
							((ComplexItemAdapter)lv.Adapter).items.Remove(ci);
						}
						selected.Clear ();
						cont.RunOnUiThread(delegate{
							((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
							numToSched = ((ComplexItemAdapter)lv.Adapter).items.Count+String.Empty;
							view.FindViewById(Resource.Id.confirm_tasks).Visibility = ViewStates.Invisible;
						});
						
					}





				} else {
					Helper.Finish ();
					Helper.msg (cont, "Timed out, please check your internet connection");
				}
			}

			public void loadSchedules()
			{
				Helper.Processing (cont, String.Empty);
				WebServices.GetUnConfirmedTaskList (MainApplication.systemUserId+String.Empty,loadFinish);
			}
			/// <summary>
			/// Expects content to be a JSON array of task objects. A null or empty reply skips
			/// parsing and produces an empty list.
			/// </summary>
			private void loadFinish(bool isComplete, string content)
			{
				if(isComplete)
				{
					Helper.Finish ();
					// Tasks whose Status is one of these codes are skipped entirely.
					List<string> hiddenStatuses = new List<string>()
					{
						"4", "7", "11", "10","3"
					};//task statuses
					List<ComplexItem> ret = new List<ComplexItem>();
					if(!String.IsNullOrEmpty(content))
					{
						JsonValue jData = JsonValue.Parse (content);
							
						foreach(JsonObject o in jData)
						{
							// JsonValue.ToString keeps the quotes around string values, so they
							// are trimmed off before comparing or parsing.
							string status = o["Status"].ToString().Trim(new char[]{'\"'});
							
							if(hiddenStatuses.Contains(status))
							{
								continue;
							}

							// Only the text before the first comma becomes JobTitle; for example,
							// "Pump check,Site A" gives "Pump check".
							string[] title = o["TaskName"].ToString().Trim(new char[]{'\"'}).Split(new char[]{','});
							int percentage = int.Parse (o["Completion"].ToString().Trim(new char[]{'\"'}));
							
							// Only tasks at exactly 100 are left out; any other value, including
							// one above 100, is listed.
							if(percentage!=100)
							{
								Console.WriteLine(Helper.ConvertJsonStringToDateTime(o["StartDate"].ToString().Trim()));
								// JobTime joins the start and end clock times, for example "08:00
								// - 12:30". Selected starts true only for status "10".
								ComplexItem item = new ComplexItem()
								{
									JobTitle = title[0],
									DateTitle= "Start",
									DateText = Helper.ConvertJsonStringToDateTime(o["StartDate"].ToString().Trim()).ToShortDateString(),
									JobTime = Helper.ConvertJsonStringToDateTime(o["StartDate"].ToString().Trim()).ToString("HH:mm") + 
									" - " + Helper.ConvertJsonStringToDateTime(o["EndDate"].ToString()).ToString("HH:mm"),
									Priority = int.Parse (o["Priority"].ToString().Trim(new char[]{'\"'})),

									Selected = status.Equals("10"),
									itemID = int.Parse(o["TaskId"].ToString().Trim(new char[]{'\"'}))
							 	   
								};
								ret.Add(item);
							}
						}
					}
					// Replaces the adapter with a new one, and selected is cleared with it. Both
					// counters start equal to the number of listed tasks, and the confirm panel
					// stays hidden until a click changes numToConf.
					cont.RunOnUiThread(delegate{
						selected.Clear ();
						lv.Adapter = new ComplexItemAdapter(cont,ret);
						Helper.SetDivider(lv);
						
						numToSched = ret.Count+String.Empty;
						numToConf = ret.Count+String.Empty;
						view.FindViewById(Resource.Id.confirm_tasks).Visibility = ViewStates.Invisible;
					});
				}
				else
				{
					Helper.Finish ();
					Helper.msg (cont, "Timed out, please check your internet connection");
				}
			}

			/// <summary>
			/// Toggles the tapped item and moves numToConf opposite to the selection: selecting
			/// lowers it and deselecting raises it. For example, with 5 items and numToConf at 5,
			/// selecting one gives 4 and shows the confirm panel, and deselecting it gives 5 and
			/// hides the panel again.
			/// </summary>
			void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
			{
				ComplexItem item = ((ComplexItemAdapter)lv.Adapter).GetItemAtPosition(e.Position);

					if(item.Selected)
					{
						selected.Remove(item);
						item.Selected = false;
						// When the counter already equals numToSched, the method returns before
						// NotifyDataSetChanged and the panel update.
						if(numToConf.Equals(numToSched))
							return;
						numToConf = (int.Parse (numToConf)+1)+String.Empty;
						((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
					}
					else
					{
						selected.Add(item);
						item.Selected = true;
						
						// At 0 the method also returns early, leaving the list and the panel
						// unrefreshed.
						if(int.Parse (numToConf)==0)
							return;
						numToConf = (int.Parse (numToConf)-1)+String.Empty;
						((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
					}
					// The panel is shown whenever numToConf differs from the number of items still
					// in the adapter.
					if(int.Parse (numToConf)==((ComplexItemAdapter)lv.Adapter).items.Count)
						view.FindViewById(Resource.Id.confirm_tasks).Visibility = ViewStates.Invisible;
					else
						view.FindViewById(Resource.Id.confirm_tasks).Visibility = ViewStates.Visible;



			}
		}
		/// <summary>
		/// Fills the history tab: four labelled hour counters and a line chart with two four-week
		/// series.
		/// </summary>
		private class History
		{
			/// <summary>
			/// These identifiers are handed to the label series and the two data series built in
			/// initializeChart.
			/// </summary>
			readonly String LabelProperty = "[Label]";
			readonly String LastMonthProperty = "[LastMonth]";
			readonly String ThisMonthProperty = "[ThisMonth]";
			View view;
			View his1,his2;
			LinearLayout chartPlaceHolder;
			Resco.Controls.Charts.LineChart hoursChart;
			Activity context;

			/// <summary>
			/// Sets the four captions once and sets every counter to zero until BindData supplies
			/// real values.
			/// </summary>
			public History(View v,Activity act)
			{
				view = v;
				his1 = v.FindViewById<LinearLayout>(Resource.Id.his1);
				his2 = v.FindViewById<LinearLayout>(Resource.Id.his2);

				his1.FindViewById<TextView>(Resource.Id.title).Text = "HOURS OF WORK THIS MONTH";
				his1.FindViewById<TextView>(Resource.Id.title1).Text = "HOURS OF WORK THIS WEEK";
				his2.FindViewById<TextView>(Resource.Id.title).Text = "ALLOWED HOURS OF WORK PER WEEK";
				his2.FindViewById<TextView>(Resource.Id.title1).Text = "HOURS OF WORK LEFT THIS WEEK";

				chartPlaceHolder = view.FindViewById<LinearLayout> (Resource.Id.weeksHourPlaceHolder);
				context = act;

				hoursWorkMonth="0";
				hoursWorkWeek = "0";
				alowedHours="0";
				hoursLeft="0";
			}
			public string hoursWorkMonth
			{
				get{
					return his1.FindViewById<TextView>(Resource.Id.num).Text;
				}
				set{
					his1.FindViewById<TextView>(Resource.Id.num).Text = value;
				}

			}
			public string hoursWorkWeek{
				get{
					return his1.FindViewById<TextView>(Resource.Id.num1).Text;
				}
				set{
					his1.FindViewById<TextView>(Resource.Id.num1).Text = value;
				}
			}
			public string alowedHours{
				get{
					return his2.FindViewById<TextView>(Resource.Id.num).Text;
				}
				set{
					his2.FindViewById<TextView>(Resource.Id.num).Text = value;
				}
			}
			public string hoursLeft{
				get{
					return his2.FindViewById<TextView>(Resource.Id.num1).Text;
				}
				set{
					his2.FindViewById<TextView>(Resource.Id.num1).Text = value;
				}
			}
			/// <summary>
			/// Builds a new chart on every call and swaps it into the placeholder, so data bound to
			/// an earlier chart is dropped. Exceptions are only written to the console; if the
			/// constructor throws, hoursChart stays null.
			/// </summary>
			public void initializeChart()
			{
				hoursChart = null;
				try
				{
					// create 
					hoursChart = new Resco.Controls.Charts.LineChart(context);
					
					// setup style
					hoursChart.Title = "HOURS OF WEEK";
					hoursChart.AxisY.LineStrokeColor =   hoursChart.AxisX.LineStrokeColor = 
						hoursChart.GridStrokeColor = hoursChart.TitleColor = Android.Graphics.Color.Wheat.ToArgb();
					hoursChart.AxisY.LineStrokeWidth = hoursChart.AxisX.LineStrokeWidth = 3;
					hoursChart.AllowSelection = false;
					
					
					// create data series
					
					hoursChart.DataSeriesCollection.Add(new Resco.Controls.Charts.DataSeries(LastMonthProperty) {
						Title = "Previous 4 Weeks",
						Color = Android.Graphics.Color.Red.ToArgb()});
					hoursChart.DataSeriesCollection.Add(new Resco.Controls.Charts.DataSeries(ThisMonthProperty) {
						Title = "Last 4 Weeks",
						Color = Android.Graphics.Color.Yellow.ToArgb()});

					hoursChart.StrokeWidth = 3;
					hoursChart.GridStrokeWidth = 1;
					// This replaces the Wheat grid colour set above with a translucent white at
					// alpha 50 of 255.
					hoursChart.GridStrokeColor = Android.Graphics.Color.Argb (50, 255, 255, 255).ToArgb ();
					hoursChart.BackgroundColor= Android.Graphics.Color.Transparent.ToArgb();
					
					// assign label series
					hoursChart.LabelSeries = new Resco.Controls.Charts.LabelSeries(LabelProperty);
					hoursChart.Legend.TextColor = Android.Graphics.Color.White.ToArgb();
					hoursChart.AxisX.DataLabels.TextColor = hoursChart.AxisY.DataLabels.TextColor
						= Android.Graphics.Color.Wheat.ToArgb();

					chartPlaceHolder.RemoveAllViews();
					chartPlaceHolder.AddView(hoursChart, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}

			}

			/// <summary>
			/// Needs hoursChart to have been set by initializeChart. hoursLeft is allowed minus
			/// hoursWeek: 40 and 32 give "8", and 40 and 45 give "-5".
			/// </summary>
			public void BindData (System.Collections.IEnumerable datasource,int hoursMonth,int hoursWeek,int allowed)
			{
				hoursChart.DataSource = datasource;
				hoursWorkMonth = hoursMonth+String.Empty;
				hoursWorkWeek = hoursWeek + String.Empty;
				alowedHours = allowed + String.Empty;
				hoursLeft = (allowed - hoursWeek)+String.Empty;

			}

		}
	}
}

/*
 * Displays loaded schedule tasks in two calendar views that share one placeholder: a month view,
 * shown first, and a week or day view. The page is the appointment data source for both views and
 * serves them from one shared list. loadPage asks the web service for confirmed tasks. Its
 * callback parses the JSON, sorts the tasks by start time and gives them colour groups. It then
 * reassigns both views' data source on the UI thread. Tapping a day opens it in the week view, and
 * the done button goes back to the month view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Json;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using Resco.Controls.CommonControls;
using Resco.Controls.Calendar;

namespace ValvaNex
{
    internal class SchedulePage : Page, IAppointmentDataSource
    {
        private LinearLayout tabBarPlc;
        /// <summary>
        /// Shared task list filled by finishLoadingSchedules and read by the data-source methods;
        /// it stays empty until the first successful load.
        /// </summary>
        private List<Availability> abs;
        /// <summary>
        /// The month and week views are toggled so that only one of them is visible; the prev/next
        /// buttons act on whichever is showing.
        /// </summary>
        private MonthCalendar monthCal;

        private WeekCalendar weekCal;

        private FrameLayout placeHolder;
        private TextView title;

        public SchedulePage(View s, Activity act)
            : base(s, act)
        {
            placeHolder = view.FindViewById<FrameLayout>(Resource.Id.placeHolder);
            title = view.FindViewById<TextView>(Resource.Id.headertex);
            InitializeCalender();
        }

        private void InitializeCalender()
        {
            var doneBtn = view.FindViewById<Button>(Resource.Id.bCompose);
            // Returns from the week view to the month view and hides itself; DateClicked shows it
            // again.
            doneBtn.Click += delegate
            {
                monthCal.Visibility = ViewStates.Visible;
                weekCal.Visibility = ViewStates.Gone;
                doneBtn.Visibility = ViewStates.Gone;
            };

            abs = new List<Availability>();
            weekCal = new WeekCalendar(context);
            weekCal.Date = DateTime.Now;

            weekCal.DataSource = this;
            weekCal.DateChanged += (object s, EventArgs e) =>
            {
                title.Text = weekCal.Date.ToString("dd. MMMM, yyyy").ToUpper();
            };
            // The week view starts hidden, so the month view is the first view shown.
            weekCal.Visibility = ViewStates.Gone;

            weekCal.AppointmentClicked += delegate(object sender, EventArgs e)
            {
                // SelectedItem is the appointment that was tapped; its comment, or a fallback
                // text, is shown as a message.
                var picked = weekCal.SelectedItem;
                if (picked != null)
                {
                    var avail = picked as Availability;
                    if (avail.Comment == null)
                    {
                        Helper.msg(context, "No comment was left");
                    }
                    else
                    {
                        Helper.msg(context, avail.Comment);
                    }
                }
                else
                {
                    Helper.msg(context, "Error");
                }

            };

            var bLeft = view.FindViewById<Button>(Resource.Id.bPrev);
            bLeft.Click += delegate
            {
                if (weekCal.Visibility == ViewStates.Visible)
                {
                    // Steps back one day in day mode and seven days in week mode; bRight mirrors
                    // this forward.
                    weekCal.Date = weekCal.Date.AddDays(weekCal.IsDayCalendar ? -1 : -7);
                }
                else
                {
                    // Steps one calendar month, so no month is skipped or shown twice.
                    monthCal.Date = monthCal.Date.AddMonths(-1);
                }
              
            };

            var bRight = view.FindViewById<Button>(Resource.Id.bNext);
            bRight.Click += delegate
            {
                if (weekCal.Visibility == ViewStates.Visible)
                {
                    weekCal.Date = weekCal.Date.AddDays(weekCal.IsDayCalendar ? 1 : 7);
                }
                else
                {
                    monthCal.Date = monthCal.Date.AddMonths(1);
                }
            };

            placeHolder.AddView(weekCal, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

            monthCal = new MonthCalendar(context);
            monthCal.DataSource = this;
            monthCal.Date = DateTime.Now;
            monthCal.DateClicked += delegate
            {
                monthCal.Visibility = ViewStates.Gone;
                weekCal.Visibility = ViewStates.Visible;

                // Opens the week view on the day tapped in the month view.
                weekCal.Date = (DateTime)monthCal.SelectedDate;
                doneBtn.Visibility = ViewStates.Visible;
            };

            monthCal.Visibility = ViewStates.Visible;

            monthCal.DateChanged += (object s, EventArgs e) =>
            {
                title.Text = monthCal.Date.ToString("MMMM, yyyy").ToUpper();
            };
            monthCal.DataSource = this;
            // Date was set before the DateChanged handler was attached, so the first title has to
            // be written here.
            title.Text = monthCal.Date.ToString("MMMM, yyyy").ToUpper();

            placeHolder.AddView(monthCal, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
        }

        /// <summary>
        /// Scans the whole list on every call and returns a new list; before any load, or after an
        /// empty response, the result is empty.
        /// </summary>
        public IEnumerable GetAppointments(DateTime start, DateTime end)
        {
            List<Availability> filter = new List<Availability>();
            foreach (Availability avail in abs)
            {
                // Keeps items that overlap the range: ending after start and beginning before
                // end. An item ending exactly at start is left out.
                if (avail.End > start && avail.Start < end)
                {
                    filter.Add(avail);
                }
            }
            return filter;
        }

        public void GetAppointmentDuration(object appointment, out DateTime start, out DateTime end)
        {
            start = ((Availability)appointment).Start;
            end = ((Availability)appointment).End;
        }

        /// <summary>
        /// Maps colour groups 1 to 7 onto the seven colour sets; any other value returns null.
        /// </summary>
        public AppointmentDrawingAttributes GetAppointmentDrawingAttributes(object appointment, out string title)
        {
            title = ((Availability)appointment).Title;
            switch (((Availability)appointment).ColorGroup)
            {
                case 1:
                    return Helper.GroupAColors;
                case 2:
                    return Helper.GroupBColors;
                case 3:
                    return Helper.GroupCColors;
                case 4:
                    return Helper.GroupDColors;
                case 5:
                    return Helper.GroupEColors;
                case 6:
                    return Helper.GroupFColors;
                case 7:
                    return Helper.GroupGColors;
                default:
                   return null;
            }
        }

        public override void loadPage()
        {
            base.loadPage();
            // The progress indicator is dismissed by Helper.Finish in both branches of
            // finishLoadingSchedules.
            Helper.Processing(context, "Loading Schedules");
            SetDefaultMenuButton();
            Helper.TASK_MENU_LEVEL = -2;
            // The user id is turned into a string by concatenation, and finishLoadingSchedules
            // receives the success flag and the response body.
            WebServices.GetConfirmedTask(MainApplication.systemUserId + "", MobileQuickBox.Other._Other(MainApplication.systemAccessToken), finishLoadingSchedules);
        }

        private void finishLoadingSchedules(bool isComp, string content)
        {
            if (isComp)
            {
                Helper.Finish();
                Console.WriteLine(content);
                int groupID = 0;
                // Clearing first makes a reload replace the previous tasks instead of adding to
                // them.
                abs.Clear();

                JsonValue tasks = JsonObject.Parse(content);
                foreach (JsonObject data in tasks)
                {
                    Availability avail = new Availability();
                    avail.Start = Helper.ConvertJsonStringToDateTime(data["StartDate"].ToString().Trim());
                    avail.End = Helper.ConvertJsonStringToDateTime(data["EndDate"].ToString().Trim());
                    // ToString gives the JSON form of the value, so the surrounding double quotes
                    // are trimmed off.
                    avail.Comment = data["Description"].ToString().Trim('"');
                    // Only the text before the first comma is kept, so "Pump check, Site 4"
                    // becomes "Pump check".
                    avail.Title = data["TaskName"].ToString().Trim('"').Split(',')[0];
                    abs.Add(avail);
                }

                // Sorting by start time puts tasks from the same day next to each other, which the
                // colour loop needs because it only compares neighbours.
                abs.Sort((x, y) =>
                {
                    return DateTime.Compare(x.Start, y.Start);
                });

                for (int i = 0; i < abs.Count; i++)
                {
                    // groupID goes 1 to 7 and then wraps to 1, and it advances for every task,
                    // even one that copies its neighbour's group. For starts Mon, Mon, Tue the
                    // groups are 1, 1, 3.
                    groupID = groupID == 7 ? 1 : groupID + 1;
                    abs[i].ColorGroup = groupID;

                    if (i != 0)
                    {
                        // Comparing short date strings treats two tasks as the same day when their
                        // start dates match, whatever the time.
                        if (abs[i].Start.ToShortDateString().Equals(abs[i - 1].Start.ToShortDateString()))
                        {
                            abs[i].ColorGroup = abs[i - 1].ColorGroup;
                        }
                    }
                }

                // Both views are Android views, so their data source is reassigned through
                // RunOnUiThread.
                context.RunOnUiThread(() =>
                    {
                        weekCal.DataSource = this;
                        monthCal.DataSource = this;
                    });
            }
            else
            {
                // On failure the list is not cleared, so tasks from any earlier load stay in the
                // views.
                Helper.Finish();
                Helper.msg(context, "Timed Out, please check your internet connection");
            }
        }
    }
}

/*
 * Binds a caller-owned list of TimesheetDetails to TimesheetItemLayout rows. The list is kept by
 * reference, and Count, the indexer and GetView read it directly. GetView reuses or inflates a
 * row, applies the shared font, and writes the task and company names plus labelled start and end
 * times.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using QuavaRia;

namespace ValvaNex
{
    class TimesheetItemAdapter : BaseAdapter<TimesheetDetails>
    {
        Activity a;
        List<TimesheetDetails> items;

        public TimesheetItemAdapter(Activity act, List<TimesheetDetails> timesheets)
        {
            this.a = act;
            this.items = timesheets;
        }
        public override TimesheetDetails this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Returns the boxed position, not the timesheet; use the indexer or GetItemAtPosition for
        /// the data.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            // Position doubles as the id, so ids shift when entries are added or removed earlier
            // in the list.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TimesheetDetails itemDetails = items[position];

            // Recycled rows are refilled instead of inflated again; the cast expects a
            // LinearLayout root.
            LinearLayout view = (convertView ?? a.LayoutInflater.Inflate(
            Resource.Layout.TimesheetItemLayout, parent, false)) as LinearLayout;


            TextView taskName = Helper.GetViewFor(view,
            Resource.Id.taskName) as TextView;
            TextView companyName = Helper.GetViewFor(view,
            Resource.Id.companyName) as TextView;
            TextView startTime = Helper.GetViewFor(view,
            Resource.Id.startTime) as TextView;
            TextView endTime = Helper.GetViewFor(view,
            Resource.Id.endTime) as TextView;

            Helper.SetFont(taskName);
            Helper.SetFont(companyName);
            Helper.SetFont(startTime);
            Helper.SetFont(endTime);

            taskName.Text = itemDetails.taskName;
            companyName.Text = itemDetails.companyName;
            // The label sits on its own line above the time, which is written day first with a
            // 24-hour clock and no seconds.
            startTime.Text = "Start: \n" + itemDetails.startTime.ToString("dd/MM/yyyy HH:mm");
            endTime.Text = "End: \n" + itemDetails.endTime.ToString("dd/MM/yyyy HH:mm");

            return view;
        }
        public TimesheetDetails GetItemAtPosition(int position)
        {
            return items[position];
        }
    }

}

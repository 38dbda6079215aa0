/*
 * Adapts TaskItem log entries to the shared task row layout. The title and three text fields show
 * the log's job title, date, time and completion percentage. A recycled row is reused when the
 * list view offers one, and GetItemAtPosition returns the entry for a clicked position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ValvaNex
{
    /// <summary>
    /// Binds task log rows to TaskItemLayout: log name, start date, start time and completion.
    /// </summary>
    class TaskLogItemAdapter : BaseAdapter<TaskItem>
    {
        Activity context;
        /// <summary>
        /// Held by reference, so rows follow later changes to the caller's list.
        /// </summary>
        List<TaskItem> items;

        public TaskLogItemAdapter(Activity a, List<TaskItem> l)
        {
            this.context = a;
            this.items = l;
        }
        public override TaskItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TaskItem item = items[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.TaskItemLayout, parent, false);
            Helper.SetFontForAll((ViewGroup)view);

            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskTitle)).Text = item.JobTitle;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText1)).Text = item.DateText;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText2)).Text = item.JobTime;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText3)).Text = item.completion + "%";
            return view;
        }
        /// <summary>
        /// Returns the entry itself, whereas GetItem only returns the position.
        /// </summary>
        public TaskItem GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}

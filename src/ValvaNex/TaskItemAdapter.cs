/*
 * Binds TaskItem objects to TaskItemLayout rows. The list comes either from the caller, kept by
 * reference, or from n blank items created by the second constructor. GetView fills each row much
 * as ProjectAdapter does: fonts, the folder icon, a square button, and a priority icon picked by
 * thresholds. Status and priority text come from 1-based string array lookups. This adapter leaves
 * the status image alone and shows DateText as the third line.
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

namespace ValvaNex
{
    class TaskItemAdapter : BaseAdapter<TaskItem>
    {


        Activity context;
        List<TaskItem> items;


        public TaskItemAdapter(Activity a, List<TaskItem> l)
        {
            this.context = a;
            this.items = l;
        }
        /// <summary>
        /// Fills the list with n default TaskItems; their zero status and priority show as Unknown
        /// with the available icon, and their title is empty. An n of 0 or less gives an empty
        /// list.
        /// </summary>
        public TaskItemAdapter(StartUpActivity a, int n)
        {
            this.context = a;
            this.items = new List<TaskItem>();
            for (int i = 0; i < n; i++)
            {
                items.Add(new TaskItem());
            }
        }
        public override TaskItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Returns the boxed position rather than the TaskItem; the indexer gives the item itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        public override long GetItemId(int position)
        {
            // Ids are positions and change whenever items before them are inserted or removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TaskItem item = items[position];

            // Reuses convertView when the list supplies one; otherwise it inflates the row without
            // attaching it, as the list requires, and casts the root to LinearLayout.
            LinearLayout view = (convertView ?? context.LayoutInflater.Inflate(
            Resource.Layout.TaskItemLayout, parent, false)) as LinearLayout;

            TextView Task = Helper.GetViewFor(view,
            Resource.Id.TaskTitle) as TextView;
            TextView Text1 = Helper.GetViewFor(view,
            Resource.Id.TaskText1) as TextView;
            TextView Text2 = Helper.GetViewFor(view,
            Resource.Id.TaskText2) as TextView;
            TextView Text3 = Helper.GetViewFor(view,
            Resource.Id.TaskText3) as TextView;
            ImageView TaskIconView = Helper.GetViewFor(view,
            Resource.Id.TaskIconView) as ImageView;
            ImageView PriorityView = Helper.GetViewFor(view,
            Resource.Id.TaskPriorityIcon) as ImageView;

            Helper.SetFont(Task);
            Helper.SetFont(Text1);
            Helper.SetFont(Text2);
            Helper.SetFont(Text3);

            TaskIconView.SetImageResource(Resource.Drawable.folderclosed_icon);
            Button activeButton = view.FindViewById<Button>(Resource.Id.activateButton);
            activeButton.SetBackgroundResource(Resource.Drawable.chuchu_icon);
            // Setting the height to the width makes the button square only when the width is a
            // fixed size.
            activeButton.LayoutParameters.Height = activeButton.LayoutParameters.Width;

            // Priority 3 or higher shows busy, 1 shows away, and 0, 2 or negative values show
            // available.
            if (item.Priority >= 3)
            {
                PriorityView.SetImageResource(Resource.Drawable.busy);
            }
            else if (item.Priority == 1)
            {
                PriorityView.SetImageResource(Resource.Drawable.away);
            }
            else
            {
                PriorityView.SetImageResource(Resource.Drawable.available);
            }
            
            
            Task.Text = item.JobTitle;
            if (item.status != 0)
            {
                // Status n shows StatusOption entry n-1, so status 1 reads the first entry; values
                // outside 1 to the array length throw.
                Text1.Text = context.Resources.GetStringArray(Resource.Array.StatusOption)[item.status - 1];
            }
            else
            {
                Text1.Text = "Unknown";
            }
            if (item.Priority != 0)
            {
                // Priority 2 shows PriorityOption[1] with " Priority" appended; 0 is handled below
                // as Unknown.
                Text2.Text = context.Resources.GetStringArray(Resource.Array.PriorityOption)[item.Priority-1] + " Priority";
            }
            else
            {
                Text2.Text = "Unknown";
            }
            // DateText is shown unformatted and may be null for items built by the count
            // constructor.
            Text3.Text = item.DateText;

            return view;
        }
        public TaskItem GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}

/*
 * Binds a list of TaskItem objects to rows of an Android list. The adapter keeps the caller's list
 * rather than a copy, so Count and GetView always read its current contents. GetView reuses a
 * recycled row or inflates TaskItemLayout, sets the fonts and fixed icons, and then fills in the
 * title, status, priority text and completion percentage. Status and priority are 1-based indexes
 * into string arrays, and 0 means Unknown.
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
    class ProjectAdapter : BaseAdapter<TaskItem>
    {

        Activity context;
        List<TaskItem> items;

        public ProjectAdapter(Activity a, List<TaskItem> l)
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

        /// <summary>
        /// Returns the position boxed as a Java object, not the item; use the indexer or
        /// GetItemAtPosition to get the TaskItem.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return position;
        }

        /// <summary>
        /// Ids are plain positions, so the same task gets a different id if earlier items are
        /// removed or inserted.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TaskItem item = items[position];

            // A recycled convertView is reused; otherwise the row is inflated with attachToRoot
            // false, so the list can attach it itself. The cast assumes the layout root is a
            // LinearLayout.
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
            ImageView TaskStatusView = Helper.GetViewFor(view,
            Resource.Id.TaskStatusView) as ImageView;
            ImageView PriorityView = Helper.GetViewFor(view,
            Resource.Id.TaskPriorityIcon) as ImageView;

            Helper.SetFont(Task);
            Helper.SetFont(Text1);
            Helper.SetFont(Text2);
            Helper.SetFont(Text3);

            TaskIconView.SetImageResource(Resource.Drawable.folderclosed_icon);
            TaskStatusView.SetImageResource(Resource.Drawable.folderclosed_icon);

            Button activeButton = view.FindViewById<Button>(Resource.Id.activateButton);
     
            activeButton.SetBackgroundResource(Resource.Drawable.chuchu_icon);
            // Copies the layout width into the height, which makes the button square when the
            // width is a fixed pixel size.
            activeButton.LayoutParameters.Height = activeButton.LayoutParameters.Width;

            // Priority 3 or higher shows busy, exactly 1 shows away, and 0, 2 or negative values
            // show available; for example, Priority 2 shows available.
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
            if(item.status != 0)
            {
                // Status is 1-based, so status 2 reads StatusOption[1]; a negative status or one
                // larger than the array length throws here.
                Text1.Text = context.Resources.GetStringArray(Resource.Array.StatusOption)[item.status-1];
            }
            else
            {
                Text1.Text = "Unknown";
            }

            if (item.Priority != 0)
            {
                // Priority uses the same 1-based lookup: Priority 3 gives PriorityOption[2]
                // followed by " Priority".
                Text2.Text = context.Resources.GetStringArray(Resource.Array.PriorityOption)[item.Priority-1] + " Priority";
            }
            else
            {
                Text2.Text = "Unknown";
            }
            
            // A completion of 75 shows as "75%"; here the third line shows completion, while
            // TaskItemAdapter shows DateText there.
            Text3.Text = item.completion + "%";     

            return view;
        }
        public TaskItem GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}

/*
 * Adapts a list of Comment objects for an Android list view, binding each one into the shared task
 * row layout, where the title and first two text fields get the commentor, the content and the
 * time. The adapter reads straight from the list in its public field, and each bind reuses a
 * recycled row when the list view offers one.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ValvaNex
{
    /// <summary>
    /// Binds Comment rows to TaskItemLayout: commentor, content and time.
    /// </summary>
    class CommentItemAdapter : BaseAdapter<Comment>
    {
        Activity context;
        /// <summary>
        /// The caller's list itself, not a copy, so Count and the rows follow any change made to it
        /// later.
        /// </summary>
        public List<Comment> items;

        public CommentItemAdapter(Activity a, List<Comment> l)
        {
            this.context = a;
            this.items = l;
        }
        /// <summary>
        /// Starts with n empty comments.
        /// </summary>
        public CommentItemAdapter(Activity a, int n)
        {
            this.context = a;
            this.items = new List<Comment>();
            // The n placeholders let the list show n rows before real comments are put into items.
            for (int i = 0; i < n; i++)
            {
                items.Add(new Comment());
            }
        }
        public override Comment this[int position]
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
            Comment item = items[position];
            // A recycled row gets all three of its texts rewritten below, so nothing from the
            // comment it last showed is left on it.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.TaskItemLayout, parent, false);
            Helper.SetFontForAll((ViewGroup)view);

            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskTitle)).Text = item.Commentor;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText1)).Text = item.Content;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText2)).Text = item.Time;
            return view;
        }
    }
}

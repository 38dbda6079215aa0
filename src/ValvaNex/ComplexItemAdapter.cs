/*
 * Adapts ComplexItem objects to the shared task row layout. The title and three text fields take
 * the job title, job time, date label and date. A priority number picks one of three status icons,
 * and the item's Selected flag becomes the row's selected state. Rows are inflated only when the
 * list view has none to recycle. GetItemAtPosition and the indexer both return the item itself,
 * while GetItem and GetItemId return only the position.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ValvaNex
{
    /// <summary>
    /// Binds ComplexItem rows to TaskItemLayout: title, time, date label and date, a priority
    /// icon, and the row's selected state.
    /// </summary>
    class ComplexItemAdapter : BaseAdapter<ComplexItem>
    {
        Activity context;
        /// <summary>
        /// The list is held by reference, so Selected or Priority changes made through it show on
        /// the next bind.
        /// </summary>
        public List<ComplexItem> items;

        public ComplexItemAdapter(Activity a, List<ComplexItem> l)
        {
            this.context = a;
            this.items = l;
        }
        public override ComplexItem this[int position]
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
            ComplexItem item = items[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.TaskItemLayout, parent, false);
            Helper.SetFontForAll((ViewGroup)view);

            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskTitle)).Text = item.JobTitle;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText1)).Text = item.JobTime;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText2)).Text = item.DateTitle;
            ((TextView)Helper.GetViewFor(view, Resource.Id.TaskText3)).Text = item.DateText;

            ImageView priorityView = (ImageView)Helper.GetViewFor(view, Resource.Id.TaskPriorityIcon);
            // Any priority of 3 or more shows busy, exactly 1 shows away, and everything else
            // shows available, including 0, 2 and negative values.
            if (item.Priority >= 3)
            {
                priorityView.SetImageResource(Resource.Drawable.busy);
            }
            else if (item.Priority == 1)
            {
                priorityView.SetImageResource(Resource.Drawable.away);
            }
            else
            {
                priorityView.SetImageResource(Resource.Drawable.available);
            }

            // This is set on every bind, so a recycled row loses the selected state of the item it
            // showed before.
            view.Selected = item.Selected;
            return view;
        }
        /// <summary>
        /// Returns the same item as the indexer, for callers that hold the concrete adapter type.
        /// </summary>
        public ComplexItem GetItemAtPosition(int position)
        {
            return items[position];
        }
    }
}

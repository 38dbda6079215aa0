/*
 * Fills the side menu list from MenuItem entries. Each row gets an icon and two texts. Image is a
 * drawable id, and Title and Text are string resource ids that GetView resolves through the
 * activity each time a row is bound. Recycled rows are reused when the list view offers them.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace ValvaNex
{
    /// <summary>
    /// Binds the side menu rows: icon, and the title and text string resources.
    /// </summary>
    class MenuAdapter : BaseAdapter<MenuItem>
    {
        Activity context;
        /// <summary>
        /// Kept in the order the menu is built, because the activity maps a clicked position back
        /// to its page through a list kept in step with this one.
        /// </summary>
        List<MenuItem> items;

        public MenuAdapter(Activity a, List<MenuItem> l)
        {
            this.context = a;
            this.items = l;
        }
        public override MenuItem this[int position]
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
            MenuItem item = items[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.menu_item, parent, false);
            Helper.SetFontForAll((ViewGroup)view);

            ((ImageView)Helper.GetViewFor(view, Resource.Id.menuIcon)).SetImageResource(item.Image);
            ((TextView)Helper.GetViewFor(view, Resource.Id.menuTitle)).Text = context.GetString(item.Title);
            ((TextView)Helper.GetViewFor(view, Resource.Id.menuText)).Text = context.GetString(item.Text);
            return view;
        }
    }
}

using System;
using System.Linq;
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
    /// <summary>
    /// Spinner adapter over a fixed CompanyInfo array; the item ID is the company ID, not the
    /// position.
    /// </summary>
    class CompanySpinnerAdapter : ArrayAdapter<CompanyInfo>
    {
        Context context;
        CompanyInfo[] comps;

        public CompanySpinnerAdapter(Context con, int rid, CompanyInfo[] a)
            : base(con, rid, a)
        {
            this.context = con;
            this.comps = a;
        }

        /// <summary>
        /// Builds a new TextView on every call and ignores convertView, so no row view is reused.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //Provides the view when the spinner is not expanded. set properties like text, color, etc so it is like the default view.
            TextView view = new TextView(context);

            //replace the default font for all
            Helper.SetFont(view);
            // A dark, opaque background with white text for the closed spinner.
            view.SetBackgroundColor(Color.Argb(255, 19, 19, 24));
            view.SetTextColor(Color.White);
            view.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);

            view.Text = comps[position].companyName;
            return view;
        }
        public override View GetDropDownView(Int32 position, View convertView, ViewGroup parent)
        {
            //Provides the view when expanded, set the properties of the view individually, or copy the type of view from above same as below with a new text item.
            LinearLayout row = new LinearLayout(context);
            // Each dropdown row is as wide as the parent and 60 pixels tall.
            row.LayoutParameters = new AbsListView.LayoutParams(parent.Width, 60);
            row.SetPadding(15, 5, 5, 5);

            TextView view = new TextView(context);
            //replace the default font for all
            Helper.SetFont(view);

            view.SetTextColor(Color.Black);
            view.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
            view.Text = comps[position].companyName;
            row.SetGravity(GravityFlags.CenterVertical);
            row.AddView(view);

            return row;
        }

        public override long GetItemId(int position)
        {
            // The selected item ID is the companyId, so callers get the company directly from the
            // selection.
            return comps[position].companyId;
        }

        public override int Count
        {
            get
            {
                // The count comes from the array given to the constructor.
                return comps.Length;
            }
        }
    }
}

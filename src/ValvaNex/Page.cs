/*
 * Base class for app screens. It holds a root view and the hosting activity, fills the standard
 * tab-bar and action-button widgets, and on loadPage puts its view alone into the activity's main
 * panel. Several members cast the activity to StartUpActivity, so every page must be hosted by
 * one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace ValvaNex
{
	public class Page
	{
		public View view;
		public Activity context;

		public Page (View v, Activity con)
		{
			view = v;
			context = con;
			SetFonts ();
		}
		public void SetDefaultIcon (int icon)
		{
			view.FindViewById<ImageView> (Resource.Id.actionbutton_image).SetImageResource (icon);
		}
		public void SetTabBar (int leftIcon, int rightIcon, string leftBtn, string rightBtn)
		{
			view.FindViewById<ImageView> (Resource.Id.leftBtnIcon).SetImageResource (leftIcon);
			view.FindViewById<ImageView> (Resource.Id.rightBtnIcon).SetImageResource (rightIcon);
			view.FindViewById<TextView> (Resource.Id.leftBtn).Text = leftBtn;
			view.FindViewById<TextView> (Resource.Id.rightBtn).Text = rightBtn;
		}
		public void SetActionButtonDefault (string text)
		{
			Button actionBtn = view.FindViewById<Button> (Resource.Id.actionbutton_text);
			actionBtn.Text = text;
			// Each call attaches another handler, so calling this twice makes a single tap run the
			// action twice.
			actionBtn.Click+= HandleDefaultButtonAction;
		}
		public virtual void HandleDefaultButtonAction (object sender, EventArgs e)
		{
			Helper.msg (context,"Processing...");
		}
		



		public void SetDefaultMenuButton ()
		{
			((StartUpActivity)context).SetMenuToMenuBtn ();
		}
		public void SetBackButtonDefault ()
		{
			DefaultButtonPressed();
		}
		public virtual void DefaultButtonPressed ()
		{
			((StartUpActivity)context).SetMenuToBackBtn();

		}
		/// <summary>
		/// Clears the main panel before adding this view, so only one page is shown at a time. Both
		/// pages here call this first in their overrides.
		/// </summary>
		public virtual void loadPage()
		{
			((StartUpActivity)context).GetMainPanel().RemoveAllViews();
			((StartUpActivity)context).GetMainPanel().AddView(view);
		}
		public void SetFonts()
		{
			Helper.SetFontForAll(view.FindViewById<LinearLayout>(Resource.Id.item_panel));
		}
	}
}

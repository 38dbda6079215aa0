// Stand-in for Android.App: the application, activities, services, dialogs, pickers and notifications, run by the device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute
	{
		public string Theme { get; set; }

		public bool KillAfterRestore { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public bool MainLauncher { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class ServiceAttribute : Attribute { }

	public class Application : Context
	{
		public Application (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

		public static Context Context { get; internal set; }

		public virtual void OnCreate () { }
	}

	public class Service : Context { }

	public class Activity : Context
	{
		internal View Content;
		internal bool Finished;

		public Intent Intent { get; internal set; }

		public LayoutInflater LayoutInflater { get { return new LayoutInflater (this); } }

		public IWindowManager WindowManager { get { return new WindowManager (); } }

		internal void Create () { OnCreate (null); }

		protected virtual void OnCreate (Bundle savedInstanceState) { }

		public void SetContentView (int layoutResId) { SetContentView (LayoutInflater.Inflate (layoutResId, null)); }

		public void SetContentView (View view) { Content = view; }

		public View FindViewById (int id) { return Content == null ? null : Content.FindViewById (id); }

		public T FindViewById<T> (int id) where T : View { return (T)FindViewById (id); }

		public void RunOnUiThread (Action action) { Device.Current.RunOnUiThread (action); }

		public virtual void OnBackPressed () { Finish (); }

		public void Finish () { Device.Current.Finish (this); }
	}

	public class Dialog : Java.Lang.Object
	{
		internal View Content;

		public Dialog (Context context) { Window = new Window (); }

		/// <summary>
		/// This stub ignores the theme, whereas Android's Dialog applies it.
		/// </summary>
		public Dialog (Context context, int theme) : this (context) { }

		public Window Window { get; private set; }

		public void SetContentView (View view) { Content = view; }

		public void Show () { Device.Current.ShowDialog (this); }

		/// <summary>Safe from any thread, as the app's web callbacks call it.</summary>
		public void Dismiss () { Device.Current.DismissDialog (this); }

		internal virtual string Describe () { return ""; }
	}

	public class Window
	{
		/// <summary>
		/// This stub's body is empty, whereas Android resizes the dialog window to the given width
		/// and height.
		/// </summary>
		public void SetLayout (int width, int height) { }
	}

	public class AlertDialog : Dialog
	{
		internal string Title, Message;
		internal readonly string[] ButtonTexts = new string[2];
		internal readonly EventHandler<DialogClickEventArgs>[] Buttons = new EventHandler<DialogClickEventArgs>[2];

		public AlertDialog (Context context) : base (context) { }

		public void SetTitle (string title) { Title = title; }

		public void SetMessage (string message) { Message = message; }

		public void SetButton (string text, EventHandler<DialogClickEventArgs> handler) { ButtonTexts [0] = text; Buttons [0] = handler; }

		public void SetButton2 (string text, EventHandler<DialogClickEventArgs> handler) { ButtonTexts [1] = text; Buttons [1] = handler; }

		/// <summary>Presses button 1 or 2; the dialog closes after its handler, as on a phone.</summary>
		internal void Press (int n)
		{
			if (Buttons [n - 1] != null)
				Buttons [n - 1] (this, new DialogClickEventArgs ());
			Dismiss ();
		}

		internal override string Describe ()
		{
			return string.Format ("alert \"{0}\": \"{1}\" [1: {2}] [2: {3}]", Title, Message, ButtonTexts [0], ButtonTexts [1]);
		}

		public class Builder
		{
			readonly AlertDialog dialog;

			public Builder (Context context) { dialog = new AlertDialog (context); }

			public Builder SetTitle (string title) { dialog.SetTitle (title); return this; }

			public Builder SetMessage (string message) { dialog.SetMessage (message); return this; }

			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton (text, handler); return this; }

			public AlertDialog Create () { return dialog; }

			public AlertDialog Show () { dialog.Show (); return dialog; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		ProgressDialog (Context context) : base (context) { }

		/// <summary>
		/// This stub ignores indeterminate, whereas Android sets the dialog's progress to
		/// indeterminate.
		/// </summary>
		public static ProgressDialog Show (Context context, string title, string message, bool indeterminate = false)
		{
			var dialog = new ProgressDialog (context) { Title = title, Message = message };
			dialog.Show ();
			return dialog;
		}

		internal override string Describe () { return "progress \"" + Message + "\""; }
	}

	public class DatePickerDialog : Dialog
	{
		readonly EventHandler<DateSetEventArgs> callback;
		readonly DateTime initial;

		public DatePickerDialog (Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base (context)
		{
			callback = callBack;
			initial = new DateTime (year, monthOfYear + 1, dayOfMonth);
		}

		/// <summary>Sets the picker and presses its OK.</summary>
		internal void Set (DateTime date)
		{
			Dismiss ();
			callback (this, new DateSetEventArgs (date));
		}

		internal override string Describe () { return "date picker " + initial.ToString ("yyyy-MM-dd"); }

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs (DateTime date) { Date = date; }

			public DateTime Date { get; private set; }
		}
	}

	public class TimePickerDialog : Dialog
	{
		readonly EventHandler<TimeSetEventArgs> callback;
		readonly int hour, minute;

		/// <summary>
		/// This stub ignores is24HourView, whereas Android uses it to choose a 24-hour or AM/PM
		/// clock.
		/// </summary>
		public TimePickerDialog (Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base (context)
		{
			callback = callBack;
			hour = hourOfDay;
			this.minute = minute;
		}

		internal void Set (int hourOfDay, int minute)
		{
			Dismiss ();
			callback (this, new TimeSetEventArgs (hourOfDay, minute));
		}

		internal override string Describe () { return string.Format ("time picker {0}:{1:00}", hour, minute); }

		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs (int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }

			public int HourOfDay { get; private set; }

			public int Minute { get; private set; }
		}
	}

	[Flags]
	public enum NotificationFlags { AutoCancel = 16 }

	[Flags]
	public enum NotificationDefaults { Lights = 4 }

	public enum PendingIntentFlags { CancelCurrent = 0x10000000 }

	public class PendingIntent : Java.Lang.Object
	{
		internal Intent Intent;

		/// <summary>
		/// This stub ignores requestCode and flags, whereas Android uses them to match and, with
		/// CancelCurrent, replace an existing pending intent.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return new PendingIntent { Intent = intent };
		}
	}

	public class Notification : Java.Lang.Object
	{
		internal string Title, Text;
		internal PendingIntent ContentIntent;

		/// <summary>
		/// This stub drops tickerText, whereas Android keeps it as the notification's ticker.
		/// </summary>
		public Notification (int icon, string tickerText) { Icon = icon; }

		public int Icon { get; set; }

		public NotificationFlags Flags { get; set; }

		public NotificationDefaults Defaults { get; set; }

		public Android.Net.Uri Sound { get; set; }

		public long[] Vibrate { get; set; }

		public void SetLatestEventInfo (Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			Title = contentTitle;
			Text = contentText;
			ContentIntent = contentIntent;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		/// <summary>
		/// This stub ignores id, whereas Android replaces an already posted notification that has
		/// the same id.
		/// </summary>
		public void Notify (int id, Notification notification) { Device.Current.Notify (notification); }
	}
}

namespace Android.Media
{
	public enum RingtoneType { Notification = 2 }

	public static class RingtoneManager
	{
		public static Android.Net.Uri GetDefaultUri (RingtoneType type) { return new Android.Net.Uri ("content://settings/system/notification_sound"); }
	}
}

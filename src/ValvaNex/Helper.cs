using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using QuavaRia;
using AppointmentDrawingAttributes = Resco.Controls.Calendar.AppointmentDrawingAttributes;

namespace ValvaNex
{
	/// <summary>
	/// Shared helpers: the local database, toasts, alerts, the progress dialog, fonts and the
	/// signed-in user.
	/// </summary>
	public static class Helper
	{
		public static DBImpl db;
		public static int TASK_MENU_LEVEL;
		public static CultureInfo culture = new CultureInfo("en-GB");
		static ProgressDialog progress;

		public static AppointmentDrawingAttributes GroupAColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 41, 128, 185), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupBColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 39, 174, 96), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupCColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 192, 57, 43), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupDColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 142, 68, 173), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupEColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 211, 84, 0), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupFColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 22, 160, 133), TextColor = Color.White };
		public static AppointmentDrawingAttributes GroupGColors = new AppointmentDrawingAttributes { BackgroundColor = Color.Argb(255, 127, 140, 141), TextColor = Color.White };

		public static void SetupDatabase()
		{
			db = new DBImpl(System.IO.Path.Combine(Application.Context.FilesDir.AbsolutePath, "localuser.db"));
		}

		public static void msg(Activity a, string text)
		{
			a.RunOnUiThread(() => Toast.MakeText(a, text, ToastLength.Short).Show());
		}

		public static void Alert(Activity a, string title, string message)
		{
			a.RunOnUiThread(() => new AlertDialog.Builder(a).SetTitle(title).SetMessage(message).SetPositiveButton("OK", delegate { }).Show());
		}

		/// <summary>
		/// Shows the one progress dialog, closing any that is still open.
		/// </summary>
		public static void Processing(Activity a, string text)
		{
			Finish();
			progress = ProgressDialog.Show(a, string.Empty, text);
		}

		/// <summary>
		/// Closes the progress dialog if one is open; Dismiss may be called from any thread.
		/// </summary>
		public static void Finish()
		{
			ProgressDialog p = progress;
			progress = null;
			if (p != null)
				p.Dismiss();
		}

		public static void SetFont(TextView t)
		{
			t.Typeface = MainApplication.customFont;
		}

		/// <summary>
		/// Sets the custom font on every TextView under the group; a null group is ignored.
		/// </summary>
		public static void SetFontForAll(ViewGroup g)
		{
			if (g == null)
				return;
			for (int i = 0; i < g.ChildCount; i++)
			{
				View v = g.GetChildAt(i);
				if (v is TextView)
					SetFont((TextView)v);
				else if (v is ViewGroup)
					SetFontForAll((ViewGroup)v);
			}
		}

		public static void SetDivider(ListView lv)
		{
			lv.Divider = new ColorDrawable(Color.Argb(255, 60, 60, 60));
			lv.DividerHeight = 1;
		}

		public static View GetViewFor(View row, int id)
		{
			return row.FindViewById(id);
		}

		/// <summary>
		/// Reads the service's "/Date(ms+zzzz)/" form, quoted or not and with or without the
		/// backslash escapes. The milliseconds count from 1970 UTC; the result is local time.
		/// </summary>
		public static DateTime ConvertJsonStringToDateTime(string s)
		{
			long ms = long.Parse(Regex.Match(s, @"Date\((-?\d+)").Groups[1].Value);
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ms).ToLocalTime();
		}

		/// <summary>
		/// Stores the signed-in user with the current permissions and makes it the session.
		/// </summary>
		public static void LoginUser(int id, string email, string encodedToken, string server)
		{
			db.InsertUser(id, email, encodedToken, server, MainApplication.permission);
			MainApplication.systemUserId = id;
			MainApplication.systemAccessToken = encodedToken;
			MainApplication.user = email;
			MainApplication.serverAddr = WebServices.ServiceUrl(server);
		}

		public static bool LogOutUser()
		{
			return db.UserLogout();
		}
	}
}

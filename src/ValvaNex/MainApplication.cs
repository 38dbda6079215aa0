/*
 * Loads a bundled typeface, runs database setup and creates a permission object when the process
 * starts, and keeps session values in static properties for the whole process.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace ValvaNex
{
	[Application(Theme = "@android:style/Theme.NoTitleBar", KillAfterRestore = false)]
	public class MainApplication : Application
	{
		/// <summary>
		/// Xamarin.Android needs this handle-and-ownership constructor to wrap the Java-side
		/// application instance.
		/// </summary>
		public MainApplication (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		/// <summary>
		/// Until set, these statics hold null, or zero for systemUserId.
		/// </summary>
		public static Typeface customFont { get; set; }
		public static string systemAccessToken { get; set; }
		public static int systemUserId { get; set; }
		public static string user { get; set; }
		public static string serverAddr{ get; set; }
		public static string deviceToken{ get; set; }
		public static UserPermission permission { get; set; }
		public static Android.Content.Context baseContext { get; set; }

		public override void OnCreate ()
		{
			base.OnCreate ();

			customFont = Typeface.CreateFromAsset (Resources.Assets, "Collator.otf");

			Helper.SetupDatabase ();
            
			permission = new UserPermission ();
		}
	}
}

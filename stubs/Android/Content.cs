// Stand-in for Android.Content, Android.OS, Android.Net and Android.Util: contexts, intents, preferences and system services, backed by the device.
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000 }

	public class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		public const string ConnectivityService = "connectivity";

		public Res.Resources Resources { get { return Device.Current.Resources; } }

		public string PackageName { get { return Device.Current.PackageName; } }

		public Java.IO.File FilesDir { get { return new Java.IO.File (Device.Current.DataFolder); } }

		/// <summary>
		/// Only these two names give a manager here; any other name, including ones a phone serves
		/// such as the window or alarm service, gives null.
		/// </summary>
		public Java.Lang.Object GetSystemService (string name)
		{
			if (name == ConnectivityService)
				return new Android.Net.ConnectivityManager ();
			return name == NotificationService ? new NotificationManager () : null;
		}

		/// <summary>
		/// The mode is ignored and the preferences live only in the device's memory, so they are
		/// lost when the process ends, where Android keeps them in a file.
		/// </summary>
		public ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			ISharedPreferences prefs;
			if (!Device.Current.Preferences.TryGetValue (name, out prefs))
				Device.Current.Preferences [name] = prefs = new SharedPreferences ();
			return prefs;
		}

		public string GetString (int resId)
		{
			return Resources.GetString (resId);
		}

		public void StartActivity (Intent intent)
		{
			Device.Current.StartActivity (intent);
		}

		public void StartActivity (Type type)
		{
			StartActivity (new Intent (this, type));
		}
	}

	public class Intent : Java.Lang.Object
	{
		public Intent (Context context, Type type) { Type = type; Extras = new Android.OS.Bundle (); }

		public Type Type { get; private set; }

		public Android.OS.Bundle Extras { get; private set; }

		public Intent PutExtra (string name, bool value) { Extras.Values [name] = value; return this; }

		public Intent PutExtra (string name, string value) { Extras.Values [name] = value; return this; }

		/// <summary>
		/// The flags are dropped, unlike Android, which stores them on the intent and applies them
		/// when the activity starts.
		/// </summary>
		public Intent AddFlags (ActivityFlags flags) { return this; }

		public bool GetBooleanExtra (string name, bool defaultValue)
		{
			object value;
			// A stored value of another type throws InvalidCastException here, where Android
			// returns the default.
			return Extras.Values.TryGetValue (name, out value) ? (bool)value : defaultValue;
		}

		public string GetStringExtra (string name)
		{
			object value;
			return Extras.Values.TryGetValue (name, out value) ? value as string : null;
		}
	}

	public class DialogClickEventArgs : EventArgs { }

	public interface ISharedPreferences
	{
		ISharedPreferencesEditor Edit ();

		string GetString (string key, string defValue);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString (string key, string value);

		bool Commit ();
	}

	class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string> ();
		readonly Dictionary<string, string> pending = new Dictionary<string, string> ();

		public ISharedPreferencesEditor Edit () { return this; }

		public string GetString (string key, string defValue)
		{
			string value;
			return values.TryGetValue (key, out value) ? value : defValue;
		}

		public ISharedPreferencesEditor PutString (string key, string value) { pending [key] = value; return this; }

		public bool Commit ()
		{
			foreach (var p in pending)
				values [p.Key] = p.Value;
			pending.Clear ();
			return true;
		}
	}

	public class BroadcastReceiver : Java.Lang.Object { }

	[AttributeUsage (AttributeTargets.Class)]
	public class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { }

		public string[] Categories { get; set; }
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		internal Resources (Device device) { this.device = device; }

		readonly Device device;

		public AssetManager Assets { get { return new AssetManager (System.IO.Path.Combine (device.AppFolder, "Assets")); } }

		public string[] GetStringArray (int id) { return device.StringArrays [device.ResourceName (id)].ToArray (); }

		public string GetString (int id) { return device.Strings [device.ResourceName (id)]; }
	}

	public class AssetManager
	{
		internal AssetManager (string folder) { Folder = folder; }

		internal string Folder { get; private set; }
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object> ();

		public Java.Lang.Object Get (string key)
		{
			object value;
			return Values.TryGetValue (key, out value) ? new Java.Lang.Object { Value = value } : null;
		}
	}

	public static class Build
	{
		public static string Model { get { return "Roster Device"; } }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		internal Uri (string value) { Value = value; }
	}

	public class NetworkInfo : Java.Lang.Object { }

	public class ConnectivityManager : Java.Lang.Object
	{
		/// <summary>null while the device is offline.</summary>
		public NetworkInfo ActiveNetworkInfo { get { return Device.Current.Online ? new NetworkInfo () : null; } }
	}
}

namespace Android.Util
{
	public enum ComplexUnitType { Px, Dip, Sp }

	public class DisplayMetrics
	{
		public int WidthPixels { get; set; }

		public int HeightPixels { get; set; }
	}

	public static class Log
	{
		public static void Verbose (string tag, string msg) { Device.Current.Log ("V/" + tag + ": " + msg); }

		public static void Info (string tag, string msg) { Device.Current.Log ("I/" + tag + ": " + msg); }

		public static void Warn (string tag, string msg) { Device.Current.Log ("W/" + tag + ": " + msg); }

		public static void Error (string tag, string msg) { Device.Current.Log ("E/" + tag + ": " + msg); }
	}
}

// Stand-in for the phone: runs the app's [Application] and launcher activity, keeps its activities, dialogs, toasts,
// notifications, preferences and network state, and takes a person's commands, one a line, on standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
	public class Device
	{
		public static Device Current { get; private set; }

		/// <summary>Device commands that the other stand-ins add (push); each takes the rest of the line.</summary>
		public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>> ();

		internal readonly Dictionary<string, string> Strings = new Dictionary<string, string> ();
		internal readonly Dictionary<string, List<string>> StringArrays = new Dictionary<string, List<string>> ();
		internal readonly Dictionary<string, ISharedPreferences> Preferences = new Dictionary<string, ISharedPreferences> ();
		internal readonly List<Activity> Activities = new List<Activity> ();
		internal readonly List<Dialog> Dialogs = new List<Dialog> ();
		readonly Dictionary<int, string> names = new Dictionary<int, string> ();
		readonly Dictionary<string, int> ids = new Dictionary<string, int> ();
		readonly List<string> messages = new List<string> ();
		readonly List<Notification> notifications = new List<Notification> ();
		readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action> ();
		readonly Thread uiThread = Thread.CurrentThread;

		/// <summary>Loads the app from its folder, keeps its data in dataFolder, creates its application and starts its launcher.</summary>
		public Device (string appPath, string dataFolder)
		{
			Current = this;
			Online = true;
			AppFolder = Path.GetDirectoryName (Path.GetFullPath (appPath));
			DataFolder = Directory.CreateDirectory (dataFolder).FullName;
			Resources = new Android.Content.Res.Resources (this);
			var app = Assembly.LoadFrom (appPath);
			var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute> ();
			foreach (var kind in app.GetType (designer.FullName).GetNestedTypes ())
				foreach (var field in kind.GetFields ()) {
					names [(int)field.GetValue (null)] = field.Name;
					ids [kind.Name + "/" + field.Name] = (int)field.GetValue (null);
				}
			foreach (var file in Directory.GetFiles (Path.Combine (AppFolder, "Resources", "values"), "*.xml"))
				foreach (var e in XDocument.Load (file).Root.Elements ()) {
					if (e.Name == "string")
						Strings [(string)e.Attribute ("name")] = e.Value;
					else if (e.Name == "string-array")
						StringArrays [(string)e.Attribute ("name")] = e.Elements ("item").Select (i => i.Value).ToList ();
				}
			PackageName = (string)XDocument.Load (Path.Combine (AppFolder, "Properties", "AndroidManifest.xml")).Root.Attribute ("package");
			Types = app.GetTypes ();
			var application = (Application)Activator.CreateInstance (Types.First (t => t.IsDefined (typeof (ApplicationAttribute))), IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			Application.Context = application;
			application.OnCreate ();
			StartActivity (new Intent (application, Types.First (t => t.GetCustomAttributes<ActivityAttribute> ().Any (a => a.MainLauncher))));
			Settle ();
		}

		public string AppFolder { get; private set; }

		public string DataFolder { get; private set; }

		public string PackageName { get; private set; }

		/// <summary>The app's types, where the other stand-ins find the classes Android would create.</summary>
		public Type[] Types { get; private set; }

		public bool Online { get; set; }

		/// <summary>False once the app's last activity finished.</summary>
		public bool Running { get { return Activities.Count > 0; } }

		internal Android.Content.Res.Resources Resources { get; private set; }

		public Activity Activity { get { return Activities.LastOrDefault (); } }

		internal string ResourceName (int id) { return names [id]; }

		internal int ResourceId (string kind, string name) { return ids [kind + "/" + name]; }

		/// <summary>
		/// Off the UI thread the action only waits in the queue until Settle runs it, after the
		/// device starts or a command finishes, whereas Android's main looper runs posted work
		/// continuously.
		/// </summary>
		public void RunOnUiThread (Action action)
		{
			if (Thread.CurrentThread == uiThread)
				action ();
			else
				queue.Enqueue (action);
		}

		/// <summary>
		/// Called on the UI thread, this creates the activity and runs its Create before returning,
		/// unlike Android, where startActivity returns first and the new activity is created later.
		/// </summary>
		internal void StartActivity (Intent intent)
		{
			RunOnUiThread (() => {
				var activity = (Activity)Activator.CreateInstance (intent.Type);
				activity.Intent = intent;
				Activities.Add (activity);
				activity.Create ();
			});
		}

		internal void Finish (Activity activity)
		{
			RunOnUiThread (() => Activities.Remove (activity));
		}

		internal void ShowDialog (Dialog dialog)
		{
			lock (Dialogs)
				if (!Dialogs.Contains (dialog))
					Dialogs.Add (dialog);
		}

		internal void DismissDialog (Dialog dialog)
		{
			lock (Dialogs)
				Dialogs.Remove (dialog);
		}

		internal void Toast (string text)
		{
			lock (messages)
				messages.Add ("toast: " + text);
		}

		internal void Notify (Notification notification)
		{
			lock (messages) {
				notifications.Add (notification);
				messages.Add (string.Format ("notification: @{0} {1}: {2}", ResourceName (notification.Icon), notification.Title, notification.Text.Trim ()));
			}
		}

		internal void Log (string line) { Console.WriteLine (line); }

		/// <summary>Runs the UI queue and waits, 10 seconds at most, while a progress dialog is open or the queue is busy.</summary>
		void Settle ()
		{
			var end = DateTime.Now.AddSeconds (10);
			var quiet = DateTime.Now;
			while (DateTime.Now < end) {
				Action action;
				bool busy = false;
				while (queue.TryDequeue (out action)) {
					action ();
					busy = true;
				}
				lock (Dialogs)
					busy |= Dialogs.OfType<ProgressDialog> ().Any ();
				if (busy)
					quiet = DateTime.Now;
				else if ((DateTime.Now - quiet).TotalMilliseconds > 150)
					return;
				Thread.Sleep (5);
			}
		}

		Dialog TopDialog ()
		{
			lock (Dialogs)
				return Dialogs.LastOrDefault (d => !(d is ProgressDialog));
		}

		static IEnumerable<View> Visible (View view)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			var group = view as ViewGroup;
			if (group != null)
				foreach (var child in group.Children.ToList ())
					foreach (var v in Visible (child))
						yield return v;
		}

		IEnumerable<View> VisibleViews ()
		{
			var top = TopDialog ();
			return (top != null ? Visible (top.Content) : Enumerable.Empty<View> ()).Concat (Visible (Activity == null ? null : Activity.Content));
		}

		/// <summary>The first visible view with that id name, in an open dialog first; PARENT/ID looks inside PARENT.</summary>
		View Find (string idName)
		{
			IEnumerable<View> views = VisibleViews ().ToList ();
			View view = null;
			foreach (var name in idName.Split ('/')) {
				int id;
				if (!ids.TryGetValue ("Id/" + name, out id) || (view = views.FirstOrDefault (v => v.Id == id)) == null)
					throw new ArgumentException ("no visible view " + idName);
				views = Visible (view);
			}
			return view;
		}

		/// <summary>One list row or spinner item on a line: the texts and images of its views.</summary>
		internal static string Row (View row)
		{
			var parts = Visible (row).Where (v => !(v is ViewGroup)).Select (v => v.Describe ()).Where (s => s != "" && s != "\"\"");
			return string.Join (" | ", parts).Replace ("\n", " ") + (row.Selected ? " selected" : "");
		}

		/// <summary>The screen: the activity's visible views, the open dialogs, then the toasts and notifications since the last show.</summary>
		public string Show ()
		{
			var screen = new StringBuilder ();
			if (Activity != null) {
				screen.AppendLine ("== " + Activity.GetType ().Name);
				Print (screen, Activity.Content, 0);
			}
			lock (Dialogs)
				foreach (var dialog in Dialogs) {
					screen.AppendLine ("== dialog " + dialog.Describe ());
					Print (screen, dialog.Content, 0);
				}
			lock (messages) {
				foreach (var m in messages)
					screen.AppendLine (m);
				messages.Clear ();
			}
			return screen.ToString ();
		}

		void Print (StringBuilder screen, View view, int depth)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				return;
			var state = view.Describe ();
			if (view.Id != 0 || state != "") {
				var indent = new string (' ', 2 * depth);
				var head = indent + view.GetType ().Name + (view.Id != 0 ? "#" + ResourceName (view.Id) : "");
				screen.AppendLine ((head + " " + state.Replace ("\n", "\n" + indent + "  ")).TrimEnd ());
				depth++;
			}
			var group = view as ViewGroup;
			if (group != null && !(view is AdapterView))
				foreach (var child in group.Children.ToList ())
					Print (screen, child, depth);
		}

		/// <summary>Runs one command line and answers what it prints.</summary>
		public string Exec (string line)
		{
			var words = line.Trim ().Split (new [] { ' ' }, 3);
			string verb = words [0], arg = words.Length > 1 ? words [1] : "", rest = line.Trim ().Length > verb.Length ? line.Trim ().Substring (verb.Length + 1) : "";
			string output = "";
			try {
				switch (verb) {
				case "": break;
				case "show": output = Show (); break;
				case "type": ((TextView)Find (arg)).Text = words.Length > 2 ? words [2] : ""; break;
				case "tap": Find (arg).Tap (); break;
				case "item": ((ListView)Find (arg)).ClickItem (int.Parse (words [2])); break;
				case "select": ((Spinner)Find (arg)).SetSelection (int.Parse (words [2])); break;
				case "seek": ((ProgressBar)Find (arg)).Progress = int.Parse (words [2]); break;
				case "date": ((DatePickerDialog)TopDialog ()).Set (DateTime.ParseExact (arg, "yyyy-MM-dd", null)); break;
				case "time": ((TimePickerDialog)TopDialog ()).Set (int.Parse (arg.Split (':') [0]), int.Parse (arg.Split (':') [1])); break;
				case "button": ((AlertDialog)TopDialog ()).Press (int.Parse (arg)); break;
				case "back":
					if (TopDialog () != null)
						TopDialog ().Dismiss ();
					else
						Activity.OnBackPressed ();
					break;
				case "network": Online = arg == "on"; break;
				case "notification": StartActivity (notifications.Last ().ContentIntent.Intent); break;
				default:
					if (!VisibleViews ().ToList ().Any (v => v.Command (verb, rest))) {
						if (!Commands.ContainsKey (verb))
							throw new ArgumentException ("unknown command " + verb);
						Commands [verb] (rest);
					}
					break;
				}
				Settle ();
			} catch (Exception e) {
				output += "error: " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n";
			}
			return output;
		}

		/// <summary>Android.exe APP.dll [data folder]: runs the app and reads commands from standard input until it ends.</summary>
		public static int Main (string[] args)
		{
			var device = new Device (args [0], args.Length > 1 ? args [1] : "data");
			Console.Write (device.Show ());
			string line;
			while (device.Running && (line = Console.ReadLine ()) != null)
				Console.Write (device.Exec (line));
			return 0;
		}
	}
}

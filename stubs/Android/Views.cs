// Stand-in for Android.Views: the view tree, touch and click, layout parameters, the inflater and surfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MotionEventActions { Down = 0, Up = 1 }

	[Flags]
	public enum GravityFlags { CenterVertical = 16 }

	public enum SurfaceType { PushBuffers = 3 }

	public class MotionEvent
	{
		internal MotionEvent (MotionEventActions action) { Action = action; }

		public MotionEventActions Action { get; private set; }
	}

	public partial class View : Java.Lang.Object
	{
		public View (Context context) { Context = context; }

		public Context Context { get; private set; }

		public int Id { get; set; }

		public ViewGroup Parent { get; internal set; }

		public ViewStates Visibility { get; set; }

		public bool Selected { get; set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		/// <summary>
		/// A layout width of zero or more is returned as it stands, and match or wrap content gives
		/// 1080, while Android returns the width measured by layout, which is 0 before layout.
		/// </summary>
		public int Width { get { return LayoutParameters == null || LayoutParameters.Width < 0 ? 1080 : LayoutParameters.Width; } }

		internal int Background;

		public event EventHandler Click;

		public event EventHandler<TouchEventArgs> Touch;

		public virtual View FindViewById (int id) { return Id == id ? this : null; }

		public T FindViewById<T> (int id) where T : View { return (T)FindViewById (id); }

		public void SetBackgroundResource (int resid) { Background = resid; }

		/// <summary>
		/// Does nothing here; unlike Android, the colour is not kept.
		/// </summary>
		public void SetBackgroundColor (Android.Graphics.Color color) { }

		public void SetPadding (int left, int top, int right, int bottom) { }

		/// <summary>A tap: touch Down and Up, then the click unless a touch handler took the touch.</summary>
		internal virtual void Tap ()
		{
			if (Touch != null) {
				Touch (this, new TouchEventArgs (new MotionEvent (MotionEventActions.Down)));
				Touch (this, new TouchEventArgs (new MotionEvent (MotionEventActions.Up)));
				return;
			}
			OnClick ();
		}

		internal virtual void OnClick ()
		{
			if (Click != null)
				Click (this, EventArgs.Empty);
		}

		/// <summary>What the device's show prints for this view after its kind and id; empty for nothing.</summary>
		public virtual string Describe () { return Selected ? "selected" : ""; }

		/// <summary>A device command that this view answers (the calendars' day and appointment); false when it doesn't.</summary>
		public virtual bool Command (string verb, string argument) { return false; }

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs (MotionEvent e) { Event = e; }

			public MotionEvent Event { get; private set; }
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }

		public int ChildCount { get { return Children.Count; } }

		public View GetChildAt (int index) { return Children [index]; }

		public override View FindViewById (int id)
		{
			if (Id == id)
				return this;
			foreach (var child in Children) {
				var found = child.FindViewById (id);
				if (found != null)
					return found;
			}
			return null;
		}

		public void AddView (View child) { AddView (child, child.LayoutParameters); }

		public void AddView (View child, LayoutParams parameters)
		{
			if (child.Parent != null)
				throw new InvalidOperationException ("The specified child already has a parent.");
			child.LayoutParameters = parameters;
			child.Parent = this;
			Children.Add (child);
			child.Attached ();
		}

		public void RemoveView (View child)
		{
			if (Children.Contains (child))
				RemoveViewAt (Children.IndexOf (child));
		}

		public void RemoveViewAt (int index)
		{
			var child = Children [index];
			Children.RemoveAt (index);
			child.Parent = null;
			child.Detached ();
		}

		public void RemoveAllViews ()
		{
			while (Children.Count > 0)
				RemoveViewAt (0);
		}

		public void BringChildToFront (View child)
		{
			if (Children.Remove (child))
				Children.Add (child);
		}

		public class LayoutParams
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams (int width, int height) { Width = width; Height = height; }

			public int Width { get; set; }

			public int Height { get; set; }
		}
	}

	public partial class View
	{
		internal virtual void Attached () { }

		internal virtual void Detached () { }
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceCreated (ISurfaceHolder holder);

		void SurfaceChanged (ISurfaceHolder holder, Android.Graphics.Format format, int width, int height);

		void SurfaceDestroyed (ISurfaceHolder holder);
	}

	public interface ISurfaceHolder
	{
		void AddCallback (ISurfaceHolderCallback callback);

		void SetType (SurfaceType type);
	}

	/// <summary>Its holder calls SurfaceCreated and SurfaceChanged when the view is added to a parent, SurfaceDestroyed when it is removed.</summary>
	public class SurfaceView : View, ISurfaceHolder
	{
		readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback> ();

		public SurfaceView (Context context) : base (context) { }

		public ISurfaceHolder Holder { get { return this; } }

		public void AddCallback (ISurfaceHolderCallback callback) { callbacks.Add (callback); }

		public void SetType (SurfaceType type) { }

		internal override void Attached ()
		{
			foreach (var c in callbacks.ToList ()) {
				c.SurfaceCreated (this);
				// The size passed is always 480 by 640 and the format Rgb565, whatever the view's
				// layout, where Android passes the surface's real format and size.
				c.SurfaceChanged (this, Android.Graphics.Format.Rgb565, 480, 640);
			}
		}

		internal override void Detached ()
		{
			foreach (var c in callbacks.ToList ())
				c.SurfaceDestroyed (this);
		}

		public override string Describe () { return "camera preview"; }
	}

	public interface IWindowManager
	{
		Display DefaultDisplay { get; }
	}

	class WindowManager : IWindowManager
	{
		public Display DefaultDisplay { get { return new Display (); } }
	}

	public class Display
	{
		/// <summary>A fixed phone screen.</summary>
		public void GetMetrics (Android.Util.DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = 1080;
			outMetrics.HeightPixels = 1920;
		}
	}

	/// <summary>Inflates the app's layout XML, copied next to the app, into views.</summary>
	public class LayoutInflater
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
		readonly Context context;

		internal LayoutInflater (Context context) { this.context = context; }

		public View Inflate (int resource, ViewGroup root) { return Inflate (resource, root, root != null); }

		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var device = Device.Current;
			var path = Path.Combine (device.AppFolder, "Resources", "layout", device.ResourceName (resource) + ".xml");
			var view = Create (XDocument.Load (path).Root);
			if (root != null && attachToRoot) {
				root.AddView (view);
				return root;
			}
			return view;
		}

		View Create (XElement e)
		{
			var device = Device.Current;
			View view;
			switch (e.Name.LocalName) {
			case "LinearLayout": view = new LinearLayout (context); break;
			case "FrameLayout": view = new FrameLayout (context); break;
			case "TextView": view = new TextView (context); break;
			case "EditText": view = new EditText (context); break;
			case "Button": view = new Button (context); break;
			case "CheckBox": view = new CheckBox (context); break;
			case "ImageView": view = new ImageView (context); break;
			case "ListView": view = new ListView (context); break;
			case "Spinner": view = new Spinner (context); break;
			case "SeekBar": view = new SeekBar (context); break;
			case "ProgressBar": view = new ProgressBar (context); break;
			// An element with any other name becomes a plain View, where Android would inflate the
			// named class or throw an InflateException.
			default: view = new View (context); break;
			}
			Func<string, string> attr = name => (string)e.Attribute (android + name);
			if (attr ("id") != null)
				view.Id = device.ResourceId ("Id", attr ("id").Substring (attr ("id").IndexOf ('/') + 1));
			view.LayoutParameters = new ViewGroup.LayoutParams (Size (attr ("layout_width")), Size (attr ("layout_height")));
			if (attr ("visibility") == "gone")
				view.Visibility = ViewStates.Gone;
			else if (attr ("visibility") == "invisible")
				view.Visibility = ViewStates.Invisible;
			var text = attr ("text");
			if (text != null && view is TextView)
				((TextView)view).Text = text.StartsWith ("@string/") ? device.Strings [text.Substring (8)] : text;
			if (attr ("src") != null && view is ImageView)
				((ImageView)view).SetImageResource (device.ResourceId ("Drawable", attr ("src").Substring (10)));
			if (attr ("max") != null && view is ProgressBar)
				((ProgressBar)view).Max = int.Parse (attr ("max"));
			foreach (var child in e.Elements ())
				((ViewGroup)view).AddView (Create (child));
			return view;
		}

		static int Size (string value)
		{
			if (value == "match_parent" || value == "fill_parent")
				return ViewGroup.LayoutParams.MatchParent;
			if (value == null || value == "wrap_content")
				return ViewGroup.LayoutParams.WrapContent;
			// The leading digits are taken as pixels and the unit is ignored, so 48dp gives 48,
			// where Android scales dp and sp by the screen density.
			return int.Parse (new string (value.TakeWhile (char.IsDigit).ToArray ()));
		}
	}
}

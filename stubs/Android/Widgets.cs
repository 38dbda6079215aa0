// Stand-in for Android.Widget: text, buttons, images, bars, layouts, lists, spinners, adapters and toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView (Context context) : base (context) { Text = ""; }

		public string Text { get; set; }

		public Typeface Typeface { get; set; }

		public Android.Text.Method.IMovementMethod MovementMethod { get; set; }

		/// <summary>
		/// Only the plain string is kept, and the buffer type is ignored; Android keeps the
		/// character sequence with its spans in a buffer of the given type.
		/// </summary>
		public void SetText (Java.Lang.ICharSequence text, BufferType type) { Text = text.ToString (); }

		/// <summary>
		/// The colour is ignored in this stub; Android redraws the text in the given colour.
		/// </summary>
		public void SetTextColor (Color color) { }

		/// <summary>
		/// The unit and size are ignored in this stub; Android converts the size by the unit and
		/// resizes the text.
		/// </summary>
		public void SetTextSize (Android.Util.ComplexUnitType unit, float size) { }

		public override string Describe () { return ("\"" + Text + "\" " + base.Describe ()).Trim (); }

		public enum BufferType { Normal, Spannable, Editable }
	}

	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
	}

	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
	}

	public class CheckBox : Button
	{
		public CheckBox (Context context) : base (context) { }

		public bool Checked { get; set; }

		internal override void OnClick ()
		{
			Checked = !Checked;
			base.OnClick ();
		}

		public override string Describe () { return (Checked ? "[x] " : "[ ] ") + base.Describe (); }
	}

	public class ImageView : View
	{
		int resource;
		Bitmap bitmap;

		public ImageView (Context context) : base (context) { }

		public void SetImageResource (int resId) { resource = resId; bitmap = null; }

		public void SetImageBitmap (Bitmap bm) { bitmap = bm; resource = 0; }

		public override string Describe ()
		{
			var image = bitmap != null ? "bitmap " + bitmap.Width + "x" + bitmap.Height : resource != 0 ? "@" + Device.Current.ResourceName (resource) : "";
			return (image + " " + base.Describe ()).Trim ();
		}
	}

	public class ProgressBar : View
	{
		int progress, max = 100;

		public ProgressBar (Context context) : base (context) { }

		public int Max {
			get { return max; }
			set { max = value; if (progress > max) Progress = max; }
		}

		public int Progress {
			get { return progress; }
			set {
				int p = Math.Max (0, Math.Min (value, max));
				if (p == progress)
					return;
				progress = p;
				OnProgressChanged ();
			}
		}

		internal virtual void OnProgressChanged () { }

		public override string Describe () { return progress + "/" + max; }
	}

	public class SeekBar : ProgressBar
	{
		public SeekBar (Context context) : base (context) { }

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		internal override void OnProgressChanged ()
		{
			if (ProgressChanged != null)
				ProgressChanged (this, new ProgressChangedEventArgs (Progress));
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			/// <summary>
			/// Only the progress is carried; Xamarin's arguments also give the SeekBar and whether
			/// the user made the change.
			/// </summary>
			public ProgressChangedEventArgs (int progress) { Progress = progress; }

			public int Progress { get; private set; }
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }

		/// <summary>
		/// The gravity is ignored in this stub; Android uses it to place the children inside the
		/// layout.
		/// </summary>
		public void SetGravity (GravityFlags gravity) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
	}

	public class AbsListView : ViewGroup
	{
		public AbsListView (Context context) : base (context) { }

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
		}
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView (Context context) : base (context) { }

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }

			public View View { get; private set; }

			public int Position { get; private set; }

			public long Id { get; private set; }
		}
	}

	/// <summary>Its rows come from the adapter's GetView.</summary>
	public class ListView : AdapterView
	{
		public ListView (Context context) : base (context) { }

		public IListAdapter Adapter { get; set; }

		public Android.Graphics.Drawables.Drawable Divider { get; set; }

		public int DividerHeight { get; set; }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		internal void ClickItem (int position)
		{
			var row = Adapter.GetView (position, null, this);
			if (ItemClick != null)
				ItemClick (this, new ItemClickEventArgs (this, row, position, Adapter.GetItemId (position)));
		}

		public override string Describe ()
		{
			if (Adapter == null)
				return "";
			var rows = Enumerable.Range (0, Adapter.Count).Select (i => "[" + i + "] " + Device.Row (Adapter.GetView (i, null, this)));
			return rows.Any () ? "\n" + string.Join ("\n", rows) : "(empty)";
		}
	}

	public class Spinner : AdapterView
	{
		ISpinnerAdapter adapter;

		public Spinner (Context context) : base (context) { }

		public ISpinnerAdapter Adapter {
			get { return adapter; }
			// The selection goes to 0 even when the adapter has no items; Android sets
			// INVALID_POSITION (-1) for an empty adapter.
			set { adapter = value; SelectedItemPosition = 0; }
		}

		public int SelectedItemPosition { get; private set; }

		public long SelectedItemId { get { return adapter == null || adapter.Count == 0 ? long.MinValue : adapter.GetItemId (SelectedItemPosition); } }

		public void SetSelection (int position) { SelectedItemPosition = position; }

		public override string Describe ()
		{
			if (adapter == null || adapter.Count == 0)
				return "(empty)";
			return Device.Row (adapter.GetView (SelectedItemPosition, null, this)) + " (" + SelectedItemPosition + " of " + adapter.Count + ")";
		}
	}

	public interface IListAdapter
	{
		int Count { get; }

		long GetItemId (int position);

		View GetView (int position, View convertView, ViewGroup parent);
	}

	public interface ISpinnerAdapter : IListAdapter { }

	public abstract class BaseAdapter : Java.Lang.Object, ISpinnerAdapter
	{
		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem (int position);

		public abstract long GetItemId (int position);

		public abstract View GetView (int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) { return GetView (position, convertView, parent); }

		/// <summary>The device draws rows anew at each show, so nothing is cached to refresh.</summary>
		public void NotifyDataSetChanged () { }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }
	}

	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource;
		readonly IList<object> objects;

		public ArrayAdapter (Context context, int textViewResourceId, IList<object> objects)
		{
			this.context = context;
			resource = textViewResourceId;
			this.objects = objects;
		}

		public static ArrayAdapter CreateFromResource (Context context, int textArrayResId, int textViewResId)
		{
			return new ArrayAdapter (context, textViewResId, context.Resources.GetStringArray (textArrayResId));
		}

		/// <summary>
		/// The layout is ignored, so drop-down rows come from GetView with the main resource;
		/// Android inflates drop-down rows from this layout.
		/// </summary>
		public void SetDropDownViewResource (int resource) { }

		public override int Count { get { return objects.Count; } }

		public override Java.Lang.Object GetItem (int position) { return new Java.Lang.Object { Value = objects [position] }; }

		public override long GetItemId (int position) { return position; }

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = (TextView)(convertView ?? new LayoutInflater (context).Inflate (resource, parent, false));
			view.Text = objects [position].ToString ();
			return view;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter (Context context, int textViewResourceId, T[] objects) : base (context, textViewResourceId, objects.Cast<object> ().ToList ()) { }
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast
	{
		string text;

		/// <summary>
		/// The context and duration are ignored in this stub; Android shows the toast for a short
		/// or long time by the duration.
		/// </summary>
		public static Toast MakeText (Context context, string text, ToastLength duration) { return new Toast { text = text }; }

		public void Show () { Device.Current.Toast (text); }
	}
}

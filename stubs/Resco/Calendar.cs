// Stand-in for the Resco calendar controls (Resco.Controls.Calendar): month and week/day views over an appointment data source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Resco.Controls.Calendar
{
	public class AppointmentDrawingAttributes
	{
		public Color BackgroundColor { get; set; }

		public Color TextColor { get; set; }
	}

	public interface IAppointmentDataSource
	{
		IEnumerable GetAppointments (DateTime start, DateTime end);

		void GetAppointmentDuration (object appointment, out DateTime start, out DateTime end);

		AppointmentDrawingAttributes GetAppointmentDrawingAttributes (object appointment, out string title);
	}

	/// <summary>Asks its data source for the appointments of its range when the source or the date is set.</summary>
	public abstract class CalendarView : View
	{
		DateTime date;
		IAppointmentDataSource dataSource;
		protected List<object> appointments = new List<object> ();

		protected CalendarView (Context context) : base (context) { }

		public DateTime Date {
			get { return date; }
			set {
				if (value == date)
					return;
				date = value;
				Load ();
				if (DateChanged != null)
					DateChanged (this, EventArgs.Empty);
			}
		}

		public IAppointmentDataSource DataSource {
			get { return dataSource; }
			set { dataSource = value; Load (); }
		}

		public event EventHandler DateChanged;

		protected abstract DateTime Start { get; }

		protected abstract DateTime End { get; }

		void Load ()
		{
			appointments = dataSource == null ? new List<object> () : dataSource.GetAppointments (Start, End).Cast<object> ().ToList ();
		}

		protected string Line (object appointment)
		{
			DateTime start, end;
			string title;
			dataSource.GetAppointmentDuration (appointment, out start, out end);
			var colours = dataSource.GetAppointmentDrawingAttributes (appointment, out title);
			return string.Format ("{0:yyyy-MM-dd HH:mm}-{1:HH:mm} {2} {3}", start, end, title, colours == null ? "default" : colours.BackgroundColor.ToString ());
		}
	}

	public class MonthCalendar : CalendarView
	{
		public MonthCalendar (Context context) : base (context) { }

		public DateTime? SelectedDate { get; private set; }

		public event EventHandler DateClicked;

		protected override DateTime Start { get { return new DateTime (Date.Year, Date.Month, 1); } }

		protected override DateTime End { get { return Start.AddMonths (1); } }

		public override string Describe ()
		{
			return Date.ToString ("MMMM yyyy") + string.Concat (appointments.Select (a => "\n" + Line (a)));
		}

		/// <summary>day YYYY-MM-DD clicks that day.</summary>
		public override bool Command (string verb, string argument)
		{
			if (verb != "day")
				return false;
			SelectedDate = DateTime.ParseExact (argument, "yyyy-MM-dd", null);
			if (DateClicked != null)
				DateClicked (this, EventArgs.Empty);
			return true;
		}
	}

	public class WeekCalendar : CalendarView
	{
		public WeekCalendar (Context context) : base (context) { }

		public bool IsDayCalendar { get; set; }

		public object SelectedItem { get; private set; }

		public event EventHandler AppointmentClicked;

		protected override DateTime Start { get { return Date.Date; } }

		protected override DateTime End { get { return Start.AddDays (IsDayCalendar ? 1 : 7); } }

		public override string Describe ()
		{
			return Start.ToString ("yyyy-MM-dd") + (IsDayCalendar ? "" : " to " + End.AddDays (-1).ToString ("yyyy-MM-dd")) + string.Concat (appointments.Select ((a, i) => "\n[" + i + "] " + Line (a)));
		}

		/// <summary>appointment N clicks the N-th appointment shown.</summary>
		public override bool Command (string verb, string argument)
		{
			if (verb != "appointment")
				return false;
			SelectedItem = appointments [int.Parse (argument)];
			if (AppointmentClicked != null)
				AppointmentClicked (this, EventArgs.Empty);
			return true;
		}
	}
}

namespace Resco.Controls.CommonControls
{
	// SchedulePage imports this namespace: a using needs one public type in it.
	public class TouchScrollView { }
}

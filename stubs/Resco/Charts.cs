// Stand-in for the Resco chart control (Resco.Controls.Charts): a line chart over a data source's rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Resco.Controls.Charts
{
	public class DataSeries
	{
		public DataSeries (string property) { Property = property; }

		public string Property { get; private set; }

		public string Title { get; set; }

		public int Color { get; set; }
	}

	public class LabelSeries
	{
		public LabelSeries (string property) { Property = property; }

		public string Property { get; private set; }
	}

	public class ChartAxis
	{
		public int LineStrokeColor { get; set; }

		public int LineStrokeWidth { get; set; }

		public ChartLegend DataLabels { get; } = new ChartLegend ();
	}

	public class ChartLegend
	{
		public int TextColor { get; set; }
	}

	public class LineChart : View
	{
		public LineChart (Context context) : base (context) { }

		public string Title { get; set; }

		public int TitleColor { get; set; }

		public ChartAxis AxisX { get; } = new ChartAxis ();

		public ChartAxis AxisY { get; } = new ChartAxis ();

		public ChartLegend Legend { get; } = new ChartLegend ();

		public int GridStrokeColor { get; set; }

		public int GridStrokeWidth { get; set; }

		public int StrokeWidth { get; set; }

		public int BackgroundColor { get; set; }

		public bool AllowSelection { get; set; }

		public List<DataSeries> DataSeriesCollection { get; } = new List<DataSeries> ();

		public LabelSeries LabelSeries { get; set; }

		public IEnumerable DataSource { get; set; }

		/// <summary>A property written "[Name]" is read as item["Name"]; others as the row's property.</summary>
		static string Read (object row, string property)
		{
			object value = property.StartsWith ("[")
				? row.GetType ().GetProperty ("Item", new [] { typeof (string) }).GetValue (row, new object[] { property.Trim ('[', ']') })
				: row.GetType ().GetProperty (property).GetValue (row);
			return value.ToString ().Trim ('"');
		}

		public override string Describe ()
		{
			var rows = DataSource == null ? new object[0] : DataSource.Cast<object> ();
			return Title + string.Concat (rows.Select (r => "\n" + Read (r, LabelSeries.Property) + ": " + string.Join (", ", DataSeriesCollection.Select (s => s.Title + " " + Read (r, s.Property)))));
		}
	}
}

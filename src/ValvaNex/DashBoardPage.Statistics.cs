using System.Json;

namespace ValvaNex
{
	partial class DashBoardPage
	{
		/// <summary>
		/// Fills the history tab from the working statistics: the month, week and allowed hours,
		/// and the four weeks rows that the chart reads by their Label, LastMonth and ThisMonth
		/// keys.
		/// </summary>
		private void finishLoadingStatistics (bool isComp, string content)
		{
			Helper.Finish ();
			if (!isComp) {
				Helper.msg (context, "Timed out, please check your internet connection");
				return;
			}
			JsonValue data = JsonValue.Parse (content);
			JsonArray weeks = (JsonArray)data ["Weeks"];
			int month = (int)data ["HoursThisMonth"];
			int week = (int)data ["HoursThisWeek"];
			int allowed = (int)data ["AllowedHoursPerWeek"];
			context.RunOnUiThread (() => his.BindData (weeks, month, week, allowed));
		}
	}
}

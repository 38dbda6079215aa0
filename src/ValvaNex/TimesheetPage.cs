/*
 * A page that lists the user's timesheets and edits one in a form. Loading first fetches the
 * companies for the spinner, then the timesheets, and the progress dialog stays open until the
 * second reply arrives. Tapping a row copies it into the form and remembers it in selected, so a
 * save sends an update. With nothing selected, a save submits a new timesheet. Date and time
 * fields open pickers on touch, and the field last touched is the one a picker writes to.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using MobileQuickBox;
using Newtonsoft.Json;
using QuavaRia;

namespace ValvaNex
{
	/// <summary>
	/// Timesheet list with a form below it. Tapping a row loads it into the form so that saving
	/// updates it; otherwise saving submits a new timesheet.
	/// </summary>
	class TimesheetPage : Page
	{
		ListView lv;
		Spinner company;
		/// <summary>
		/// ed is the field most recently touched; setDate and setTime write into it.
		/// </summary>
		EditText taskName, desc, dateFrom, timeFrom, dateTo, timeTo, ed;
		CheckBox onsite;
		/// <summary>
		/// Kept so a tapped timesheet's companyId can be turned into a spinner position.
		/// </summary>
		CompanyInfo[] companies;
		/// <summary>
		/// Null means the form holds a new timesheet. When set, its ids go into the saved record
		/// and the update call is used.
		/// </summary>
		TimesheetDetails selected;

		public TimesheetPage(View v, Activity a) : base(v, a)
		{
			lv = view.FindViewById<ListView>(Resource.Id.timesheetList);
			company = view.FindViewById<Spinner>(Resource.Id.tsCompany);
			taskName = view.FindViewById<EditText>(Resource.Id.tsTaskName);
			desc = view.FindViewById<EditText>(Resource.Id.tsDesc);
			onsite = view.FindViewById<CheckBox>(Resource.Id.tsOnsite);
			dateFrom = view.FindViewById<EditText>(Resource.Id.tsDateFrom);
			timeFrom = view.FindViewById<EditText>(Resource.Id.tsTimeFrom);
			dateTo = view.FindViewById<EditText>(Resource.Id.tsDateTo);
			timeTo = view.FindViewById<EditText>(Resource.Id.tsTimeTo);
			lv.ItemClick += HandleItemClick;
			dateFrom.Touch += HandleInput;
			timeFrom.Touch += HandleInput;
			dateTo.Touch += HandleInput;
			timeTo.Touch += HandleInput;
			SetActionButtonDefault("Save Timesheet");
		}

		public override void loadPage()
		{
			base.loadPage();
			SetDefaultMenuButton();
			// The form is emptied on every visit, so a half-edited or selected timesheet does not
			// carry over.
			Clear();
			Helper.Processing(context, "Loading Timesheets");
			// Starts the chain: the companies reply requests the timesheets, and that reply closes
			// the dialog opened above.
			WebServices.GetAllCompanies(finishLoadingCompanies);
		}

		private void finishLoadingCompanies(bool isComp, string content)
		{
			if (!isComp)
			{
				// The dialog is closed here because the timesheets request that would close it is
				// never made.
				Helper.Finish();
				Helper.msg(context, "Timed out, please check your internet connection");
				return;
			}
			// A null deserialization result becomes an empty array, so the spinner and the company
			// lookup get no rows instead of null.
			CompanyInfo[] comps = JsonConvert.DeserializeObject<CompanyInfo[]>(content) ?? new CompanyInfo[0];
			context.RunOnUiThread(() =>
			{
				companies = comps;
				company.Adapter = new CompanySpinnerAdapter(context, Resource.Layout.spinner_item, comps);
			});
			// Requested from the callback right away, without waiting for the spinner update
			// posted above.
			WebServices.GetTimeSheets(MainApplication.systemUserId + string.Empty, finishLoadingTimesheets);
		}

		private void finishLoadingTimesheets(bool isComp, string content)
		{
			Helper.Finish();
			if (!isComp)
			{
				Helper.msg(context, "Timed out, please check your internet connection");
				return;
			}
			List<TimesheetDetails> list = JsonConvert.DeserializeObject<List<TimesheetDetails>>(content) ?? new List<TimesheetDetails>();
			context.RunOnUiThread(() =>
			{
				lv.Adapter = new TimesheetItemAdapter(context, list);
				Helper.SetDivider(lv);
			});
		}

		void HandleItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			selected = ((TimesheetItemAdapter)lv.Adapter).GetItemAtPosition(e.Position);
			// An index of -1, meaning the company is not in the list, leaves the spinner where it
			// was.
			int index = Array.FindIndex(companies, c => c.companyId == selected.companyId);
			if (index >= 0)
				company.SetSelection(index);
			taskName.Text = selected.taskName;
			desc.Text = selected.desc;
			onsite.Checked = selected.isOnsite;
			// These formats match what ParseDate reads back, so saving an untouched selected row
			// keeps its times.
			dateFrom.Text = selected.startTime.ToString("dd/MM/yyyy", Helper.culture);
			timeFrom.Text = selected.startTime.ToString("H:mm", Helper.culture);
			dateTo.Text = selected.endTime.ToString("dd/MM/yyyy", Helper.culture);
			timeTo.Text = selected.endTime.ToString("H:mm", Helper.culture);
		}

		void Clear()
		{
			selected = null;
			taskName.Text = desc.Text = dateFrom.Text = timeFrom.Text = dateTo.Text = timeTo.Text = string.Empty;
			onsite.Checked = false;
		}

		public override void HandleDefaultButtonAction(object sender, EventArgs e)
		{
			// The times are not required here, because ParseDate reads an empty time as midnight.
			if (company.SelectedItemPosition < 0 || string.IsNullOrEmpty(taskName.Text) || string.IsNullOrEmpty(dateFrom.Text) || string.IsNullOrEmpty(dateTo.Text))
			{
				Helper.Alert(context, "Incorrect Input", "Please enter all fields before save");
				return;
			}
			Helper.Processing(context, "Saving Timesheet");
			var ts = new TimesheetDetails
			{
				timesheetId = selected == null ? 0 : selected.timesheetId,
				companyId = (int)company.SelectedItemId,
				taskId = selected == null ? 0 : selected.taskId,
				taskName = taskName.Text,
				desc = desc.Text,
				isOnsite = onsite.Checked,
				startTime = ParseDate(dateFrom.Text, timeFrom.Text),
				endTime = ParseDate(dateTo.Text, timeTo.Text)
			};
			string id = MainApplication.systemUserId + string.Empty;
			if (selected != null)
				WebServices.UpdateTimeSheet(id, Other._Other(MainApplication.systemAccessToken), ts, finishSaving);
			else
				WebServices.SubmitNewTimesheet(id, Other._Other(MainApplication.systemAccessToken), ts, finishSaving);
		}

		/// <summary>
		/// Joins "dd/MM/yyyy" and "H:mm" with Helper.culture; an empty time counts as 00:00.
		/// </summary>
		DateTime ParseDate(string date, string time)
		{
			// Example: "05/03/2024" and "9:30" become "05/03/2024 9:30", read day first under
			// en-GB as the fifth of March at 09:30.
			return DateTime.Parse(date + " " + (string.IsNullOrEmpty(time) ? "00:00" : time), Helper.culture);
		}

		private void finishSaving(bool isComp, string content)
		{
			Helper.Finish();
			if (!isComp)
			{
				Helper.msg(context, "Timed out, please check your internet connection");
				return;
			}
			// Only the exact reply "true" counts as saved; any other text shows the error toast.
			Helper.msg(context, content.Equals("true") ? "Timesheet saved" : "Error, Please try later");
			context.RunOnUiThread(() =>
			{
				// After any completed save the form is cleared, which drops the selection, and the
				// list is fetched again.
				Clear();
				Helper.Processing(context, "Loading Timesheets");
				WebServices.GetTimeSheets(MainApplication.systemUserId + string.Empty, finishLoadingTimesheets);
			});
		}

		void HandleInput(object sender, View.TouchEventArgs e)
		{
			ed = (EditText)sender;
			// Only the finger-down event opens a picker, so one tap does not open one per touch
			// event. ed is still updated for every event.
			if (e.Event.Action != MotionEventActions.Down)
				return;
			if (ed == dateFrom || ed == dateTo)
				new DatePickerDialog(context, setDate, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day).Show();
			else
				new TimePickerDialog(context, setTime, DateTime.Now.Hour, DateTime.Now.Minute, true).Show();
		}

		void setDate(object sender, DatePickerDialog.DateSetEventArgs e)
		{
			ed.Text = e.Date.ToString("dd/MM/yyyy", Helper.culture);
		}

		void setTime(object sender, TimePickerDialog.TimeSetEventArgs e)
		{
			// Example: hour 9 and minute 5 give "9:05", the same H:mm form that HandleItemClick
			// writes.
			ed.Text = e.HourOfDay + ":" + e.Minute.ToString("00");
		}
	}
}

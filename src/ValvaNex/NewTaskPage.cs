/*
 * A form page that creates a task under one project. The constructor wires the save button, fills
 * the status and priority spinners from string arrays, and hooks the date and time fields to
 * pickers. A touch stores the field in ed, so the picker callback knows where to write. Saving
 * checks the required fields, builds a task object from the form and posts it through
 * WebServices.AddTask, whose callback reports the result and navigates back.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Json;
using Java.Lang;
using System;
using MobileQuickBox;

namespace ValvaNex
{
    class NewTaskPage : Page
    {
        private EditText ed;
        private Spinner status;
        private Spinner prio;
        /// <summary>
        /// The project the new task is filed under; it is sent as projectId.
        /// </summary>
        private int projId;

        public NewTaskPage(int ProjId, Activity a, View n) : base(n, a)
        {
            // Sets the shared menu level to 3; TaskEdit.loadPage sets it to 2.
            Helper.TASK_MENU_LEVEL = 3;

            view.FindViewById<Button>(Resource.Id.editTask_action_newProject_saveTaskLog).Text = "Save New Task";
            view.FindViewById<Button>(Resource.Id.editTask_action_newProject_saveTaskLog).Click += HandleSaveButton;

            status = view.FindViewById<Spinner>(Resource.Id.editTask_action_spinner_newProject_status);
            prio = view.FindViewById<Spinner>(Resource.Id.editTask_action_spinner_newProject_priority);

            // Spinner positions are zero-based indexes into status_list and priority_list;
            // HandleSaveButton sends them plus one.
            ArrayAdapter _stAdp = ArrayAdapter.CreateFromResource(a, Resource.Array.status_list, Resource.Layout.spinner_item);
            _stAdp.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            status.Adapter = _stAdp;

            ArrayAdapter _prioAdp = ArrayAdapter.CreateFromResource(a, Resource.Array.priority_list, Resource.Layout.spinner_item);
            _prioAdp.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            prio.Adapter = _prioAdp;

            // Date fields open a date picker and time fields a time picker, both through
            // ShowDialog.
            view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Touch += HandleTimeInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Touch += HandleTimeInput;

            projId = ProjId;
        }

        public string taskName
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskTitle).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskTitle).Text = value; }
        }

        public string taskDesc
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskDesc).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskDesc).Text = value; }
        }

        public string taskFromDate
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Text = value; }
        }

        public string taskToDate
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Text = value; }
        }

        public string taskFromTime
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Text = value; }
        }

        public string taskToTime 
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Text = value; }
        }

        public override void loadPage()
        {
            base.loadPage();
            SetBackButtonDefault();
        }

        /// <summary>
        /// Stores the touched field in ed before the dialog opens, so setTime writes to it. Only
        /// the Down action opens a picker, so one tap gives one dialog.
        /// </summary>
        private void HandleTimeInput(object sender, View.TouchEventArgs e)
        {
            ed = (EditText)sender;

            if (e.Event.Action == MotionEventActions.Down)
            {
                ShowDialog(1);
            }
        }

        private void HandleDateInput(object sender, View.TouchEventArgs e)
        {
            ed = (EditText)sender;

            if (e.Event.Action == MotionEventActions.Down)
            {
                ShowDialog(0);
            }
        }

        private void HandleSaveButton(object sender, EventArgs e)
        {
            // The name and both dates are required; the times are optional.
            if(string.IsNullOrEmpty(taskName) || string.IsNullOrEmpty(taskFromDate) || string.IsNullOrEmpty(taskToDate))
            {
                Helper.Alert(context, "Error", "Please enter all empty fields before save"); return;
            }

            // Shows the processing indicator; finishAddingTask closes it with Helper.Finish on
            // both of its paths.
            Helper.Processing(context, string.Empty);

            string ft = taskFromTime; string tt = taskToTime;
            // A missing time defaults to midnight: the date text gets " 00:00" appended and parses
            // as the start of that day.
            if (string.IsNullOrEmpty(taskFromTime))
                ft = "00:00";

            if (string.IsNullOrEmpty(taskToTime))
                tt = "00:00";

            // Dates parse with Helper.culture, which must read the dd/MM/yyyy text that setDate
            // writes. Priority and status send position + 1, so the first spinner entry goes as 1.
            var newTask = new
            {
                taskLogName = taskName,
                description = taskDesc,
                dateFrom = DateTime.Parse(taskFromDate + " " + ft, Helper.culture),
                dateTo = DateTime.Parse(taskToDate + " " + tt, Helper.culture),
                attendeeId = MainApplication.systemUserId,
                priority = prio.SelectedItemPosition + 1,
                status = status.SelectedItemPosition + 1,
                projectId = projId
            };

            // The stored access token is passed through Other._Other before sending, and the user
            // id travels as a string.
            WebServices.AddTask(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), newTask, finishAddingTask);
        }

        /// <summary>
        /// Called back by WebServices.AddTask; an isComp of false is shown as a timeout message.
        /// </summary>
        private void finishAddingTask(bool isComp, string content)
        {
            Console.WriteLine(content);
            if (isComp)
            {
                Helper.Finish();
                // Only the exact reply "true" counts as success.
                if (content.Equals("true"))
                    Helper.msg(context, "New Task has been Added");
                else
                    Helper.msg(context, "Adding Task Error");

                // Navigation back is posted to the UI thread, and the page closes on both success
                // and error replies.
                context.RunOnUiThread(() => { context.OnBackPressed(); });
            }
            else
            { Helper.Finish(); Helper.msg(context, "Timed out, please check your internet connection"); }
        }

        /// <summary>
        /// An id of 0 opens a date picker and 1 a 24-hour time picker, both seeded with the current
        /// moment; other ids do nothing.
        /// </summary>
        public void ShowDialog(int id)
        {
            // This is code to open calendar activity
            switch (id)
            {
                case 0:
                    // DatePickerDialog months are zero-based, hence Month - 1.
                    new DatePickerDialog(context, setDate, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day).Show();
                    break;
                case 1:
                    new TimePickerDialog(context, setTime, DateTime.Now.Hour, DateTime.Now.Minute, true).Show();
                    break;
            }
        }

        private void setTime(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Pads minutes to two digits but not hours: 9 h 5 min gives "9:05", and 14 h 30 min
            // gives "14:30".
            string m = e.Minute >= 10 ? e.Minute + string.Empty : "0" + e.Minute;
            ed.Text = e.HourOfDay + ":" + m;
        }

        private void setDate(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Writes dd/MM/yyyy, which HandleSaveButton parses with Helper.culture.
            ed.Text = e.Date.ToString("dd/MM/yyyy");
        }
    }
}

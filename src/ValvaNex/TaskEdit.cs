/*
 * An edit form for a task log under a task. loadPage must run first: it records the parent
 * TaskDetails and the TaskItem, caps the completion SeekBar, and fills or clears the fields. Date
 * and time fields open pickers that write into the touched field through ed. Saving checks the
 * required fields, builds a log object and calls AddTaskLog when the item has no taskLogId, else
 * UpdateTaskLog; the callback reports the result and reloads the parent.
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
    class TaskEdit : Page
    {
        private SeekBar progress;
        private EditText ed;
        private TaskItem task;
        /// <summary>
        /// Reloaded after each save so that the parent reflects the change.
        /// </summary>
        private TaskDetails parentDetails;

        public TaskEdit(View td, Activity a) : base(td, a)
        {
            // Labels the default action button; HandleDefaultButtonAction is the save handler.
            SetActionButtonDefault("Save Task Log");

            progress = td.FindViewById<SeekBar>(Resource.Id.editTask_action_bg_taskCompletion);
            // Keeps the label in step with the bar: progress 40 shows "Completion - 40%".
            progress.ProgressChanged += (c, b) => { progressText = "Completion - " + progressValue +"%"; };

            // Date fields open a date picker and time fields a time picker.
            view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Touch += HandleTimeInput;
            view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Touch += HandleTimeInput;
        }

        public int progressValue
        {
            get { return progress.Progress; }
            set { progress.Progress = value; }
        }

        public string taskLogName
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskTitle).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskTitle).Text = value; }
        }

        public string dateFrom
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_dateFrom_newProject_editText).Text = value; }
        }

        public string dateTo
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_dateTo_newProject_editText).Text = value; }
        }

        public string timeFrom
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_timeFrom_newProject_editText).Text = value; }
        }

        public string timeTo
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_timeTo_newProject_editText).Text = value; }
        }

        public string taskDesc
        {
            get { return view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskDesc).Text; }
            set { view.FindViewById<EditText>(Resource.Id.editTask_action_bg_newProject_taskDesc).Text = value; }
        }

        public string progressText
        {
            get { return view.FindViewById<TextView>(Resource.Id.editTask_action_taskProgressText).Text; }
            set { view.FindViewById<TextView>(Resource.Id.editTask_action_taskProgressText).Text = value; }
        }

        /// <summary>
        /// ed remembers the touched field for setTime. Only Down opens the picker, so one tap
        /// yields one dialog.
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

        public override void HandleDefaultButtonAction(object sender, EventArgs e)
        {
            // The name and both dates are required; empty times fall back to 00:00 below.
            if(string.IsNullOrEmpty(taskLogName) || string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo))
            {
                Helper.Alert(context, "Incorrect Input", "Please enter all fields before save."); return;
            }

            string tf = timeFrom; string tt = timeTo;
            if (string.IsNullOrEmpty(timeFrom))
                tf = "00:00";

            if (string.IsNullOrEmpty(timeTo))
                tt = "00:00";

            // DateTime.Parse gets no provider here, so it reads the text in the current culture,
            // the same culture that ToShortDateString uses in setDate. Completion is the raw
            // SeekBar value.
            var taskLog = new
            {
                taskLogName = taskLogName,
                description = taskDesc,
                dateFrom = DateTime.Parse(dateFrom + " " + tf),
                dateTo = DateTime.Parse(dateTo + " " + tt),
                completion = progressValue,
                projectTaskId = task.itemID,
                attendeeId = MainApplication.systemUserId,
                taskLogId = task.taskLogId
            };

            // A taskLogId of 0 marks a log not yet stored, so it is added; any other id updates
            // that log. Both calls share one callback.
            if (task.taskLogId == 0)
            {
                WebServices.AddTaskLog(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), taskLog, finishEditingATaskLog);
            }

            else
            {
                WebServices.UpdateTaskLog(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), taskLog, finishEditingATaskLog);
            }
        }

        /// <summary>
        /// Reports the reply, where only the exact text "true" counts as success, then reloads the
        /// parent details on the UI thread. An isComp of false shows a timeout message instead.
        /// </summary>
        private void finishEditingATaskLog(bool isComp, string content)
        {
            if (isComp)
            {
                Console.WriteLine(content);
                if (content.Equals("true"))
                {
                    Helper.msg(context, "Successfully done");
                }
                else
                {
                    Helper.msg(context, "Error");
                }

                context.RunOnUiThread(() => { parentDetails.loadPage(null); });
            }
            else
            { Helper.Finish(); Helper.msg(context, "Timed out, please check your internet connection"); }
        }

        /// <summary>
        /// The bar's maximum becomes 100 minus per. The item, which may be null, decides whether
        /// the fields are filled or cleared.
        /// </summary>
        public void loadPage(TaskItem c, TaskDetails par, int per)
        {  
            base.loadPage();
            // Sets the shared menu level to 2; NewTaskPage sets it to 3.
            Helper.TASK_MENU_LEVEL = 2;

            parentDetails = par;

            SetBackButtonDefault();

            // For example, per 30 gives a Max of 70, and per 100 or more gives 0, so the bar
            // cannot move.
            if (per >= 100)
                progress.Max = 0;
            else
                progress.Max = 100 - per;

            // An existing item fills every field: the log's start comes from DateText and JobTime,
            // and its end from dueDate and dueTime.
            if (c != null) 
            {
                taskLogName = c.JobTitle;
                taskDesc = c.description;
                dateFrom = c.DateText;
                dateTo = c.dueDate;
                timeFrom = c.JobTime;
                timeTo = c.dueTime;
                // Android clamps Progress to Max, so a completion above the cap shows as the cap.
                progress.Progress = c.completion;
                task = c;
            }

            else
            {
                // With no item, the fields are cleared for a new entry.
                taskLogName = string.Empty;
                taskDesc = string.Empty;
                dateFrom = string.Empty;
                dateTo = string.Empty;
                timeFrom = string.Empty;
                timeTo = string.Empty;
                // Starts at 50, clamped to Max when the cap is lower: a Max of 30 shows 30.
                progress.Progress = 50;
                task = c;
            }
        }

        /// <summary>
        /// An id of 0 opens a date picker and 1 a 24-hour time picker, each starting at the current
        /// time; other ids do nothing.
        /// </summary>
        public void ShowDialog(int id)
        {
            // This is code to open calendar activity
            switch (id)
            {
                case 0:
                    // Month - 1 because DatePickerDialog months run 0 to 11.
                    new DatePickerDialog(context, setDate, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day).Show();
                    break;
                case 1:
                    new TimePickerDialog(context, setTime, DateTime.Now.Hour, DateTime.Now.Minute, true).Show();
                    break;
            }
        }

        private void setTime(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Minutes pad to two digits but hours do not: 7 h 3 min gives "7:03".
            string m = e.Minute >= 10 ? e.Minute+string.Empty : ("0" + e.Minute);
            ed.Text = e.HourOfDay + ":" + m;
        }

        private void setDate(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // Uses the current culture's short date pattern, the same culture that parses it on
            // save.
            ed.Text = e.Date.ToShortDateString();
        }
    }
}

/*
 * Holds the Android screens behind this app's pages: an availability form with a day/month
 * calendar, a login form, a check-in/check-out dialog for a listed schedule item, and a task list.
 * Each page reads and writes its form by looking up views in its inflated layout, then sends the
 * data through a WebServices call with a callback of (completed, content). Every request is
 * preceded by Helper.Processing, and each callback calls Helper.Finish in both of its branches.
 * Replies are parsed with System.Json, with surrounding quotes stripped from each value. Changes
 * to lists and dialogs are posted through RunOnUiThread. The pages share
 * MainApplication.systemUserId and systemAccessToken, and the task pages also share
 * Helper.TASK_MENU_LEVEL.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Collections;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text.Method;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Net;
using Java.Util;
using Java.Nio;
using Java.Lang;
using Org.Apache.Http.Entity;

using PushSharp.Client;

namespace ValvaNex
{
    /// <summary>
    /// Two-tab page: one tab holds a form that submits a new availability, and the other shows the
    /// user's availabilities in a calendar. It implements IAppointmentDataSource, so both calendars
    /// pull their entries from abs through GetAppointments, GetAppointmentDuration and
    /// GetAppointmentDrawingAttributes.
    /// </summary>
    class AvailabilityPage : Page, Resco.Controls.Calendar.IAppointmentDataSource
    {
        /// <summary>
        /// Tab buttons; HandleTabButtonClick keeps exactly one of them Selected.
        /// </summary>
        Button addNew,allAvi;
        /// <summary>
        /// The panel shown for each tab; only the panel of the selected tab is visible.
        /// </summary>
        View newAviPage,allAviPage;
        /// <summary>
        /// The date or time field touched last; setDate and setTime write the picker result into
        /// it.
        /// </summary>
        EditText ed;
        /// <summary>
        /// Availabilities from the last load, sorted by Start and given colour groups; the backing
        /// store for all three data source methods.
        /// </summary>
        List<Availability> abs;
        /// <summary>
        /// Used in day mode for one date, while monthCal is the starting view; the code keeps only
        /// one of the two visible at a time.
        /// </summary>
        Resco.Controls.Calendar.WeekCalendar weekCal;
        Resco.Controls.Calendar.MonthCalendar monthCal;

        public AvailabilityPage(View a, Activity act)
            : base(a, act)
        {
            addNew = view.FindViewById<Button>(Resource.Id.addNew);
            allAvi = view.FindViewById<Button>(Resource.Id.addAll);
            newAviPage = view.FindViewById<LinearLayout>(Resource.Id.newAviPage);
            allAviPage = view.FindViewById<LinearLayout>(Resource.Id.allAviPage);

            // The tab bar starts on "ADD NEW", matching the Selected flags set just below.
            SetTabBar(Resource.Drawable.folder, Resource.Drawable.calendar_lost, "ADD NEW", "AVAILABILITY");
            addNew.Selected = true;
            allAvi.Selected = false;

            addNew.Click += HandleTabButtonClick;
            allAvi.Click += HandleTabButtonClick;

            //addNew
            SetActionButtonDefault("  Submit");
            SetBackButtonDefault();

            // The pickers open on Touch rather than Click, and each handler records the touched
            // field in ed before showing a dialog.
            view.FindViewById<EditText>(Resource.Id.aviDateFrom).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.aviDateTo).Touch += HandleDateInput;
            view.FindViewById<EditText>(Resource.Id.aviTimeFrom).Touch += HandleTimeInput;
            view.FindViewById<EditText>(Resource.Id.aviTimeTo).Touch += HandleTimeInput;

            // Builds both calendars; this must run before any calendar queries the data source,
            // because it creates the empty abs list.
            InitializeCalender();
        }


        /// <summary>
        /// The shared header text; the calendars' DateChanged handlers keep it in step with the
        /// visible date.
        /// </summary>
        public string title
        {
            get
            {
                return view.FindViewById<TextView>(Resource.Id.hdTitle).Text;
            }
            set
            {
                view.FindViewById<TextView>(Resource.Id.hdTitle).Text = value;
            }
        }

        /// <summary>
        /// Holds "dd/MM/yyyy" text from setDate; HandleDefaultButtonAction joins it with timeFrom
        /// before parsing.
        /// </summary>
        public string dateFrom
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviDateFrom).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviDateFrom).Text = value;
            }
        }

        public string dateTo
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviDateTo).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviDateTo).Text = value;
            }
        }

        /// <summary>
        /// Holds "H:mm" text from setTime, for example "9:05".
        /// </summary>
        public string timeFrom
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviTimeFrom).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviTimeFrom).Text = value;
            }
        }

        public string timeTo
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviTimeTo).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviTimeTo).Text = value;
            }
        }

        /// <summary>
        /// Required: submission is refused when the comment is empty.
        /// </summary>
        public string comment
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviComment).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviComment).Text = value;
            }
        }

        /// <summary>
        /// Casts context to StartUpActivity, so this page must be hosted by that activity.
        /// </summary>
        public override void loadPage()
        {
            base.loadPage();
            ((StartUpActivity)context).SetMenuToMenuBtn();
        }

        /// <summary>
        /// Creates a day calendar (hidden) and a month calendar (visible) in calendarBackground,
        /// wires the shared back/next arrows, and keeps the header title in the format of whichever
        /// view is showing.
        /// </summary>
        private void InitializeCalender()
        {
            FrameLayout calBg = view.FindViewById<FrameLayout>(Resource.Id.calendarBackground);
            Button doneBtn = view.FindViewById<Button>(Resource.Id.aviCalsBackDay);
            // Returns from the day view to the month view and hides itself; only DateClicked shows
            // it again.
            doneBtn.Click += (object a, EventArgs b) =>
            {
                monthCal.Visibility = ViewStates.Visible;
                weekCal.Visibility = ViewStates.Gone;
                doneBtn.Visibility = ViewStates.Gone;
            };

            // Created before either calendar gets this page as DataSource, since GetAppointments
            // enumerates abs and would fail on null.
            abs = new List<Availability>();

            weekCal = new Resco.Controls.Calendar.WeekCalendar(context);
            weekCal.Date = DateTime.Now;
            weekCal.DataSource = this;
            // Day mode, so the arrows below step by one day; the 7-day step applies only when
            // IsDayCalendar is false.
            weekCal.IsDayCalendar = true;
            weekCal.Visibility = ViewStates.Gone;
            weekCal.AppointmentClicked += delegate(object sender, EventArgs e)
            {
                object selectedItem = weekCal.SelectedItem;
                if (selectedItem != null)
                {
                    Availability availability = selectedItem as Availability;
                    // SelectedItem is assumed to be an Availability. Any other type makes
                    // availability null and throws here.
                    if (availability.Comment == null)
                    {
                        Helper.msg(context, "No comment was left");
                    }
                    else
                    {
                        Helper.msg(context, availability.Comment);
                    }
                }
                else
                {
                    Helper.msg(context, "Error");
                }
            };

            // Interim title; it is replaced at the end in month format, because the month view is
            // the one visible at start.
            title = weekCal.Date.ToString("dd. MMMM, yyyy").ToUpper();

            Button back = view.FindViewById<Button>(Resource.Id.aviCalsBack);
            back.Click += delegate(object s, EventArgs e)
            {
                // The arrows step by a day (or week) when the day view is visible, otherwise by one
                // calendar month.
                if (weekCal.Visibility == ViewStates.Visible)
                    weekCal.Date = weekCal.Date.AddDays(weekCal.IsDayCalendar ? -1 : -7);
                else
                    monthCal.Date = monthCal.Date.AddMonths(-1);
            };


            Button next = view.FindViewById<Button>(Resource.Id.aviCalsNext);
            next.Click += delegate(object s, EventArgs e)
            {
                if (weekCal.Visibility == ViewStates.Visible)
                    weekCal.Date = weekCal.Date.AddDays(weekCal.IsDayCalendar ? 1 : 7);
                else
                    monthCal.Date = monthCal.Date.AddMonths(1);
            };

            // Day view header: two-digit day, full month name and year, all upper-cased.
            weekCal.DateChanged += delegate(object s, EventArgs e)
            {
                title = weekCal.Date.ToString("dd. MMMM, yyyy").ToUpper();
            };

            // Clearing first keeps repeated setup from stacking calendars; weekCal is added first
            // and monthCal second, and their Visibility flags decide which one shows.
            calBg.RemoveAllViews();
            calBg.AddView(weekCal, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

            monthCal = new Resco.Controls.Calendar.MonthCalendar(context);
            monthCal.DataSource = this;
            monthCal.Date = DateTime.Now;
            monthCal.DateClicked += delegate(object a, EventArgs b)
            {
                doneBtn.Visibility = ViewStates.Visible;
                monthCal.Visibility = ViewStates.Gone;
                weekCal.Visibility = ViewStates.Visible;
                // Switches from month to the day view of the clicked date. doneBtn is the only way
                // back to the month view.
                weekCal.Date = monthCal.SelectedDate.Value;
            };
            monthCal.Visibility = ViewStates.Visible;

            // Month view header shows only month and year, upper-cased.
            monthCal.DateChanged += delegate(object s, EventArgs e)
            {
                title = monthCal.Date.ToString("MMMM, yyyy").ToUpper();
            };
            monthCal.DataSource = this;

            title = monthCal.Date.ToString("MMMM, yyyy").ToUpper();
            calBg.AddView(monthCal, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
        }

        /// <summary>
        /// Called by the calendars for each visible range; it scans all of abs and returns a new
        /// list, so the cost grows with the number of loaded entries.
        /// </summary>
        public IEnumerable GetAppointments(DateTime start, DateTime end)
        {
            List<Availability> list = new List<Availability>();
            foreach (Availability avi in abs)
            {
                // Keeps any availability that overlaps the window [start, end): one ending exactly
                // at start or starting exactly at end is not shown. Example: a 17:00–00:00 entry
                // is not returned for the next day's window.
                if ((avi.End > start) && (avi.Start < end))
                    list.Add(avi);
            }
            return list;
        }
        /// <summary>
        /// The casts assume the appointment came from GetAppointments, so it is always an
        /// Availability.
        /// </summary>
        public void GetAppointmentDuration(object appointment, out DateTime start, out DateTime end)
        {
            start = ((Availability)appointment).Start;
            end = ((Availability)appointment).End;
        }
        /// <summary>
        /// Maps ColorGroup 1 to 7 to the Helper palettes and returns null for any other value; the
        /// out title is the entry's Title.
        /// </summary>
        public Resco.Controls.Calendar.AppointmentDrawingAttributes GetAppointmentDrawingAttributes(object appointment, out string title)
        {
            title = ((Availability)appointment).Title;
            switch (((Availability)appointment).ColorGroup)
            {
                case 1: return Helper.GroupAColors;
                case 2: return Helper.GroupBColors;
                case 3: return Helper.GroupCColors;
                case 4: return Helper.GroupDColors;
                case 5: return Helper.GroupEColors;
                case 6: return Helper.GroupFColors;
                case 7: return Helper.GroupGColors;
                default: return null;
            }
        }

        /// <summary>
        /// Touch fires for every motion event. ed is updated on each one, but the dialog opens only
        /// on Down, so one tap opens one picker.
        /// </summary>
        private void HandleTimeInput(object sender, View.TouchEventArgs e)
        {
           ed = (EditText) sender;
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


        /// <summary>
        /// Id 0 opens a date picker and id 1 a time picker; any other id does nothing.
        /// </summary>
        public void ShowDialog(int id)
        {
            switch (id)
            {
                case 0:
                    // Android date pickers count months from zero, hence Month - 1; the dialog
                    // opens on today's date.
                    DatePickerDialog p = new DatePickerDialog(context, setDate, DateTime.Now.Year, DateTime.Now.Month - 1, DateTime.Now.Day);
                    p.Show();
                    break;
                case 1:
                    // The last argument selects the 24-hour clock; the dialog opens at the current
                    // time.
                    TimePickerDialog pS = new TimePickerDialog(context, setTime, DateTime.Now.Hour, DateTime.Now.Minute, true);
                    pS.Show();
                    break;
            }
        }

        void setTime(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // Only the minutes are zero-padded: 9 h 5 m gives "9:05" and 14 h 30 m gives "14:30".
            string st = e.Minute >= 10 ? e.Minute + string.Empty : "0" + e.Minute;
            ed.Text =  (e.HourOfDay + ":" + st);
        }
        void setDate(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            // In .NET format strings "/" stands for the current culture's date separator, so the
            // text may not contain slashes; it is later parsed with Helper.culture.
            ed.Text = (e.Date.ToString("dd/MM/yyyy"));
        }

        /// <summary>
        /// Calls the base handler first, then requires all five fields. On an empty field it shows
        /// an alert and returns before any request is made.
        /// </summary>
        public override void HandleDefaultButtonAction(object sender, EventArgs e)
        {
            base.HandleDefaultButtonAction(sender, e);

            if (string.IsNullOrEmpty(dateFrom) ||
                string.IsNullOrEmpty(dateTo) ||
                string.IsNullOrEmpty(timeFrom) ||
                string.IsNullOrEmpty(timeTo) ||
                string.IsNullOrEmpty(comment))
            {
                Helper.Alert(context, "Incorrect Input", "Please enter all fields before save");
                return;
            }


            Helper.Processing(context, "Submit Data");

            // Each date and time pair is joined with a space, for example "dd/MM/yyyy 9:05", and
            // parsed with Helper.culture; f, t and cm are the names the request sends.
            object dataobj = new { f = DateTime.Parse(dateFrom + " " + timeFrom, Helper.culture), t = DateTime.Parse(dateTo + " " + timeTo, Helper.culture), cm = comment };

            // The user id is sent as a string and the stored access token goes through
            // MobileQuickBox.Other._Other; finishAddingAvai receives the reply.
            WebServices.AddNewAvailability(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), dataobj, finishAddingAvai);
        }

        /// <summary>
        /// Success needs a completed request whose body is exactly "true"; any other body is
        /// reported as an error, and an incomplete request is reported as a timeout.
        /// </summary>
        private void finishAddingAvai(bool isComp, string content)
        {
            if (isComp)
            {
                Helper.Finish();
                if (content.Equals("true"))
                {
                    Helper.msg(context, "Sucessfully added");
                }
                else
                {
                    Helper.msg(context, "Error, Please try later");
                }
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }

        /// <summary>
        /// The sender is compared with addNew, and any other sender counts as the availability tab.
        /// Each switch to that tab starts a fresh load. Invisible, unlike Gone, keeps the hidden
        /// panel's layout space.
        /// </summary>
        private void HandleTabButtonClick(object sender, EventArgs e)
        {
            if(sender.Equals(addNew))
            {
                addNew.Selected = true;
                allAvi.Selected = false;
                newAviPage.Visibility = ViewStates.Visible;
                allAviPage.Visibility = ViewStates.Invisible;
            }
            else
            {
                addNew.Selected = false;
                allAvi.Selected = true;
                newAviPage.Visibility = ViewStates.Invisible;
                allAviPage.Visibility = ViewStates.Visible;

                Helper.Processing(context, "Loading Availability");
                WebServices.GetAvailabilityData(MainApplication.systemUserId + string.Empty, finishLoadingAvailability);
            }
        }

        /// <summary>
        /// Expects a JSON array of objects with AvailabilityFrom, AvailabilityTo and Description.
        /// JsonValue.ToString on a string value includes its quotes, which Trim('"') removes.
        /// </summary>
        private void finishLoadingAvailability(bool isComp, string content)
        {
            if (isComp)
            {
                Helper.Finish();
                int groupID = 0;
                // Cleared before parsing, so a reload replaces the old entries instead of
                // appending to them.
                abs.Clear();
                JsonValue jsonDoc = JsonValue.Parse(content);
                foreach (JsonObject jsonvalue in jsonDoc)
                {
                    Availability a = new Availability() { Start = Helper.ConvertJsonStringToDateTime(jsonvalue["AvailabilityFrom"].ToString().Trim(new char[]{'"'})), 
                                                          End = Helper.ConvertJsonStringToDateTime(jsonvalue["AvailabilityTo"].ToString().Trim(new char[]{'"'})), 
                                                          Comment = jsonvalue["Description"].ToString().Trim(new char[]{'"'}),
                                                            Title = Helper.ConvertJsonStringToDateTime(jsonvalue["AvailabilityFrom"].ToString().Trim()).ToString("dd-MM")
                    
                    };

                    abs.Add(a);
                }

                // Sorting by Start puts entries of the same day next to each other, which the
                // colour pass below relies on.
                abs.Sort(delegate(Availability x, Availability y)
                {
                    return DateTime.Compare(x.Start, y.Start);
                });

                // groupID cycles 1 to 7 and advances for every entry, but an entry that starts on
                // the same short date as the previous one copies that entry's colour. Example:
                // days A, A, B give colours 1, 1, 3.
                for (int i = 0; i < abs.Count; i++)
                {
                    groupID = groupID == 7 ? 1 : groupID + 1;
                    abs[i].ColorGroup = groupID;
                    if (i != 0)
                    {
                        DateTime st = abs[i].Start;
                        if (st.ToShortDateString().Equals(abs[i - 1].Start.ToShortDateString()))
                        {
                            abs[i].ColorGroup = abs[i - 1].ColorGroup;
                        }
                    }
                }

                // Both calendars are given this page as DataSource again on the UI thread, once
                // abs has been rebuilt.
                context.RunOnUiThread(delegate()
                {
                    weekCal.DataSource = this;
                    monthCal.DataSource = this;
                });
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }
    }

    /// <summary>
    /// Login form. login sends the server address, the credentials and the push registration id; on
    /// success loginCallBack stores the user and permissions and restarts the app in
    /// StartUpActivity.
    /// </summary>
    class LoginPage : Page
    {
        private const string TAG = "PushSharp-GCM";

        public LoginPage(View l, Activity act)
            : base(l, act)
        {
            // The hint is set as HTML containing a link, and LinkMovementMethod makes that link
            // tappable.
            TextView hlink = view.FindViewById<TextView>(Resource.Id.loginHint);
            hlink.SetText(Android.Text.Html.FromHtml("<a href=\"http://www.google.com\">password</a>"), TextView.BufferType.Spannable);
            hlink.MovementMethod = LinkMovementMethod.Instance;
        
        }

        public string username
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.loginUsername).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.loginUsername).Text = value;
            }
        }

        public string password
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.loginPassword).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.loginPassword).Text = value;
            }
        }

        public string serverAddr
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.loginServerAddress).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.loginServerAddress).Text = value;
            }
        }

        /// <summary>
        /// Always returns true straight away; the outcome arrives later in loginCallBack.
        /// PushClient.GetRegistrationId supplies the device id sent with the request.
        /// </summary>
        public bool login()
        {
            Helper.Processing(context, "Loging In...");
            WebServices.loginRequest(serverAddr, username, password, PushClient.GetRegistrationId(context), loginCallBack);
            return true;
        }

        /// <summary>
        /// Helper.Finish runs before any branch. A completed request with an empty body is treated
        /// as missing credentials.
        /// </summary>
        private void loginCallBack(bool isComplete, string content)
        {
            Helper.Finish();
            if (isComplete)
            {
                if (content.Equals(string.Empty))
                {
                    context.RunOnUiThread(delegate() { Helper.msg(context, "Please Enter your username and password"); });
                }
                else
                {
                    // Reads email, accessToken, id, isTimesheetEnabled and isProjectEnabled with
                    // their quotes stripped; int.Parse and bool.Parse throw on any other text.
                    JsonValue data = JsonValue.Parse(content);

                    string rEmail = data["email"].ToString().Trim(new char[]{'"'});
                    string rAccessToken = data["accessToken"].ToString().Trim(new char[]{'"'});
                    int rid = int.Parse(data["id"].ToString().Trim(new char[] { '"' }));

                    bool tsE = bool.Parse(data["isTimesheetEnabled"].ToString().Trim(new char[] { '"' }));
                    bool pE = bool.Parse(data["isProjectEnabled"].ToString().Trim(new char[] { '"' }));

                    Console.WriteLine(pE);

                    // The two flags are kept in MainApplication.permission for use by other pages.
                    MainApplication.permission = new UserPermission()
                    {
                        isProjectEnabled = pE,
                        isTimesheetEnabled = tsE
                    };

                    // The token goes through MobileQuickBox.Other.Other_ before it is handed to
                    // Helper.LoginUser; the requests in this document pass
                    // MainApplication.systemAccessToken through MobileQuickBox.Other._Other.
                    string encodedToken = MobileQuickBox.Other.Other_(rAccessToken) ;

                    Helper.LoginUser(rid, rEmail, encodedToken, serverAddr);

                    // StartUpActivity is opened with the "Login" extra, and the current activity
                    // is finished so Back does not return to the login form.
                    Intent i = new Intent(context, typeof(StartUpActivity));
                    i.PutExtra("Login", true);
                    context.StartActivity(i);
                    context.Finish();
                }
            }
            else
            {
                context.RunOnUiThread(delegate() { Helper.Alert(context, "Error", "Please check your internet and server address."); });
            }
        }
    }

    /// <summary>
    /// A single Dialog that shows either the check-in content (the view passed in, which also holds
    /// the cancel button) or a check-out layout. It acts on one ComplexItem in the list's
    /// ComplexItemAdapter.
    /// </summary>
    class DialogPage : Page
    {
        Button checkInBtn, cancelBtn, checkOutBtn;
        Dialog page;
        /// <summary>
        /// The item being acted on; set by ShowCheckOutIn and read by every button handler and
        /// callback.
        /// </summary>
        ComplexItem task;
        View checkin,checkout;
        ListView lv;
        int index;

        /// <summary>
        /// The ref ListView is only copied into lv. d is both the base view and the check-in
        /// content, so view and checkin are the same object.
        /// </summary>
        public DialogPage(ref ListView lv, View d, int width, Activity a)
            : base(d, a)
        {
            this.lv = lv;
            checkin = d;
            // Check-out content is inflated from Resource.Layout.Dialog without a parent.
            checkout = context.LayoutInflater.Inflate(Resource.Layout.Dialog, null);
            // Each button is the dialogButtonItem inside its own included item layout, so the
            // lookup goes through the container id first.
            cancelBtn = view.FindViewById(Resource.Id.checkinSubmitButton).FindViewById<Button>(Resource.Id.dialogButtonItem);
            view.FindViewById(Resource.Id.checkinSubmitButton).FindViewById<ImageView>(Resource.Id.dialogImageItem).SetImageResource(Resource.Drawable.cancel);
            cancelBtn.Text = "Cancel Task";
            checkInBtn = checkin.FindViewById(Resource.Id.checkinNowButton).FindViewById<Button>(Resource.Id.dialogButtonItem);
            checkInBtn.Text = "Check in Now";
            checkOutBtn = checkout.FindViewById<Button>(Resource.Id.dialogButtonItem);
            checkOutBtn.Text = "Check Out";
            // The dialog is given the check-in content first; ShowCheckOutIn replaces it on every
            // call.
            page = new Dialog(a, Resource.Style.DialogTheme);
            page.SetContentView(view);
            // The dialog gets the given width and its content's height.
            page.Window.SetLayout(width, ViewGroup.LayoutParams.WrapContent);

            checkInBtn.Click += HandleCheckInClick;
            cancelBtn.Click += HandleCancelClick;
            checkOutBtn.Click += HandleCheckOut;
        }

        /// <summary>
        /// Reads aviComment from the check-in content.
        /// </summary>
        public string comment
        {
            get
            {
                return view.FindViewById<EditText>(Resource.Id.aviComment).Text;
            }
            set
            {
                view.FindViewById<EditText>(Resource.Id.aviComment).Text = value;
            }
        }

        /// <summary>
        /// Must be called before any button is used, because the handlers and callbacks read task.
        /// </summary>
        public void ShowCheckOutIn(bool checkIn, ref ComplexItem c, int itemIndex)
        {
            task = c;
            index = itemIndex;

            if (checkIn)
                page.SetContentView(checkin);
            else
                page.SetContentView(checkout);

            loadPage();
        }

        void HandleCancelClick(object sender, EventArgs e)
        {
            Helper.Processing(context, "Cancelling Schedule");
            // Sends the current task's itemID as a string; finishCancelling handles the reply.
            WebServices.CancelSchedule(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), task.itemID + string.Empty, finishCancelling);
        }


        void HandleCheckInClick(object sender, EventArgs e)
        {
            Helper.Processing(context, "Checking In");
            // The check-in payload is the current local time, the user id and the task's itemID.
            object dataObj = new { st = DateTime.Now, eId = MainApplication.systemUserId, scId = task.itemID };
            WebServices.CheckInSchedule(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), dataObj, finishCheckingIn);
        }

        void HandleCheckOut(object sender, EventArgs e)
        {
            Helper.Processing(context, "Checking Out");
            WebServices.CheckOutSchedule(MainApplication.systemUserId + string.Empty, MobileQuickBox.Other._Other(MainApplication.systemAccessToken), task.itemID + string.Empty, finishCheckingOut);
        }

        /// <summary>
        /// Only shows the dialog and does not call the base loadPage.
        /// </summary>
        public override void loadPage()
        {
            page.Show();
        }

        /// <summary>
        /// A completed check-in succeeds when the body parses to a non-zero integer; int.Parse
        /// throws on a non-numeric body.
        /// </summary>
        private void finishCheckingIn(bool isComp, String content)
        {
            if (isComp)
            {
                Helper.Finish();
                if (int.Parse(content)!=0)
                {
                    Helper.msg(context, "Checked In");
                    // Marks the task checked in, refreshes the list and closes the dialog on the
                    // UI thread.
                    context.RunOnUiThread(delegate()
                    {
                        task.Selected = true;
                        ((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
                        page.Dismiss();
                    });
                }
                else
                {
                    Helper.msg(context, "Check In failed");
                    page.Dismiss();
                }
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }


        /// <summary>
        /// A completed check-out succeeds only on the body "true", and then the task is removed
        /// from the adapter's items.
        /// </summary>
        private void finishCheckingOut(bool isComp, String content)
        {
            if (isComp)
            {
                Helper.Finish();
                Console.WriteLine("Cheecking: " + content);
                if (content.Equals("true"))
                {
                    context.RunOnUiThread(delegate()
                    {
                        Helper.msg(context, "Checked Out");
                        // Remove matches the item by reference, so task must be the same object
                        // that the adapter holds.
                        task.Selected = false;
                        ((ComplexItemAdapter)lv.Adapter).items.Remove(task);
                        ((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
                        page.Dismiss();
                    });
                }
                else
                {
                    Helper.msg(context, "Check Out failed");
                    page.Dismiss();
                }
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }

        /// <summary>
        /// A cancel succeeds only on the body "true", which closes the dialog and drops the task
        /// from the list.
        /// </summary>
        private void finishCancelling(bool isComp, String content)
        {
            if (isComp)
            {
                Helper.Finish();
                if (content.Equals("true"))
                {
                    context.RunOnUiThread(delegate()
                    {
                        Helper.msg(context, "Canceled Schedule");
                        page.Dismiss();
                        ((ComplexItemAdapter)lv.Adapter).items.Remove(task);
                        ((ComplexItemAdapter)lv.Adapter).NotifyDataSetChanged();
                    });
                }
                else
                {
                    Helper.msg(context, "Cancel Schedule failed");
                    page.Dismiss();
                }
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }

    }

    /// <summary>
    /// Task list for ProjID. It owns the detail and edit pages and records the navigation depth in
    /// Helper.TASK_MENU_LEVEL, which NavigateBack reads.
    /// </summary>
    class TaskManagementPage : Page
    {
        public TaskDetails tD;
        TaskComment tComm;
        TaskLogs tLog;
        TaskEdit tEdit;
        TaskItemAdapter tiAdp;

        ListView lv;

        public TaskManagementPage(View tList, View tdetails, View tlogEdit,Activity act)
            : base(tList, act)
        {
            // tEdit is built first because TaskDetails takes it as a constructor argument.
            tEdit = new TaskEdit(tlogEdit, act);
            tD = new TaskDetails(tdetails,tEdit,context);
            lv = view.FindViewById<ListView>(Resource.Id.taskListView);
            lv.ItemClick += HandleTaskItemClick;
            Helper.SetDivider(lv);
            SetActionButtonDefault("Add New Task");
            SetDefaultIcon(Resource.Drawable.folder);
        }

        /// <summary>
        /// A positive value shows a back button; zero or less shows the menu button. The value is
        /// sent as a string with getTaskList.
        /// </summary>
        public int ProjID { get; set; }

        /// <summary>
        /// Does not call the base handler; each press builds a NewTaskPage from a freshly inflated
        /// NewTask layout.
        /// </summary>
        public override void HandleDefaultButtonAction(object sender, EventArgs e)
        {
            //Show a page of new task
            new NewTaskPage(ProjID, context, context.LayoutInflater.Inflate(Resource.Layout.NewTask, null)).loadPage();
        }


        /// <summary>
        /// tiAdp is assigned in finishLoadingList, so a position refers to the list from the last
        /// completed load.
        /// </summary>
        void HandleTaskItemClick(object sender, ListView.ItemClickEventArgs e)
        {
            tD.loadPage(tiAdp.GetItemAtPosition(e.Position));
        }

        /// <summary>
        /// Resets the level to 0, shows an empty adapter and a loading header, then requests the
        /// list; finishLoadingList fills it in.
        /// </summary>
        public override void loadPage()
        {
            base.loadPage();
            if (ProjID > 0)
            {
                SetBackButtonDefault();
            }
            else
            {
                SetDefaultMenuButton();
            }

            Helper.TASK_MENU_LEVEL = 0;
            view.FindViewById<TextView>(Resource.Id.taskHeaderTilte).Text = "Loading Tasks".ToUpper();
            lv.Adapter = new TaskItemAdapter(context, new List<TaskItem>());
            Helper.Processing(context, string.Empty);
            WebServices.getTaskList(MainApplication.systemUserId + string.Empty,ProjID+string.Empty,finishLoadingList);
        }

        /// <summary>
        /// An empty body gives an empty result and the "no task" header; tasks are built only from
        /// non-empty replies.
        /// </summary>
        private void finishLoadingList(bool isComplete, string content)
        {
            if (isComplete)
            {
                int compTotal = 0;
                Helper.Finish();
                List<TaskItem> result = new List<TaskItem>();
                Console.WriteLine(ProjID + " Content " + content);
                if (!string.IsNullOrEmpty(content))
                {
                    JsonValue jsonDoc = JsonValue.Parse(content);
                    foreach (JsonObject jsonvalue in jsonDoc)
                    {
                        int comp = int.Parse(jsonvalue["Completion"].ToString().Trim(new char[] { '"' }));
                        // Finished tasks, at exactly 100, are not listed and do not count toward
                        // compTotal.
                        if (comp != 100)
                        {
                            compTotal += comp;
                            // TaskName is expected as "title,creator"; tname[1] needs at least one
                            // comma in the name.
                            string[] tname = jsonvalue["TaskName"].ToString().Trim(new char[] { '"' }).Split(new char[] { ',' });

                            // DateTitle is always "Today". Start and end times are shown as HH:mm,
                            // and the due fields come from EndDate.
                            TaskItem item = new TaskItem() { JobTitle = tname[0], 
                                                            DateTitle = "Today",
                                                           DateText = Helper.ConvertJsonStringToDateTime(jsonvalue["StartDate"].ToString().Trim()).ToShortDateString(),
                                                            JobTime = Helper.ConvertJsonStringToDateTime(jsonvalue["StartDate"].ToString().Trim()).ToString("HH:mm") + " - " + Helper.ConvertJsonStringToDateTime(jsonvalue["EndDate"].ToString()).ToString("HH:mm"),
                                                            Priority = int.Parse(jsonvalue["Priority"].ToString().Trim(new char[] { '"' })),  
                                                            Selected = false,
                                                            itemID = int.Parse(jsonvalue["TaskId"].ToString().Trim(new char[] { '"' })),
                                                            createBy = tname[1],
                                                            completion = comp,
                                                            dueDate = Helper.ConvertJsonStringToDateTime(jsonvalue["EndDate"].ToString().Trim()).ToShortDateString(),
                                                            dueTime = Helper.ConvertJsonStringToDateTime(jsonvalue["EndDate"].ToString()).ToString("HH:mm"),
                                                            status = int.Parse(jsonvalue["Status"].ToString().Trim(new char[] { '"' }))
                            };
                            result.Add(item);
                        }
                    }
                }

                // The adapter and header are replaced on the UI thread.
                context.RunOnUiThread(delegate()
                {
                    tiAdp = new TaskItemAdapter(context, result);
                    lv.Adapter = tiAdp;
                    Helper.SetDivider(lv);

                    if (result.Count != 0)
                    {
                        // Average completion is integer division over the listed tasks. Example:
                        // tasks at 100, 50 and 20 list two and give 70 / 2 = 35%.
                        view.FindViewById<TextView>(Resource.Id.taskHeaderTilte).Text = "TASK LIST(" + result.Count + " TASKS) Completion - " + compTotal / result.Count + "%";
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.taskHeaderTilte).Text = "NO TASK HAS BEEN FOUND";
                    }
                });
            }
            else
            {
                Helper.Finish();
                Helper.msg(context, "Timed out, please check your internet connection");
            }
        }
        
        /// <summary>
        /// Returns true when back was handled inside the task pages, and false when the caller
        /// should leave. Level 2 goes to details, level 1 and level 3 (the new-task form) reload
        /// the list, level 0 marks the page left (-2), and -2 returns false again.
        /// </summary>
        public bool NavigateBack()
        {
            if (Helper.TASK_MENU_LEVEL == -2)
            {
                return false;
            }
            else
            {
                switch (Helper.TASK_MENU_LEVEL)
                {
                    // Level 0 sets -2 and returns false, so every later call also returns false
                    // until loadPage resets the level to 0.
                    case 0: Helper.TASK_MENU_LEVEL = -2; return false;
                    case 1: Helper.TASK_MENU_LEVEL = 0; loadPage(); break;
                    case 2: Helper.TASK_MENU_LEVEL = 1; tD.loadPage(); break;
                    case 3: Helper.TASK_MENU_LEVEL = 0; loadPage(); break;
                }
                return true;
            }
        }
    }
}

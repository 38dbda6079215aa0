/*
 * The main screen. It hosts every page, the side menu and the header button. All pages are built
 * once in OnCreate from their own inflated layouts, and Show makes one of them current and calls
 * its loadPage. The menu is built from two lists kept in step, rows for the adapter and pages for
 * clicks, and the project, task and timesheet entries appear only when the user's permissions
 * allow them. The back key first lets the task page step back inside itself, then returns from a
 * project's tasks to the project list, and otherwise asks for a second press before the activity
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Json;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MobileQuickBox;
using QuavaRia;

namespace ValvaNex
{
	/// <summary>
	/// Main screen: a header button, the side menu list and the panel that shows one page at a
	/// time. Every page is created once and reloaded when opened.
	/// </summary>
	[Activity(Label = "@string/app_name")]
	public class StartUpActivity : Activity
	{
		/// <summary>
		/// Set in OnCreate so that static ToggleMainMenu can reach the live screen.
		/// </summary>
		static StartUpActivity instance;
		/// <summary>
		/// Set by the first back press that is not handled elsewhere, and cleared by every Show, so
		/// changing pages starts the exit count again.
		/// </summary>
		public bool backTwice;
		/// <summary>
		/// True while the header button reads "Back"; HandleHeaderClick uses it to choose between
		/// back navigation and toggling the menu.
		/// </summary>
		bool headerIsBack;
		LinearLayout mainPanel;
		ListView menuList;
		Button menuButton;
		Page dashPage, schedulePage, checkInPage, availabilityPage, projectPage, profilePage, timesheetPage;
		TaskManagementPage taskPage;
		// The page last opened from the menu or a redirect; back navigation depends on it.
		Page current;
		List<MenuItem> menuItems;
		/// <summary>
		/// Same length and order as menuItems, so a clicked position indexes both lists.
		/// </summary>
		List<Page> menuPages;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			instance = this;
			SetContentView(Resource.Layout.main);
			mainPanel = FindViewById<LinearLayout>(Resource.Id.mainPanel);
			menuList = FindViewById<ListView>(Resource.Id.menuList);
			menuButton = FindViewById<Button>(Resource.Id.menuButton);
			menuList.ItemClick += HandleMenuClick;
			menuButton.Click += HandleHeaderClick;
			Helper.SetDivider(menuList);

			// The header views exist before the pages, since some pages set the header button
			// in their constructors.
			dashPage = new DashBoardPage(Inflate(Resource.Layout.dashboard), this);
			schedulePage = new SchedulePage(Inflate(Resource.Layout.schedule), this);
			checkInPage = new CheckInPage(Inflate(Resource.Layout.checkin), this);
			availabilityPage = new AvailabilityPage(Inflate(Resource.Layout.availability), this);
			projectPage = new ProjectManagementPage(Inflate(Resource.Layout.projects), this);
			taskPage = new TaskManagementPage(Inflate(Resource.Layout.tasks), Inflate(Resource.Layout.taskdetails), Inflate(Resource.Layout.taskedit), this);
			profilePage = new ProfilePage(Inflate(Resource.Layout.profile), this);
			timesheetPage = new TimesheetPage(Inflate(Resource.Layout.timesheet), this);

			// The dashboard is shown before the menu exists, because the menu may have to wait for
			// the permission call to return.
			Show(dashPage);

			// A fresh login already has its permissions; a restored session asks the server again.
			if (Intent.GetBooleanExtra("Login", false))
				BuildMenu();
			else
				WebServices.CheckUserPermission(MainApplication.systemUserId + string.Empty, Other._Other(MainApplication.systemAccessToken), finishCheckingPermission);
		}

		View Inflate(int layout)
		{
			return LayoutInflater.Inflate(layout, null);
		}

		/// <summary>
		/// Stores the permissions the server reports; on failure the stored ones stay.
		/// </summary>
		private void finishCheckingPermission(bool isComp, string content)
		{
			if (isComp)
			{
				JsonValue data = JsonValue.Parse(content);
				MainApplication.permission = new UserPermission
				{
					isTimesheetEnabled = bool.Parse(data["isTimesheetEnabled"].ToString().Trim('"')),
					isProjectEnabled = bool.Parse(data["isProjectEnabled"].ToString().Trim('"'))
				};
				LocalUser lu = Helper.db.getUser();
				Helper.db.UpdateUser(lu.userId, lu.userEmail, lu.accessToken, lu.server, MainApplication.permission);
			}
			// BuildMenu sets the list adapter, so it runs on the UI thread. It also runs when the
			// call fails, using the permissions already held from the stored session.
			RunOnUiThread(() => BuildMenu());
		}

		void BuildMenu()
		{
			// Fresh lists on each build, so a rebuild never adds duplicate entries.
			menuItems = new List<MenuItem>();
			menuPages = new List<Page>();
			AddMenu(Resource.Drawable.overview_icon, Resource.String.menu_dashboard, Resource.String.menu_dashboard_text, dashPage);
			AddMenu(Resource.Drawable.calendar_lost, Resource.String.menu_schedule, Resource.String.menu_schedule_text, schedulePage);
			AddMenu(Resource.Drawable.chuchu_icon, Resource.String.menu_checkin, Resource.String.menu_checkin_text, checkInPage);
			AddMenu(Resource.Drawable.calendar_lost, Resource.String.menu_availability, Resource.String.menu_availability_text, availabilityPage);
			// With neither permission the menu has five rows: dashboard, schedule, check-in,
			// availability and profile. Position 4 is then the profile, not the timesheet.
			if (MainApplication.permission.isProjectEnabled)
			{
				AddMenu(Resource.Drawable.folder, Resource.String.menu_projects, Resource.String.menu_projects_text, projectPage);
				AddMenu(Resource.Drawable.folderclosed_icon, Resource.String.menu_tasks, Resource.String.menu_tasks_text, taskPage);
			}
			if (MainApplication.permission.isTimesheetEnabled)
				AddMenu(Resource.Drawable.history_icon, Resource.String.menu_timesheet, Resource.String.menu_timesheet_text, timesheetPage);
			AddMenu(Resource.Drawable.save_icon, Resource.String.menu_profile, Resource.String.menu_profile_text, profilePage);
			menuList.Adapter = new MenuAdapter(this, menuItems);
		}

		/// <summary>
		/// The only place rows and pages are added, which keeps the two lists the same length.
		/// </summary>
		void AddMenu(int image, int title, int text, Page page)
		{
			menuItems.Add(new MenuItem { Image = image, Title = title, Text = text });
			menuPages.Add(page);
		}

		void HandleMenuClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			Page page = menuPages[e.Position];
			// ProjID 0 means the task page is not scoped to a project, so back from it does not
			// return to the project list.
			if (page == taskPage)
				taskPage.ProjID = 0;
			Show(page);
			menuList.Visibility = ViewStates.Gone;
		}

		void Show(Page page)
		{
			current = page;
			backTwice = false;
			page.loadPage();
		}

		public LinearLayout GetMainPanel()
		{
			return mainPanel;
		}

		public void SetMenuToMenuBtn()
		{
			headerIsBack = false;
			menuButton.Text = "Menu";
		}

		public void SetMenuToBackBtn()
		{
			headerIsBack = true;
			menuButton.Text = "Back";
		}

		void HandleHeaderClick(object sender, EventArgs e)
		{
			// In back mode the header behaves exactly like the hardware back key.
			if (headerIsBack)
				OnBackPressed();
			else
				ToggleMenu();
		}

		void ToggleMenu()
		{
			menuList.Visibility = menuList.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
		}

		public static void ToggleMainMenu()
		{
			if (instance != null)
				instance.ToggleMenu();
		}

		/// <summary>
		/// Unlike a menu click, this keeps ProjID set, so back from the task page goes to the
		/// project list.
		/// </summary>
		public void RedirectToTaskmanagement(int projId)
		{
			taskPage.ProjID = projId;
			Show(taskPage);
		}

		/// <summary>
		/// Example: on a project's task list with nothing left for NavigateBack to undo, back shows
		/// projectPage. That call to Show clears backTwice, so the next two presses there exit the
		/// app.
		/// </summary>
		public override void OnBackPressed()
		{
			if (current == taskPage)
			{
				if (taskPage.NavigateBack())
					return;
				// The task list of a project goes back to the project list.
				if (taskPage.ProjID > 0)
				{
					Show(projectPage);
					return;
				}
			}
			if (backTwice)
			{
				Finish();
				return;
			}
			backTwice = true;
			Helper.msg(this, "Press back again to exit");
		}
	}
}

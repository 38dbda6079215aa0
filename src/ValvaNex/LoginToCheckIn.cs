using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using PushNotification;
using PushSharp.Client;
using QuavaRia;

namespace ValvaNex
{
	/// <summary>
	/// Launcher: restores a stored session straight into StartUpActivity, otherwise shows the
	/// login form.
	/// </summary>
	[Activity(Label = "@string/app_name", MainLauncher = true)]
	public class LoginToCheckIn : Activity
	{
		LoginPage loginPage;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			MainApplication.baseContext = this;
			PushClient.Register(this, PushHandlerBroadcastReceiver.SENDER_IDS);

			LocalUser lu = Helper.db.getUser();
			// A logout opens this screen with cmd "reLogin", which always shows the form.
			if (lu != null && Intent.GetStringExtra("cmd") != "reLogin")
			{
				MainApplication.systemUserId = lu.userId;
				MainApplication.systemAccessToken = lu.accessToken;
				MainApplication.user = lu.userEmail;
				MainApplication.serverAddr = WebServices.ServiceUrl(lu.server);
				MainApplication.permission = new UserPermission { isTimesheetEnabled = lu.isTimesheetEnabled, isProjectEnabled = lu.isProjectEnabled };
				StartActivity(typeof(StartUpActivity));
				Finish();
				return;
			}
			View v = LayoutInflater.Inflate(Resource.Layout.login, null);
			SetContentView(v);
			loginPage = new LoginPage(v, this);
			v.FindViewById<Button>(Resource.Id.loginButton).Click += delegate { loginPage.login(); };
		}
	}
}

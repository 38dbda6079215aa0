/*
 * Shows and edits the signed-in user's profile, and handles logout. loadPage shows the page and
 * requests the user's details, and finishLoading copies them into the form on the UI thread. The
 * Save button runs saveData, which validates the username and passwords before sending a
 * RestSystemUser to userDetailUpdate; finishSaving then reports the outcome. Logout goes through a
 * Yes/No dialog first.
 */
using System;
using Android.App;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Json;
using System.Web;
using MobileQuickBox.Library;
using MobileQuickBox;
using PushSharp.Client;
using Android.Text;


namespace ValvaNex
{
	class ProfilePage : Page
	{
		Activity act;

		/// <summary>
		/// Sets up the Save action button and a separate logout button whose click only shows the
		/// confirmation dialog.
		/// </summary>
		public ProfilePage (View p,Activity act):base(p,act)
		{
			this.act = act;
			view.FindViewById<ImageView>(Resource.Id.actionbutton_image).SetImageResource(Resource.Drawable.save_icon);

			SetActionButtonDefault ("Save Details");

			Button exitBtn = view.FindViewById<LinearLayout> (Resource.Id.logout_btn).FindViewById<Button> (Resource.Id.actionbutton_text);
			exitBtn.Text = "  Logout";

			view.FindViewById<LinearLayout> (Resource.Id.logout_btn).FindViewById<ImageView> (Resource.Id.actionbutton_image).SetImageResource(Resource.Drawable.logout_icon);
			AlertDialog alert = new AlertDialog.Builder (act).Create ();

			
			alert.SetMessage ("Are sure to log out?");
			// Only when Helper.LogOutUser returns true does Yes unregister push notifications,
			// start LoginToCheckIn with cmd "reLogin", set backTwice and finish this activity.
			alert.SetButton ("Yes", delegate(object sender, DialogClickEventArgs egs) {
				if(Helper.LogOutUser())
				{
					alert.Dismiss();
					
					PushClient.UnRegister(context);
					
					Intent intent = new Intent(context,typeof(LoginToCheckIn));
					intent.PutExtra("cmd","reLogin");
					context.StartActivity(intent);
					((StartUpActivity)context).backTwice = true;
					context.Finish();
		
				}
			});
			alert.SetButton2 ("No", delegate(object sender, DialogClickEventArgs egs) {
				alert.Dismiss();
			});
			exitBtn.Click+=delegate {
				alert.Show();
			};

		}

		/// <summary>
		/// Each form property reads or writes its EditText directly, so a value is whatever is on
		/// screen at the moment it is read.
		/// </summary>
		public String firstname
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.firstname).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.firstname).Text;
			}
		}
		public String lastname
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.lastname).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.lastname).Text;
			}
		}
		public String email
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.acemail).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.acemail).Text;
			}
		}
		public String username
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.username).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.username).Text;
			}
		}
		public String password
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.passwd).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.passwd).Text;
			}
		}
		public String password2
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.passwd2).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.passwd2).Text;
			}
		}

		public String mobileNo
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.mobileNo).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.mobileNo).Text;
			}
		}

		public String postcode
		{
			set
			{
				view.FindViewById<EditText>(Resource.Id.postcode).Text = value;
			}
			get
			{
				return view.FindViewById<EditText>(Resource.Id.postcode).Text;
			}
		}




		/// <summary>
		/// Runs the base action first, which shows "Processing...", and then saves.
		/// </summary>
		override public void HandleDefaultButtonAction (object sender, EventArgs e)
		{
			base.HandleDefaultButtonAction (sender, e);
			saveData ();
		}
		override public void loadPage()
		{
			base.loadPage();
			
			loadData ();
			((StartUpActivity)act).SetMenuToMenuBtn ();
			
		}
		public void loadData()
		{
			Helper.Processing(context,String.Empty);

			// Sends the user id, the access token passed through Other._Other, and the device
			// token; finishLoading receives the reply.
			WebServices.userDetailRequest (MainApplication.systemUserId+String.Empty, Other._Other (MainApplication.systemAccessToken), MainApplication.deviceToken, finishLoading);

		}
		
		/// <summary>
		/// The reply is parsed before the UI-thread block. Each value has its quotes trimmed,
		/// because JsonValue.ToString keeps them.
		/// </summary>
		private void finishLoading(bool isComplete, string content)
		{
			if(isComplete)
			{
				Helper.Finish();
				JsonValue jData = JsonValue.Parse (content);
			
			
				context.RunOnUiThread(delegate{
					firstname=jData["fname"].ToString().Trim(new char[]{'\"'});
					lastname=jData["lname"].ToString().Trim(new char[]{'\"'});
					email=jData["email"].ToString().Trim(new char[]{'\"'});
					// The stored password goes through Other._Other before it is shown. password2
					// is a copy of it, so an untouched form passes the match check in saveData.
					password=Other._Other(jData["password"].ToString().Trim(new char[]{'\"'}));
					password2 = password;
					username=jData["username"].ToString().Trim(new char[]{'\"'});
					postcode=jData["postcode"].ToString().Trim(new char[]{'\"'});
					mobileNo=jData["MobileNumber"].ToString().Trim(new char[]{'\"'});
				});
			}
			else
			{
				Helper.Finish();
				Helper.msg(context,"Timed out, please check your internet connection");
			}
			
		}
		/// <summary>
		/// Checks run in order: username, then both password fields, then whether they match. The
		/// first failure shows an alert and returns without sending a request. The other fields are
		/// sent as typed, even when empty.
		/// </summary>
		public void saveData()
		{
			if (String.IsNullOrEmpty(username)) {
					Helper.Alert (context,"Incorrect input","Please Enter your username");
					return;
				}
			if (String.IsNullOrEmpty(password) || String.IsNullOrEmpty(password2)) {
					Helper.Alert (context,"Incorrect input","Please Enter password and confirm password fields");
					return;
				}
			if (!password.Equals (password2)) {
					Helper.Alert (context,"Incorrect input","Password and confirmed password do not match");
					return;
				}

			Helper.Processing(context,"Saving Details");

			RestSystemUser user = new RestSystemUser ();

			user.fname = firstname;
			user.lname = lastname;
			user.email = email;
			user.postcode = postcode;
			user.username = username;
			user.password = password;
			user.mobile = mobileNo;
			user.id = MainApplication.systemUserId;

			WebServices.userDetailUpdate (user, MainApplication.systemUserId+String.Empty, Other._Other (MainApplication.systemAccessToken), MainApplication.deviceToken, finishSaving);
		}
		private void finishSaving(bool isComplete, string content)
		{
			if(isComplete)
			{
				Helper.Finish();
				Console.WriteLine(content);
				// Only the exact reply "true" counts as saved; any other reply, including an empty
				// one, shows the error message.
				if(content.Equals("true"))
				{
					Helper.msg(context,"Profile has been saved");
				}
				else
				{
					Helper.msg(context,"Profile updating Error");
				}

			}
			else
			{
				Helper.Finish();
				Helper.msg(context,"Timed out, please check your internet connection");
			}
		}
	}
}

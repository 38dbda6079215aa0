using System;
using System.Linq;
using System.Text;
using Android.App;
using PushNotification;
using Android.Content;
using Android.Media;

using Android.Util;
using AlertDialog = Android.App.AlertDialog;
using PushSharp.Client;
using ValvaNex;

namespace PushNotification
{
    /// <summary>
    /// Service required for GCM to work, do not change the name and always inherit from Google.GCM.GCMBaseIntentService
    /// We recommend to do minimal work on this thread, and act upon incoming notifications on a background service          
    /// </summary>
    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        /// <summary>
        /// Sender IDs are read from the receiver so the two classes cannot drift apart.
        /// </summary>
        public PushHandlerService()
            : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {

        }
        /// <summary>
        /// Registration to GCM was successful.
        /// Do something with the token, like register it with an App Server.
        /// </summary>
        protected override void OnRegistered(Context context, string registrationId)
        {
            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Registered: " + registrationId);
            // Nothing here writes the token to storage; it is kept only in
            // MainApplication.deviceToken.
            MainApplication.deviceToken = registrationId;
        }
        /// <summary>
        /// There was a transient error during registration.
        /// Attempts to register should be made later, when the connection is restored or on the next application start.
        /// If it still does not work, check your settings.
        /// </summary>
        protected override void OnUnRegistered(Context context, string registrationId)
        {
            Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Unregistered: " + registrationId);
        }
        /// <summary>
        /// Occurs when message received.
        /// </summary>
        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(PushHandlerBroadcastReceiver.TAG, "GCM Message Received!");

            var msg = new StringBuilder();

            // With no intent or no extras, an empty message is still saved and shown. AppendLine
            // always adds a trailing newline.
            if (intent != null && intent.Extras != null)
            {
                msg.AppendLine(intent.GetStringExtra ("message"));
            }

            // "last_msg" is overwritten on each message, so only the latest one is kept.
            var prefs = GetSharedPreferences(context.PackageName, FileCreationMode.Private);
            var editor = prefs.Edit();
            editor.PutString("last_msg", msg.ToString());
            // Commit writes synchronously, so the text is stored before the notification appears.
            editor.Commit();

            createNotification("Mframework", msg.ToString());
        }

        /// <summary>
        /// There is a problem with  the Device could not register
        /// </summary>
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            // The base class decides whether registration is retried.
            return base.OnRecoverableError(context, errorId);
        }
        /// <summary>
        /// There is a problem with the Device Connection could not register by an error
        /// </summary>
        protected override void OnError(Context context, string errorId)
        {
            Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }

        /// <summary>
        /// Show the notification
        /// </summary>
        private void createNotification(string title, string desc)
        {
            //Create notification
            var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;

            //Create an intent to show ui
            var uiIntent = new Intent(this, typeof(LoginToCheckIn));
            // NewTask is needed because this starts from a service. ClearTop with SingleTop reuses
            // an existing LoginToCheckIn instead of stacking a new one.
            uiIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.SingleTop);

            //Create the notification
            //we use the pending intent, passing our ui intent over, which will get called
            //when the notification is tapped.
            var notification = new Notification(Resource.Drawable.rensato_logo, title);
            notification.Flags = NotificationFlags.AutoCancel;
            notification.Defaults = NotificationDefaults.Lights;
            // CancelCurrent replaces any earlier pending intent that used request code 0.
            notification.SetLatestEventInfo(this, title, desc, PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.CancelCurrent));
            notification.Icon = Resource.Drawable.rensato_logo;
            notification.Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            // The pattern is in milliseconds: wait 100, vibrate 300, wait 200, vibrate 300. The
            // fixed id 1 passed to Notify makes each message replace the previous notification.
            notification.Vibrate = new long[] { 100, 300, 200, 300 };

            //Show the notification
            notificationManager.Notify(1, notification);
        }
    }
}

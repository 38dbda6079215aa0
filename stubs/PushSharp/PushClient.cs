// Stand-in for the PushSharp GCM client (PushSharp.Client): registration ids and messages delivered to the app's push service.
using System;
using System.Linq;
using Android;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
	public static class GCMConstants
	{
		public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.SEND";
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
		public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
		public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
	}

	public class PushHandlerBroadcastReceiverBase<T> : BroadcastReceiver where T : PushHandlerServiceBase { }

	public abstract class PushHandlerServiceBase : Service
	{
		protected PushHandlerServiceBase (params string[] senderIds) { }

		protected internal abstract void OnRegistered (Context context, string registrationId);

		protected internal abstract void OnUnRegistered (Context context, string registrationId);

		protected internal abstract void OnMessage (Context context, Intent intent);

		protected internal virtual bool OnRecoverableError (Context context, string errorId) { return true; }

		protected internal abstract void OnError (Context context, string errorId);
	}

	public static class PushClient
	{
		static Device device;
		static string registrationId;

		/// <summary>push TEXT: a message for the app's service, its extras holding "message" = TEXT.</summary>
		static PushClient ()
		{
			Device.Commands ["push"] = text => {
				var service = Service ();
				service.OnMessage (Application.Context, new Intent (Application.Context, service.GetType ()).PutExtra ("message", text));
			};
		}

		/// <summary>The T of the app's receiver, created as Android would create the service.</summary>
		static PushHandlerServiceBase Service ()
		{
			var receiver = Device.Current.Types.First (t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition () == typeof (PushHandlerBroadcastReceiverBase<>));
			return (PushHandlerServiceBase)Activator.CreateInstance (receiver.BaseType.GetGenericArguments () [0]);
		}

		public static void Register (Context context, params string[] senderIds)
		{
			device = Device.Current;
			// No request is made and the sender ids are ignored. A random id is made and passed to
			// the service's OnRegistered at once, whereas the GCM client gets the id from Google's
			// servers and delivers it later in a registration intent.
			registrationId = "APA91b" + Guid.NewGuid ().ToString ("N");
			Service ().OnRegistered (context, registrationId);
		}

		public static string GetRegistrationId (Context context)
		{
			return device == Device.Current ? registrationId : "";
		}

		public static void UnRegister (Context context)
		{
			var old = GetRegistrationId (context);
			registrationId = "";
			Service ().OnUnRegistered (context, old);
		}
	}
}

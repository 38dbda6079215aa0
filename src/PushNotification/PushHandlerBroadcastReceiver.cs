/*
 * Declares the receiver for GCM retry, registration-callback and message intents. It is limited to
 * one category and to senders holding the GCM intents permission, and it names PushHandlerService
 * as the base class's service type.
 */
using Android.App;
using PushSharp.Client;
using Android.Content;

namespace PushNotification
{
    /// <summary>
    /// This is our Receiver 
    /// BroadcastReceivers are simple components that listen for incoming intents and handle them
    /// </summary>   
    [BroadcastReceiver(Permission = GCMConstants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new string[] { GCMConstants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new string[] { "com.rensato.mobileFramework" })]
    [IntentFilter(new string[] { GCMConstants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "com.rensato.mobileFramework" })]
    [IntentFilter(new string[] { GCMConstants.INTENT_FROM_GCM_MESSAGE }, Categories = new string[] { "com.rensato.mobileFramework" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        // Every log call in PushHandlerService uses this tag.
        public const string TAG = "PushSharp-GCM";
        // Passed to the PushHandlerService constructor as the sender IDs to register with.
        public static string[] SENDER_IDS = new string[] {"GCM_SENDER_ID_PLACEHOLDER"};
    

    }
}

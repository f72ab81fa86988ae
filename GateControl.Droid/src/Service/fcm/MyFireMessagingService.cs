/*
 * Receives Firebase Cloud Messaging pushes and token refreshes for the gate app. OnMessageReceived
 * copies the payload into the shared data Bundle and json object. It then either forwards
 * statusChanges JSON to the status view, or wraps the payload in a Data object and switches on the
 * type parsed from its ExtraData. Every handled type but Gate goes through pushAdapterByType,
 * which publishes an intent over the MvvmCross messenger while the app is in the foreground and
 * otherwise posts a system notification through CreateNotification. Several types also call
 * MakeToast, which acts only in the background. OnNewToken stores a changed token in Settings and
 * raises a resend flag.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using Android.App;
using Android.Graphics;
using Android.Media;

using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Firebase.Messaging;
using Java.Lang;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Org.Json;
using GateControl.Droid.Views;
using GateControl.Droid.Service.Push;
using GateControl.Messages;
using GateControl.Services;
using GateControl.Models.PushModels;
using Intent = Android.Content.Intent;
using GateControl.Droid.Utils;
using static GateControl.Utils.PushMessageParser;
using GateControl.Utils;
using static GateControl.Utils.PushType;
using Android.Content.Res;
using GateControl.Models;

namespace GateControl.Droid.Service.fcm
{
    /// <summary>
    /// The intent filter on the FCM messaging event lets Firebase deliver messages and new tokens
    /// to this service, and the Name attribute fixes the Java class name Android sees.
    /// </summary>
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [Service(Exported = true, Name = "hu.tell.meltatia_gatecontrol.Service.Fcm.MyFireMessagingService")]
    class MyFireMessagingService : FirebaseMessagingService
    {
        // putRemoteMsgToBundle fills this with every data key plus the notification title and
        // body, and OnMessageReceived copies it into the intent extras. The same instance is
        // reused by later messages, so keys put by an earlier push remain unless a later push
        // overwrites them.
        private Bundle data = new Bundle();
        // Holds the same data keys as the bundle but not title or body. Its string form is what
        // statusChanges forwards and what Data receives.
        private JSONObject json = new JSONObject();
        // The channel id and name are shared by CreateNotification, which registers the channel,
        // and MakeToast, which reads the channel's importance to decide whether to show a toast.
        private string channel_name = "meltatia_channel_name3343";
        private string channel_id = "meltatia_channel_id3343";
        private string tag = "OnMessageReceived";
        // Created on the first toast and reused afterwards.
        private Handler _handler;

        public override void OnNewToken(string p0)
        {
            base.OnNewToken(p0);

            Log.Info(tag, "Refreshed token: " + p0);
            // A token is stored only if it is non-empty and differs from the saved one, and
            // SavedIsReSendPushReg is raised with it. An unchanged or empty token leaves both
            // settings as they are.
            if (Settings.SavedFcmToken != p0 && p0.Length > 0)
            {
                Log.Info(tag, "OnNewToken(string p0) ==> new token: " + p0);

                Settings.SavedFcmToken = p0;
                Settings.SavedIsReSendPushReg = true;
            }
        }
        // Flattens the payload, passes statusChanges messages to the status screen, and then
        // dispatches on the type parsed from ExtraData.
        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            System.Console.WriteLine(tag + ", I am in OnMessageReceived.");

            // This must run before anything reads json or data, because only this step fills them.
            putRemoteMsgToBundle(remoteMessage);

            // OptString returns null when "type" is missing, so such messages skip the
            // statusChanges branch.
            string type = json.OptString("type", null);

            Log.Info("RegistrationIntentService", "type = " + type);
            Log.Info("RegistrationIntentService", "json = " + json.ToString());

            // statusChanges messages (a silent push of the device status) go to the status screen
            // as they came; they produce no intent and no notification.
            if (type != null && type.Equals("statusChanges"))
            {
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new SendStatusToViewMessage(this, json.ToString()));
                return;
            }

            // In this method the intent only carries the bundle as extras into Data and is not
            // started.
            var destinationClass = Java.Lang.Class.FromType(typeof(MyFireMessagingService));
            Android.Content.Intent intent = new Android.Content.Intent(this, destinationClass);
            intent.PutExtras(data);

            string jsonData = json.ToString();
            GateControl.Droid.Service.Push.Data pushData = new GateControl.Droid.Service.Push.Data(intent, jsonData);

            Log.Info("RegistrationIntentService", pushData.ToString());
            // If ExtraData is empty, processing stops here with no message, notification or toast.
            if (!string.IsNullOrEmpty(pushData.ExtraData))
            {
                Log.Info("RegistrationIntentService", pushData.ExtraData);
                var dataType = ParseDataType(pushData.ExtraData);

                // A parsed type that has no case below is ignored.
                switch (dataType)
                {
                    case AddUser:
                        pushAdapterByType(pushData, pushData.ExtraData, dataType);
                        break;
                    case UserChangedSimId:
                        // For UserChangedSimId, only the extracted SIM id is passed on as dataKey,
                        // not the whole ExtraData.
                        var userSimid = UserChangedSimid(pushData.ExtraData);
                        pushAdapterByType(pushData, userSimid, dataType);
                        break;
                    case UserDeleted:
                        // UserDeleted and Closed pass no dataKey, so the receiver gets only the
                        // target view and the type.
                        pushAdapterByType(pushData, dataType: dataType);
                        break;
                    case PushType.DeniedUser:
                        // The parsed object is used only for the toast text, and the receiver
                        // still gets the raw ExtraData.
                        var deniedUser = ParseDeniedUser(pushData.ExtraData);
                        pushAdapterByType(pushData, pushData.ExtraData, dataType);
                        MakeToast(deniedUser.name + " , " + deniedUser.msg);
                        break;
                    case Closed:
                        pushAdapterByType(pushData, dataType: dataType);
                        break;
                    case Gate:
                        // Gate bypasses pushAdapterByType. In the foreground it publishes the raw
                        // ExtraData as an AndroidPushDataMessage rather than an intent, and in the
                        // background it goes straight to CreateNotification.
                        if (isForeground())
                        {
                            System.Console.WriteLine(tag + ", before Publish(new AndroidPushDataMessage...");
                            Mvx.IoCProvider.Resolve<IMvxMessenger>()
                                .Publish(new AndroidPushDataMessage(this, pushData.ExtraData));
                        }
                        else
                        {
                            CreateNotification(pushData, pushData.ExtraData, dataType);
                        }
                        break;
                    case PushType.GateError:
                        var simid = GateErrorSimId(pushData.ExtraData);
                        pushAdapterByType(pushData, simid, dataType);
                        // The toast uses the push's Message, not ExtraData.
                        MakeToast(pushData.Message);
                        break;
                    case Offline:
                        var simidOffline = GateErrorSimId(pushData.ExtraData);
                        pushAdapterByType(pushData, simidOffline, dataType);

                        // The gate name comes from matching the SIM id against the saved button
                        // list under "newButtonListKey". If the list is empty or nothing matches,
                        // the toast ends with an empty name. If a button named "North" matches,
                        // the toast is the offline text followed by "North".
                        var areas = AppSettings.GetInstance(this).ReadValue("newButtonListKey", new List<NewButtonItem>());
                        string areaName = string.Empty;

                        foreach (var area in areas)
                        {
                            if (area.SimId == simidOffline)
                            {
                                areaName = area.GateName;
                                break;
                            }
                        }

                        MakeToast(GetText(Resource.String.A_kapu_offline_allapotba_kerult) + areaName);
                        break;
                    case InvalidPushTokenError:
                        // This is the same lookup as in Offline, except that the SIM id comes from
                        // RingSimId.
                        var simidInvalidPushTokenError = RingSimId(pushData.ExtraData);
                        pushAdapterByType(pushData, simidInvalidPushTokenError, dataType);

                        var areasList = AppSettings.GetInstance(this).ReadValue("newButtonListKey", new List<NewButtonItem>());
                        string areaNameInvalidPushTokenError = string.Empty;

                        foreach (var area in areasList)
                        {
                            if (area.SimId == simidInvalidPushTokenError)
                            {
                                areaNameInvalidPushTokenError = area.GateName;
                                break;
                            }
                        }

                        // The toast reads as the asterisk text, then the gate name, a period and a
                        // line break, and then the indefinitely-offline text.
                        string textA = GetText(Resource.String.Asterisk);
                        string textB = areaNameInvalidPushTokenError + ". \n";
                        string textC = GetText(Resource.String.A_kapu_offline_hatarozatlan_ideig_fut);

                        MakeToast(textA + textB + textC);
                        break;
                    case OpenFailed:
                        pushAdapterByType(pushData, pushData.ExtraData, dataType);
                        // The receiver gets the raw ExtraData, and only msg from the parsed object
                        // is translated for the toast.
                        var errorobj = GetOpenFailed(pushData.ExtraData);
                        MakeToast(TranslateMessage(errorobj.msg));
                        break;
                }
            }
        }

        // Both branches get the same pushMessage and dataType. The foreground branch hands a
        // finished intent to listeners of PushAdapterMessage. The background branch lets
        // CreateNotification build its own intent and wrap it in a notification.
        public void pushAdapterByType(Data data, string pushMessage = null, PushType? dataType = null)
        {
            if (isForeground())
            {
                var intent = getIntentFromPushData(data, pushMessage, dataType);
                System.Console.WriteLine(tag + ", before Publish(new PushAdapterMessage...");
                Mvx.IoCProvider.Resolve<IMvxMessenger>()
                    .Publish(new PushAdapterMessage(this, intent));
            }
            else
            {
                CreateNotification(data, pushMessage, dataType);
            }
        }

        // GetMyMemoryState fills the info for this process. Only Importance.Foreground counts, so
        // a visible but non-foreground app is treated as background.
        private bool isForeground()
        {
            var varappinfo = new ActivityManager.RunningAppProcessInfo();
            ActivityManager.GetMyMemoryState(varappinfo);
            return varappinfo.Importance == Importance.Foreground;
        }

        private void putRemoteMsgToBundle(RemoteMessage remoteMessage)
        {
            // RemoteMessage.Data is copied into a .NET dictionary before it is enumerated.
            var dataIDictionary = new Dictionary<string, string>(remoteMessage.Data);
            foreach (var item in dataIDictionary)
            {
                data.PutString(item.Key, item.Value);
                json.Put(item.Key, item.Value);
                Log.Info("fcm", "key: " + item.Key + ", value: " + item.Value);
            }

            // Title and body from a notification payload go into the bundle only, never into json.
            if (remoteMessage.GetNotification() != null)
            {
                if (remoteMessage.GetNotification().Title != null)
                {
                    data.PutString("title", remoteMessage.GetNotification().Title);
                }

                if (remoteMessage.GetNotification().Body != null)
                {
                    data.PutString("body", remoteMessage.GetNotification().Body);
                }
            }
        }

        public Intent getIntentFromPushData(Data data, string pushMessage = null, PushType? dataType = null)
        {
            // If the view maps to no activity, the returned intent has no component.
            var intent = new Intent();
            Type destinationClass = ConvertToDestinationView(data.View);
            if (destinationClass != null)
            {
                intent = new Intent(this, destinationClass);
            }

            if (!string.IsNullOrEmpty(pushMessage))
                intent.PutExtra("dataKey", pushMessage);

            // Unlike CreateNotification, this method always sets the "type" extra: it is an empty
            // string when dataType is null and otherwise the JSON serialization of the enum value.
            var dataTypeObject = "";
            if (dataType != null)
            {
                dataTypeObject = JsonConvert.SerializeObject(dataType);
                Log.Info("OnMessageReceived", "dataTypeObject: " + dataTypeObject);
            }

            return intent.PutExtra("type", dataTypeObject);
        }

        public void CreateNotification(Data data, string pushMessage = null, PushType? dataType = null)
        {
            var notificationManager = GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

            if (notificationManager != null)
            {
                var random = new Random();
                // random.Next(8999) returns 0 to 8998, so rand is 1000 to 9998. rand is the
                // notification id, so two pushes that draw the same number replace one another.
                int rand = random.Next(8999) + 1000;

                Type destinationClass = ConvertToDestinationView(data.View);
                Intent intent = new Intent();
                if (destinationClass != null)
                {
                    intent = new Intent(this, destinationClass);
                }

                // The stored counter makes each intent's data URI distinct: a push id of 5 gives a
                // URI ending in /5, and the next push gets /6.
                int pushId = AppSettings.GetInstance(this).GetAndIncrementPushId();
                intent.SetData(Android.Net.Uri.Parse("hu.tell://notif/" + pushId));
                if (!string.IsNullOrEmpty(pushMessage))
                    intent.PutExtra("dataKey", pushMessage);

                if (dataType != null)
                {
                    var dataTypeObject = JsonConvert.SerializeObject(dataType);
                    Log.Info("OnMessageReceived", "dataTypeObject: " + dataTypeObject);
                    intent = intent.PutExtra("type", dataTypeObject);
                }

                // With request code 0 and no flags, GetActivity returns an existing PendingIntent
                // when the action, data and component match, because extras are not compared. The
                // distinct data URI is what keeps each notification's own dataKey and type.
                var pendingIntent = PendingIntent.GetActivity(this, 0, intent, 0);

                Android.Net.Uri sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    NotificationImportance importance = NotificationImportance.Default;
                    // The channel is rebuilt and registered for every notification. Registering an
                    // existing id does not reset settings the user has changed.
                    NotificationChannel channel = new NotificationChannel(channel_id, channel_name, importance);
                    channel.EnableVibration(true);
                    // Android reads the pattern as alternating wait and vibrate times in
                    // milliseconds: wait 1 s, vibrate 1 s, wait 1 s, vibrate 1 s, wait 1 s.
                    channel.SetVibrationPattern(new long[] { 1000, 1000, 1000, 1000, 1000 });
                    channel.EnableLights(true);
                    channel.SetSound(null, null);
                    Log.Info(tag, "SetSound: " + sound.Authority);

                    Notification notification = new Notification.Builder(this, channel_id)
                        .SetContentTitle(data.Title)
                        .SetContentText(data.Message)
                        .SetSmallIcon(Resource.Drawable.notification_white_24dp)
                        .SetColor(Resource.Color.color_bg)
                        .SetWhen(JavaSystem.CurrentTimeMillis())
                        .SetAutoCancel(true)
                        .SetChannelId(channel_id)
                        .SetContentIntent(pendingIntent)
                        .Build();


                    notificationManager.CreateNotificationChannel(channel);

                    notificationManager.Notify(rand, notification);

                    Log.Info(tag, "notificationManager.AreNotificationsEnabled(): " + notificationManager.AreNotificationsEnabled().ToString());

                    // The sound plays only when notifications are enabled app-wide and the
                    // channel's importance is not None.
                    if (notificationManager.AreNotificationsEnabled() &&
                        notificationManager.GetNotificationChannel(channel_id).Importance != NotificationImportance.None)
                    {
                        //The channel plays no sound itself, so the sound is played manually if notifications are allowed.

                        var ringtone = RingtoneManager.GetRingtone(this.ApplicationContext, sound);
                        ringtone.Play();
                    }
                }
                else
                {
                    Log.Info(tag, "Build.VERSION.SdkInt < Build.VERSION_CODES.O.");

                    Notification notification = new Notification.Builder(this)
                        .SetContentTitle(data.Title)
                        .SetContentText(data.Message)
                        .SetSmallIcon(Resource.Drawable.notification_white_24dp)
                        .SetColor(Resource.Color.color_bg)
                        .SetWhen(JavaSystem.CurrentTimeMillis())
                        .SetAutoCancel(true)
                        .SetContentIntent(pendingIntent)
                        .Build();

                    // Before channels existed, the sound is attached only when the app's
                    // notifications are enabled, while vibration is set in either case.
                    if (NotificationManagerCompat.From(this).AreNotificationsEnabled())
                    {
                        notification.Sound = sound;
                    }

                    notification.Vibrate = new long[] { 1000, 1000, 1000, 1000, 1000 };

                    notificationManager.Notify(rand, notification);
                }
            }
        }

        // Maps the push's view string to an activity type. Any other value, including null,
        // returns null, and callers then keep an intent with no target.
        private Type ConvertToDestinationView(string view)
        {
            switch (view)
            {
                case "AddOrDeleteUser":
                    return typeof(AddOrDeleteUserView);

                case "Dashboard":
                    return typeof(DashboardView);

                default:
                    return null;
            }
        }

        // Shows a toast only in the background, and only when notifications are enabled; on
        // Android 8.0 and later the channel's importance must also not be None. In the foreground
        // it does nothing.
        private void MakeToast(string message)
        {
            if (isForeground())
            {
                return;
            }

            bool isNotifications = false;
            NotificationManager notificationManager = GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                isNotifications = notificationManager.AreNotificationsEnabled()
                    && notificationManager.GetNotificationChannel(channel_id).Importance != NotificationImportance.None ? true : false;
            }
            else
            {
                isNotifications = NotificationManagerCompat.From(this).AreNotificationsEnabled();
            }

            if (isNotifications)
            {
                // The handler is bound to MainLooper, so CustomToast.ShowToast runs on the main
                // thread rather than on the thread that delivers the message.
                if (_handler == null)
                    _handler = new DashboardView.MyHandler(this.MainLooper);

                _handler.Post(() =>
                {
                    CustomToast.ShowToast(this, message);
                });
            }
        }
    }
}

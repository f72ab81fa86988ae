/*
 * Sends SMS messages and opens the dialer, working against the current top activity from the
 * MvvmCross container. With a usable body and number, SendSms sends directly through SmsManager
 * and registers a one-shot receiver for the SMS_SENT broadcast, which toasts a localized result.
 * Otherwise it opens the SMS app with the body prefilled. Java exceptions in either method are
 * shown as an error toast rather than thrown.
 */
using GateControl.Droid.Utils;
using GateControl.Enums;
using GateControl.Services;
using GateControl.Utils;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android;
using Android.App;
using Android.Content;
using Android.Telephony;
using Android.Net;
using Java.Security;

namespace GateControl.Droid.Service
{
    public class SmsService : ISmsService
    {

        private const string SENT = "SMS_SENT";
        private const string DELIVERED = "SMS_DELIVERED";

        private Activity topActivity
        {
            get
            {
                IMvxAndroidCurrentTopActivity currentTopActivity;
                currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                return currentTopActivity.Activity;
            }
        }

        public void SendSms(string body, string phoneNumber)
        {
            try
            {
                // Direct sending needs a non-empty body and a number longer than six characters;
                // for example, "555123" (six characters) goes to the compose screen instead.
                if (!string.IsNullOrEmpty(body) && !string.IsNullOrEmpty(phoneNumber) && phoneNumber.Length > 6)
                {
                    var smsManager = SmsManager.Default;
                    var context = topActivity;
                    // A new receiver is registered for each send and is in place before the
                    // message goes out, so it can catch the sent broadcast.
                    context.RegisterReceiver(new SentReciever(context), new IntentFilter(SENT));
                    // Sending fires this PendingIntent as the SMS_SENT broadcast the receiver
                    // listens for.
                    var sentPI = PendingIntent.GetBroadcast(context, 0, new Intent(SENT), 0);
                    smsManager.SendTextMessage(phoneNumber, null, body, sentPI, null);
                }
                else
                {
                    // The sms: URI has an empty recipient, so the user picks the number and sends
                    // manually.
                    var smsIntent = new Intent(Intent.ActionView, Uri.FromParts("sms", string.Empty, null));
                    smsIntent.PutExtra("sms_body", body);
                    topActivity.StartActivity(smsIntent);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                CustomToast.MakeToast(topActivity, ErrorEnum.Error + " ==> " + ex.Message, string.Empty).Show();
            }
        }

        public void CallPhoneNumber(string name, string phoneNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(phoneNumber))
                {
                    // With no number the dialer is not opened; a toast shows the name instead.
                    CustomToast.MakeToast(topActivity, name + ", " + phoneNumber, string.Empty).Show();
                }
                else
                {
                    // ActionDial only opens the dialer with the number filled in, and the user
                    // still places the call.
                    Intent callIntent = new Intent(Intent.ActionDial);
                    callIntent.SetData(Android.Net.Uri.Parse("tel:" + phoneNumber));
                    topActivity.StartActivity(callIntent);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                CustomToast.MakeToast(topActivity, ErrorEnum.Error + " ==> " + ex.Message, string.Empty).Show();
            }
        }
        private class SentReciever : BroadcastReceiver
        {
            private readonly Context _context;

            public SentReciever(Context context)
            {
                _context = context;
            }

            public override void OnReceive(Context arg0, Intent arg1)
            {
                // Unregisters first, so each receiver handles exactly one result.
                _context.UnregisterReceiver(this);
                IMvxLanguageBinder lang = SharedTextSourceSingleton.Instance.SharedTextSource;
                string res;

                switch ((int)ResultCode)
                {
                    // GenericFailure maps to null, so no toast is shown for it. Ok, NoService and
                    // RadioOff get localized texts, and any other code gets a fixed English
                    // message.
                    case (int)SmsResultError.GenericFailure:
                        res = null;
                        break;
                    case (int)Result.Ok:
                        res = lang.GetText("SmsSended");
                        break;
                    case (int)SmsResultError.NoService:
                        res = lang.GetText("NoService");
                        break;
                    case (int)SmsResultError.RadioOff:
                        res = lang.GetText("NoRadio");
                        break;
                    default:
                        res = "Other error.";
                        break;
                }

                if (!string.IsNullOrEmpty(res))
                {
                    CustomToast.ShowToast(_context, res, string.Empty);
                }
            }
        }
    }
}

/*
 * Supplies device identity values to the push-notification layer: the saved FCM token, a device
 * name, and SHA-1 hex hashes of a per-install app id. GetShaCode keeps its id in shared Settings.
 * GetWidgetShaCode reads ids through AppSettings and prefers an id saved by an older app version.
 * New ids are "GateControlProAdmin" plus a random UUID.
 */
using Android.Content;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Services;
using MvvmCross;
using MvvmCross.Platforms.Android;
using exceptions = System;
using Net = System.Net;
using Security = System.Security;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net.Mail;
using Android.Provider;

using System.Security.Cryptography;
using Android.OS;
using System.IO;
using Android.App;
using Android.Telephony;
using Android.Net;
using MvvmCross.Platforms.Android.Views;
using Android.Content.PM;
using GateControl.Droid.Utils;

namespace GateControl.Droid.Service
{
    public class PushNotificationService : IPushNotificationService
    {
        private readonly Context _context;

        private Context Ctx
        {
            get
            {
                IMvxAndroidCurrentTopActivity currentTopActivity;
                currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                return _context ?? currentTopActivity.Activity;
            }
        }

        public PushNotificationService() : this(null)
        {
        }

        public PushNotificationService(Context context)
        {
            _context = context;
        }

        public string GetRegistrationId()
        {
            return GateControl.Services.Settings.SavedFcmToken;
        }

        /// <summary>
        /// Sends msg as the body of a message with subject gc_widget_test over SMTP on port 587
        /// with SSL. Any exception is swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void SendTestMessageToEmail(string msg)
        {
            try
            {
                MailMessage message = new MailMessage();
                SmtpClient smtp = new SmtpClient("smtp.gmail.com");
                message.From = new MailAddress("");
                message.To.Add("");
                message.Subject = "gc_widget_test";
                message.Body = msg;

                smtp.Port = 587;
                smtp.Credentials = new Net.NetworkCredential("", "");
                smtp.EnableSsl = true;
                smtp.Send(message);
            }
            catch (exceptions.Exception)
            {
            }
        }

        public string GetShaCode()
        {
            if (Ctx == null)
            {
                throw new exceptions.Exception("The context is null.");
            }

			try
			{
                // On first use an id is generated, stored in Settings, and its hash returned.
                // Later calls skip this and hash the stored id at the end.
                if (string.IsNullOrEmpty(GateControl.Services.Settings.SaveAndroidAppId))
                {
					GateControl.Services.Settings.SaveAndroidAppId = generateUniqueAppId();
                    return GetHashString(GateControl.Services.Settings.SaveAndroidAppId);
                }
			}
			catch (exceptions.Exception ex)
			{
				// If Settings throws, a fresh id is hashed without being stored, so each such call
				// returns a different value. If that also fails, the caller gets an error text
				// instead of a hash.
				try
				{
					return GetHashString(generateUniqueAppId());
				}
				catch (exceptions.Exception e)
				{
					return ErrorEnum.Error.ToString() + "! ==> " + e.Message;
				}
			}

			return GetHashString(GateControl.Services.Settings.SaveAndroidAppId);
		}

		public string GetWidgetShaCode()
        {
            if (Ctx == null)
            {
                throw new exceptions.Exception("The context is null.");
            }

            try
            {
                return GetWidgetShaCodeBody();
            }
            catch (exceptions.ArgumentException ex)
            {
                // An ArgumentException leads to AppSettings.GetNewInstance(Ctx) and one retry; an
                // exception from the retry is not caught.
                AppSettings.GetNewInstance(Ctx);
                return GetWidgetShaCodeBody();
            }
        }

        public string GetWidgetShaCodeBody()
        {
            //new app version save data
            var savedValue = AppSettings.GetInstance(Ctx).GetAppId();

            //old app version save data
            var appIdFromApp = AppSettings.GetInstance(Ctx).GetAppIdFromApp();

            //get current value
            var currentValue = AppSettings.GetInstance(Ctx).GetAppId();

            // Quotes are stripped from the older-version id, so "abc" in quotes becomes abc before
            // it is compared.
            appIdFromApp = appIdFromApp.Replace("\"", "");

            // A non-empty older id that differs from the current one wins and is hashed without
            // being saved.
            if (appIdFromApp != currentValue && appIdFromApp != "")
            {
                return GetHashString(appIdFromApp);
            }

            // Otherwise, when no id has been saved yet, a new one is generated and saved, so later
            // calls hash the same value.
            if (string.IsNullOrEmpty(savedValue))
            {
                var unique = generateUniqueAppId();
                AppSettings.GetInstance(Ctx).SaveAppId(unique);
                return GetHashString(unique);
            }

            return GetHashString(savedValue);
        }

        private string generateUniqueAppId()
        {
            return "GateControlProAdmin" + Java.Util.UUID.RandomUUID().ToString();
        }

        public string GetDeviceName()
        {
            return Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
        }

        public static byte[] GetHash(string inputString)
        {
            using (HashAlgorithm algorithm = SHA1.Create())
            return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Renders the SHA-1 of the UTF-8 bytes as 40 uppercase hex characters, two per byte; for
        /// example, byte 0x0A becomes 0A.
        /// </summary>
        public static string GetHashString(string inputString)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in GetHash(inputString))
                sb.Append(b.ToString("X2"));

            return sb.ToString();
        }

        public void SaveGcToWidget(List<NewButtonItem> gates)
        {
        }

		public void X509Certificate()
		{
            // Installs a process-wide callback that accepts a server certificate only when there
            // are no SSL policy errors. It replaces any earlier callback.
            Net.ServicePointManager.ServerCertificateValidationCallback = (object sender, Security.Cryptography.X509Certificates.X509Certificate certificate, Security.Cryptography.X509Certificates.X509Chain chain, Net.Security.SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == Net.Security.SslPolicyErrors.None;
        }
    }
}

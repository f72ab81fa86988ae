/*
 * Runs the gate opening started from a launcher shortcut, showing nothing of its own beyond toasts
 * and the dialer. OnCreate loads localized labels, vibrates, and reads the "gatekey" SimId and
 * "gateindex" extras. With internet, it asks WidgetRestService to set the relay and reports the
 * outcome. Without internet, or when the request returns an error without the reopened flag, it
 * falls back to opening the dialer with the controller's phone number. Controller data is looked
 * up by SimId in the NewButtonItem list under "newButtonListKey" each time it is needed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Droid.Service;
using GateControl.Droid.Utils;
using GateControl.Utils;
using System.Threading.Tasks;
using Android.Content.PM;

namespace GateControl.Droid.Views.Widget
{
    /// <summary>
    /// Translucent, no history and single task, so a shortcut tap hosts the work without a visible
    /// screen or back-stack entry; exported so the launcher can start it.
    /// </summary>
    [Activity(Label = "ServiceActivity", LaunchMode = Android.Content.PM.LaunchMode.SingleTask, NoHistory = true, Enabled = true, Exported = true
        , Theme = "@android:style/Theme.Translucent.NoTitleBar")]
    public class ServiceActivity : Activity
    {
        #region Properties

        NetworkService _networkService;
        AppSettings appSettings;
        #endregion

        #region ApplicationMethods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Labels are loaded first because the open-door path uses them for its toasts.
            LoadLanguages();
            _networkService = new NetworkService(this);
            // This call only schedules background work; Finish below runs right after, without
            // waiting for the tasks or callbacks that later show toasts or start the dialer.
            SendOpenDoorMessage();

            appSettings = AppSettings.GetInstance(this);

            Finish();
        }
        #endregion

        #region Methods
        void SendOpenDoorMessage()
        {
            Vibrator vibrator = (Vibrator)this.GetSystemService (Context.VibratorService);
            // A 100 ms vibration acknowledges the tap immediately, before any network check.
            vibrator.Vibrate(100);
            // Both extras are set by ConfigureActivity.AddShortcut, where gateindex is "1" or "2".
            string simId = Intent.GetStringExtra("gatekey");
            string gateIndex = Intent.GetStringExtra("gateindex");
            Task.Factory.StartNew(() => 
            {
                // The connectivity check runs off the UI thread; the dial fallback is posted back
                // to the UI thread because it starts an activity and may show a toast.
                if (_networkService.CheckInternet() == NetworkEnum.None)
                {
                    Task.Factory.StartNew(() =>
                    { 
                        RunOnUiThread(() =>
                        {
                            openDoorWithCalling(simId, gateIndex);
                        });
                    });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    { 
                        // The controller is read from storage here rather than carried in the
                        // shortcut, so the currently stored settings are used; isResend false
                        // marks a first attempt.
                        var selectedItem = ReadNewButtonItem(simId);
                        openDoor(gateIndex, selectedItem, false);
                    });
                }
            });
        }

        /// <summary>
        /// Re-checks connectivity itself: with no network it dials, otherwise it shows a wait toast
        /// and sends the relay request, whose callback goes to OpenGateResponseHandler.
        /// </summary>
        public void openDoor(string index, NewButtonItem selectedNewButtonItem, bool isResend)
        {
            if (_networkService.CheckInternet() == NetworkEnum.None)
            {

                Task.Factory.StartNew(() => 
                { 
                    RunOnUiThread(() =>
                    {
                        openDoorWithCalling(selectedNewButtonItem.SimId, index);
                    });
                });
            }
            else
            {
				RunOnUiThread(() =>
				{
					CustomToast.ShowToast(this, pleaseWaiting, "");
				});

				// The index string is parsed to a short, so it must be numeric, e.g. "2" becomes
				// 2.
				new WidgetRestService(this).SetRelayAsync(short.Parse(index), selectedNewButtonItem.NewButtonItemConvert(), isResend, (int gateIndex, string errors, bool isExistReOpenedError) =>
                    {
						OpenGateResponseHandler(gateIndex, errors, isExistReOpenedError, selectedNewButtonItem);
                   });
            }
        }

        /// <summary>
        /// Empty errors means success, shown as the success label followed by the gate number and
        /// ")", e.g. gate 2 gives the label plus "2)". With errors, the message is shown; if
        /// isExistReOpenedError is false it also falls back to dialing, and if true it stops there.
        /// </summary>
        private void OpenGateResponseHandler(int gateNumber, string errors, bool isExistReOpenedError, NewButtonItem selectedNewButtonItem)
        {
            Task.Factory.StartNew(() =>
            {
                if (errors.Length == 0)
                {
                    RunOnUiThread(() =>
                    {
                        CustomToast.ShowToast(this, relayModificationSuccess + gateNumber.ToString() + ")", "");
                    });
                }
                else
                {
                    if (isExistReOpenedError)
                    {
                        RunOnUiThread(() =>
                        {
                            CustomToast.ShowToast(this, errors, "");
                        });
                    }
                    else
                    {
                        RunOnUiThread(() =>
                        {
                            CustomToast.ShowToast(this, errors, "");
                            openDoorWithCalling(selectedNewButtonItem.SimId, gateNumber.ToString());
                        });
                    }
                }
            });
        }

        void openDoorWithCalling(string simId, string gateIndex)
        {
            // Dialing is attempted only when NetworkService reports a usable SIM; otherwise the
            // no-SIM label is shown.
            if (_networkService.CheckSim())
            {
                // The null-conditional covers a SimId not found in storage, which then takes the
                // empty-number path.
                string phoneNumber = ReadNewButtonItem(simId)?.GCPhoneNumber;
                if (string.IsNullOrEmpty(phoneNumber))
                {
                    CustomToast.ShowToast(this, emptyPhoneNumber, "");
                    return;
                }
                // ACTION_DIAL opens the dialer with the number filled in but does not place the
                // call, so the user still confirms it. NewTask starts the dialer in its own task.
                var phoneCallIntent = new Intent(Intent.ActionDial)
                                      .SetData(Android.Net.Uri.Parse("tel:" + createPrefix(ReadNewButtonItem(simId), gateIndex) + phoneNumber))
                                      .AddFlags(ActivityFlags.NewTask);
                this.StartActivity(phoneCallIntent);
            }
            else
            {
                CustomToast.ShowToast(this, notSentOpeningPulseNoSim, "");
            }
        }

        /// <summary>
        /// Builds an optional dialing prefix. "#" is percent-escaped to "%23" so it survives in the
        /// tel: URI. When GcMode is 1, the gate is "2" and the firmware is newer than
        /// WidgetRestService.OldFwVersion, the result is "%2331%23", so the dialer receives "#31#"
        /// before the number. In every other case the prefix is empty and the plain number is
        /// dialed.
        /// </summary>
        string createPrefix(NewButtonItem nbitem, string gateIndex)
        {
            var esc = System.Uri.EscapeDataString("#");

            var c1 = nbitem.GcMode == 1;
            var c2 = gateIndex == "2";
            var c3 = nbitem.DeviceFwVersion > new WidgetRestService(this).OldFwVersion;

            if (c1 && c2 && c3)
            {
                return esc + "31" + esc;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reloads the stored list on each call and returns the first item with the given SimId, or
        /// null when none matches or the list is empty.
        /// </summary>
        NewButtonItem ReadNewButtonItem(string simId)
        {
            var newButtonItems = GateControl.Droid.Utils.AppSettings.GetInstance(this).ReadValue<List<NewButtonItem>>("newButtonListKey", new List<NewButtonItem>());
            return newButtonItems.Find(item => item.SimId == simId);
        }

        #region Language Translate
        private string selectText = string.Empty;
        private string saveWidget = string.Empty;
        private string emptyGcListTitle = string.Empty;
        private string emptyGcListMessage = string.Empty;
        private string emptyPhoneNumber = string.Empty;
        private string emptySelectedItem = string.Empty;
        private string oK = string.Empty;
        private string addGateControl = string.Empty;
        private string cancel = string.Empty;
        private string sentOutOpeningPulse = string.Empty;
        private string notSentOpeningPulseNoSim = string.Empty;
        private string changePermissionDuringOpening = string.Empty;
        private string authenticationProblem = string.Empty;
        private string pleaseWaiting = string.Empty;
        private string relayModificationSuccess = string.Empty;
        private string gateOpeningIsRestricted = string.Empty;
        /// <summary>
        /// Same language lookup and asset parsing as in ConfigureActivity, with extra keys for the
        /// wait, success, no-SIM and restriction messages; on failure the remaining labels stay
        /// empty, so toasts may show blank or partial text.
        /// </summary>
        public void LoadLanguages()
        {
            try
            {
                LanguagesEnum lng;
                try
                {
                    string r = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    string i = System.IO.Path.Combine(r, "language.xml");
                    XmlDocument document = new XmlDocument();
                    document.XmlResolver = null;
                    document.Load(i);
                    var selectedLanguage = document.DocumentElement.NamespaceURI;
                    // Enum.Parse needs the namespace URI to match a LanguagesEnum name exactly;
                    // any failure in this block selects magyar.
                    lng = (LanguagesEnum)System.Enum.Parse(typeof(LanguagesEnum), selectedLanguage);
                }
                catch (System.Exception ex)
                {
                    lng = LanguagesEnum.magyar;
                }

                string languageCode = "hu";
                switch (lng)
                {
                    case LanguagesEnum.magyar:
                        languageCode = "hu";
                        break;
                    case LanguagesEnum.angol:
                        languageCode = "en";
                        break;
                    case LanguagesEnum.nemet:
                        languageCode = "de";
                        break;
                    case LanguagesEnum.svéd:
                        languageCode = "se";
                        break;
                    case LanguagesEnum.cseh:
                        languageCode = "cz";
                        break;
                    default:
                        break;
                }

                var xmlString = "";

                // The asset path follows WidgetLanguage/<code>/string.xml, e.g. angol maps to "en"
                // and loads WidgetLanguage/en/string.xml.
                using (var sr = new StreamReader(this.Assets.Open("WidgetLanguage/" + languageCode + "/string.xml")))
                {
                    xmlString = sr.ReadToEnd();
                }

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                XmlNodeList nl = doc.SelectNodes("/Keys/KeyValue");
                // Each KeyValue node assigns its full InnerText to every label whose tag appears
                // in its inner XML, so one key element per node is expected.
                foreach (XmlNode node in nl)
                {
                    if (node.InnerXml.Contains("<SelectText>"))
                    {
                        selectText = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<SaveWidget>"))
                    {
                        saveWidget = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<EmptyGcListTitle>"))
                    {
                        emptyGcListTitle = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<EmptyGcListMessage>"))
                    {
                        emptyGcListMessage = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<EmptyPhoneNumber>"))
                    {
                        emptyPhoneNumber = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<EmptySelectedItem>"))
                    {
                        emptySelectedItem = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<Ok>"))
                    {
                        oK = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<AddGateControl>"))
                    {
                        addGateControl = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<Cancel>"))
                    {
                        cancel = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<SentOutOpeningPulse>"))
                    {
                        sentOutOpeningPulse = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<NotSentOpeningPulseNoSim>"))
                    {
                        notSentOpeningPulseNoSim = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<ChangePermissionDuringOpening>"))
                    {
                        changePermissionDuringOpening = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<AuthenticationProblem>"))
                    {
                        authenticationProblem = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<PleaseWaiting>"))
                    {
                        pleaseWaiting = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<RelayModificationSuccess>"))
                    {
                        relayModificationSuccess = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<GateOpeningIsRestricted>"))
                    {
                        gateOpeningIsRestricted = node.InnerText;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }
        #endregion
        #endregion
    }
}

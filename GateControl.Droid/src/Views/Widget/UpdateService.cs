/*
 * Android service that opens a gate when a home-screen widget is tapped. Each start intent carries
 * a SimId and a gate index. The service looks up the stored button with that SimId and, when there
 * is network, sends a relay command through WidgetRestService, then reports the result in toasts.
 * Without network, or when the relay request fails with no reopen error, it opens the phone dialer
 * with the gate's number instead. Texts are loaded in OnCreate from a per-language asset, and a
 * Handler on the main looper carries toasts and dialer launches back to the UI thread.
 */
namespace GateControl.Droid.Views.Widget
{
    using System;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Preferences;
    using Android.Runtime;
    using GateControl.Droid.Service;
    using GateControl.Droid.Utils;
    using GateControl.Enums;
    using GateControl.Models;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using Plugin.SecureStorage;

    [Android.Runtime.Preserve(AllMembers = true)]
    [Service(Enabled = true)]
    public class UpdateService : Service
    {
        /// <summary>
        /// Intent extra keys; WidgetProvider.UpdateAppWidget writes them and OnStartCommand reads
        /// them.
        /// </summary>
        public const string ExtraGateKey = "gatekey";
        public const string ExtraGateIndex = "gateindex";
        private NetworkService _networkService;
        private AppSettings appSettings;

        ////widget variables
        private string selectText = string.Empty;
        /// <summary>
        /// Localized texts, together with selectText above, are filled by LoadLanguages; each one
        /// stays empty if its key is missing or loading fails.
        /// </summary>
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
        /// Created on the main looper in OnCreate; background tasks post their UI work through it.
        /// </summary>
        private Handler _handler;

        public override IBinder OnBind(Intent intent)
        {
            // Returning null makes the service impossible to bind, so it runs only through started
            // intents.
            return null;
        }

        public override void OnStart(Intent intent, int startId)
        {
        }

        /// <summary>
        /// Returns null when no stored button has this SimId.
        /// </summary>
        private NewButtonItem ReadNewButtonItem(string simId)
        {
            // Reads the list stored under "newButtonListKey", with an empty list as the default;
            // Find returns the first button whose SimId matches.
            var results = AppSettings.GetInstance(this).ReadValue<List<NewButtonItem>>("newButtonListKey", new List<NewButtonItem>());
            return results.Find(item => item.SimId == simId);
        }

        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            // The device vibrates for 100 ms on each start command, before the intent is checked.
            Android.OS.Vibrator v = (Android.OS.Vibrator)this.GetSystemService(Context.VibratorService);
            v.Vibrate(100);

            // With Sticky the system can restart the service with a null intent; no gate is known
            // then, so nothing else is done.
            if (intent == null)
            {
                return StartCommandResult.Sticky;
            }

            var simId = intent.GetStringExtra(ExtraGateKey);
            var gateIndex = intent.GetStringExtra(ExtraGateIndex);

            // The network check and the settings read run on a background task; anything that
            // shows UI or starts an activity is posted through _handler.
            Task.Factory.StartNew(() =>
            {
                // Without a network the gate is opened by a call; otherwise by the relay command.
                if (_networkService.CheckInternet() == NetworkEnum.None)
                {
                    Task.Factory.StartNew(() =>
                    {
                        _handler.Post(delegate
                        {
                            openDoorWithCalling(simId, gateIndex);
                        });
                    });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        var selectedNewButtonItem = ReadNewButtonItem(simId);
                        openDoor(gateIndex, selectedNewButtonItem, false);
                    });
                }
            });

            return StartCommandResult.Sticky; //not redeliver extras
        }

        public void openDoor(string index, NewButtonItem selectedNewButtonItem, bool isResend)
        {
            // Network state is checked again here, and with no network the method falls back to
            // dialing with the item's SimId.
            if (_networkService.CheckInternet() == NetworkEnum.None)
            {
                Task.Factory.StartNew(() =>
                {
                    _handler.Post(delegate
                    {
                        openDoorWithCalling(selectedNewButtonItem.SimId, index);
                    });
                });
            }
            else
            {
                _handler.Post(delegate
                {
                    CustomToast.ShowToast(this, pleaseWaiting, "");
                });

                var widgetRestService = new WidgetRestService(this);
                // short.Parse needs a numeric index such as "1" and throws FormatException
                // otherwise; the lambda passes the selected item through to the response handler
                // so that it can fall back to dialing.
                widgetRestService.SetRelayAsync(short.Parse(index),
                Helper.NewButtonItemConvert(selectedNewButtonItem), isResend, (int gateIndex, string errors, bool isExistReOpenedError) => OpenGateResponseHandler(gateIndex, errors, isExistReOpenedError, selectedNewButtonItem));
            }
        }

        private void OpenGateResponseHandler(int gateNumber, string errors, bool isExistReOpenedError, NewButtonItem selectedNewButtonItem)
        {
            Task.Factory.StartNew(() =>
            {
                // An empty error string means success. For example, gate 2 shows
                // relayModificationSuccess followed by "2)".
                if (errors.Length == 0)
                {
                    _handler.Post(delegate
                    {
                        CustomToast.ShowToast(this, relayModificationSuccess + gateNumber.ToString() + ")", "");
                    });
                }
                else
                {
                    // With a reopen error only the message is shown; any other error also starts a
                    // dial-out for the same gate.
                    if (isExistReOpenedError)
                    {
                        _handler.Post(delegate
                        {
                            CustomToast.ShowToast(this, errors, "");
                        });
                    }
                    else
                    {
                        _handler.Post(delegate
                        {
                            CustomToast.ShowToast(this, errors, "");
                            openDoorWithCalling(selectedNewButtonItem.SimId, gateNumber.ToString());
                        });
                    }
                }
            });
        }

        private void openDoorWithCalling(string simId, string gateIndex)
        {
            // When CheckSim returns false only the no-SIM toast is shown and no call is prepared.
            if (_networkService.CheckSim())
            {
                var selectedNewButtonItem = ReadNewButtonItem(simId);
                // A gate no longer stored has no phone number to dial.
                var phone = selectedNewButtonItem?.GCPhoneNumber;
                if (string.IsNullOrEmpty(phone))
                {
                    CustomToast.ShowToast(this, emptyPhoneNumber, "");
                    return;
                }

                // Example: prefix "%2331%23" gives "tel:%2331%23" followed by the phone number; an
                // empty prefix gives "tel:" followed by the number.
                var uri = createPrefix(ReadNewButtonItem(simId), gateIndex);

                var callUri = Android.Net.Uri.Parse("tel:" + uri + phone);

                var callIntent = new Intent(Intent.ActionDial);
                callIntent.SetData(callUri);
                // ActionDial only opens the dialer with the number filled in; NewTask is required
                // to start an activity from a Service context.
                callIntent.AddFlags(ActivityFlags.NewTask);
                StartActivity(callIntent);
            }
            else
            {
                CustomToast.ShowToast(this, notSentOpeningPulseNoSim, "");
            }
        }

        private string createPrefix(NewButtonItem nbitem, string gateIndex)
        {
            // Uri.EscapeDataString("#") yields "%23", so the prefix is built already escaped for
            // the tel URI.
            var uriP = Uri.EscapeDataString("#");
            Boolean isPlusNumber = (nbitem.GcMode == 1);
            Boolean isSecondDoor = ("2" == gateIndex);
            // The prefix is added only when all three hold: GcMode 1, gate index "2", and firmware
            // newer than WidgetRestService.OldFwVersion; in every other case the prefix is empty.
            Boolean isHigherFW = nbitem.DeviceFwVersion > new WidgetRestService(this).OldFwVersion;

            if (isPlusNumber && isSecondDoor && isHigherFW)
            {
                return uriP + "31" + uriP;
            }
            return string.Empty;
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // The texts and the handler are set up here, before any OnStartCommand runs, since
            // every later path uses _networkService and _handler.
            LoadLanguages();
            appSettings = AppSettings.GetInstance(this);
            _networkService = new NetworkService(this);
            _handler = new Handler(MainLooper);
        }

        public void LoadLanguages()
        {
            try
            {
                LanguagesEnum selectedItem;
                try
                {
                    // The language choice is read from language.xml in the app's personal folder.
                    string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                    string fileName = Path.Combine(filePath, "language.xml");
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(fileName);

                    // The root element's namespace URI must match a LanguagesEnum name such as
                    // "en_US"; a missing file, bad XML or an unknown name falls back to hu_HU.
                    string languageKey = doc.DocumentElement.NamespaceURI;
                    selectedItem = (LanguagesEnum)Enum.Parse(typeof(LanguagesEnum), languageKey);
                }
                catch (Exception)
                {
                    selectedItem = LanguagesEnum.hu_HU;
                }

                // Enum values without a case keep "hu", so the Hungarian texts are loaded.
                var selectLanguage = "hu";
                switch (selectedItem)
                {
                    case LanguagesEnum.hu_HU:
                        selectLanguage = "hu";
                        break;
                    case LanguagesEnum.en_US:
                        selectLanguage = "en";
                        break;
                    case LanguagesEnum.de_DE:
                        selectLanguage = "de";
                        break;
                    case LanguagesEnum.se_SW:
                        selectLanguage = "se";
                        break;
                    case LanguagesEnum.cz_CE:
                        selectLanguage = "cz";
                        break;
                    default:
                        break;
                }

                string textLanguageData;
                // Example path: "WidgetLanguage/en/string.xml". If the asset or its XML cannot be
                // read, the outer catch swallows the error and any text not yet read stays empty.
                using (var sr = new StreamReader(Assets.Open("WidgetLanguage/" + selectLanguage + "/string.xml")))
                {
                    textLanguageData = sr.ReadToEnd();
                }

                XmlDocument doc2 = new XmlDocument();
                // A null XmlResolver stops the document from loading external resources while it
                // is parsed.
                doc2.XmlResolver = null;
                doc2.LoadXml(textLanguageData);

                var items = doc2.SelectNodes("/Keys/KeyValue");
                // A node matches when its inner XML contains the tag; its whole inner text becomes
                // the value, and a later node with the same tag overwrites an earlier one.
                foreach (XmlNode xn in items)
                {
                    if (xn.InnerXml.Contains("<SelectText>"))
                        selectText = xn.InnerText;
                    if (xn.InnerXml.Contains("<SaveWidget>"))
                        saveWidget = xn.InnerText;
                    if (xn.InnerXml.Contains("<EmptyGcListTitle>"))
                        emptyGcListTitle = xn.InnerText;
                    if (xn.InnerXml.Contains("<EmptyGcListMessage>"))
                        emptyGcListMessage = xn.InnerText;
                    if (xn.InnerXml.Contains("<EmptyPhoneNumber>"))
                        emptyPhoneNumber = xn.InnerText;
                    if (xn.InnerXml.Contains("<EmptySelectedItem>"))
                        emptySelectedItem = xn.InnerText;
                    if (xn.InnerXml.Contains("<Ok>"))
                        oK = xn.InnerText;
                    if (xn.InnerXml.Contains("<AddGateControl>"))
                        addGateControl = xn.InnerText;
                    if (xn.InnerXml.Contains("<Cancel>"))
                        cancel = xn.InnerText;
                    if (xn.InnerXml.Contains("<SentOutOpeningPulse>"))
                        sentOutOpeningPulse = xn.InnerText;
                    if (xn.InnerXml.Contains("<NotSentOpeningPulseNoSim>"))
                        notSentOpeningPulseNoSim = xn.InnerText;
                    if (xn.InnerXml.Contains("<ChangePermissionDuringOpening>"))
                        changePermissionDuringOpening = xn.InnerText;
                    if (xn.InnerXml.Contains("<AuthenticationProblem>"))
                        authenticationProblem = xn.InnerText;
                    if (xn.InnerXml.Contains("<PleaseWaiting>"))
                        pleaseWaiting = xn.InnerText;
                    if (xn.InnerXml.Contains("<RelayModificationSuccess>"))
                        relayModificationSuccess = xn.InnerText;
                    if (xn.InnerXml.Contains("<GateOpeningIsRestricted>"))
                        gateOpeningIsRestricted = xn.InnerText;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

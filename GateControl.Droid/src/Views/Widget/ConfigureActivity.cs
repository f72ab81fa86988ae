/*
 * Lets the user pick one saved gate controller and one of its visible gates, then returns a
 * launcher shortcut for that gate. OnCreate loads localized labels through LoadLanguages and reads
 * the NewButtonItem list stored under "newButtonListKey". If the list is empty, it shows a dialog
 * that closes the activity; otherwise it fills a single-choice list. Tapping a row sets
 * _selectedItem and _gateIndex, and the save button reads both to build a WidgetModel. Save
 * appends that model to the "widgetKey" list, and AddShortcut wraps an intent for ServiceActivity
 * that is handed back as the activity result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Appwidget;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Droid.Service;
using GateControl.Droid.Utils;
using Android.Graphics;
using Java.Lang;

namespace GateControl.Droid.Views.Widget
{
    /// <summary>
    /// Declared to answer the launcher's CREATE_SHORTCUT request, so the caller expects an Intent
    /// result describing the shortcut; the save button supplies it through SetResult before
    /// finishing.
    /// </summary>
    [Activity(Label = "RemoteControl", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Enabled = true)]
    [IntentFilter(new[] { "android.intent.action.CREATE_SHORTCUT" }, Categories = new[] { "android.intent.category.DEFAULT" })]
    public class ConfigureActivity : Activity
    {
        #region Properties
        // Controller chosen by the last row tap; it stays null until a row is tapped, and the save
        // button does nothing while it is null.
        NewButtonItem _selectedItem;
        AppSettings _settings;
        // Maps SimId to the full gate name for names shortened in the list, so a long press can
        // show the whole name; only names longer than 15 characters are added.
        Dictionary<string, string> fullNameDictionary;
        #endregion

        #region ApplicationMethods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            fullNameDictionary = new Dictionary<string, string>();
            // Labels must be loaded before the views below read selectText and saveWidget; if
            // loading fails those fields stay empty strings.
            LoadLanguages();
            SetContentView(Resource.Layout.activity_configure_app_widget);
            
            _settings = AppSettings.GetInstance(ApplicationContext);

            TextView selectTextView = FindViewById<TextView>(Resource.Id.selectText);
            selectTextView.SetTextColor(Color.ParseColor("#FF000000"));
            selectTextView.Text = selectText;
            TextView saveTextView = FindViewById<TextView>(Resource.Id.reg_button);
            saveTextView.Text = saveWidget;

            // The empty list passed as default means a missing key yields an empty list rather
            // than null.
            var newButtonItems = _settings.ReadValue<List<NewButtonItem>>("newButtonListKey", new List<NewButtonItem>());

            if (Utils.Utils.IsNullOrEmpty(newButtonItems))
            {
                // With no controllers there is nothing to choose, so the dialog ends the activity
                // as canceled instead of building the list.
                ShowDialogBox();
            }
            else
            {
                List<string> adapterItems = new List<string>();
                foreach (var item in newButtonItems)
                {
                    string name = item.GateName;
                    // Names over 15 characters show only their first 10 plus "...", e.g. "Front
                    // yard gate A" (17 characters) becomes "Front yard...".
                    if (name.Length > 15)
                    {
                        name = item.GateName.Substring(0, 10) + "...";
                        fullNameDictionary.Add(item.SimId, item.GateName);
                    }

                    // One row is added per visible gate, so a controller with both gates appears
                    // twice and one with neither does not appear. Each row ends in "simId: " plus
                    // the id, which the click handlers parse back out.
                    if (item.IsVisibleBGate)
                    {
                        adapterItems.Add(name + ", " + gate1 + ", simId: " + item.SimId);
                    }
                    if (item.IsVisibleLGate)
                    {
                        adapterItems.Add(name + ", " + gate2 + ", simId: " + item.SimId);
                    }
                }

                var itemList = FindViewById<ListView>(Resource.Id.GCListView);
                itemList.ChoiceMode = ChoiceMode.Single;
                itemList.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleListItemSingleChoice, Android.Resource.Id.Text1, adapterItems);

                // Recovers the controller and the gate from the row text rather than from a
                // separate index.
                itemList.ItemClick += (sender, args) =>
                {
                    var nameWithIndex = adapterItems[args.Position];
                    // Takes everything after the 7-character marker "simId: ", e.g. "Garage, Gate
                    // 2, simId: 123" yields "123".
                    var simId = nameWithIndex.Substring(nameWithIndex.IndexOf("simId: ") + 7);
                    _selectedItem = newButtonItems.Find(item => item.SimId == simId);
                    // The gate label is the second-to-last comma part: for the example above the
                    // parts are "Garage", " Gate 2" and " simId: 123", and " Gate 2" contains "2",
                    // so _gateIndex becomes "2". This relies on the localized gate2 label
                    // containing the digit 2 and gate1 not containing it.
                    var parts = nameWithIndex.Split(',');
                    if (parts.Length > 2)
                    {
                        if (parts[parts.Length - 2].Contains("2"))
                        {
                            _gateIndex = "2";
                        }
                        else
                        {
                            _gateIndex = "1";
                        }
                    }
                };

                // A long press shows the full gate name, but only for rows whose name was
                // shortened; other rows show nothing.
                itemList.ItemLongClick += (sender, args) =>
                {
                    var nameWithIndex = adapterItems[args.Position];
                    var simId = nameWithIndex.Substring(nameWithIndex.IndexOf("simId: ") + 7);
                    foreach (var item in fullNameDictionary)
                    {
                        if (item.Key == simId)
                        {
                            CustomToast.ShowToast(this, item.Value, "");
                        }
                    }
                };

                Button okButton = FindViewById<Button>(Resource.Id.reg_button);
                okButton.Click += (sender, args) =>
                {
                    if (_selectedItem != null)
                    {
                        // The extension is stripped because Resource.Drawable exposes each image
                        // as a field named without it, e.g. "widget_biggate".
                        var fileName = "widget_biggate.png"; 
                        fileName = fileName.Replace(".jpg", "").Replace(".png", "");

                        var littleFileName = "widget_littlegate.png";
                        littleFileName = littleFileName.Replace(".jpg", "").Replace(".png", "");

                        // Resolves the drawable's integer id by reflection on the generated
                        // Resource.Drawable class; gate "2" uses the little-gate image, and any
                        // other index uses the big-gate image.
                        var imageId = (int)typeof(Resource.Drawable).GetField(fileName).GetValue(null);
                        if (_gateIndex == "2")
                        {
                            imageId = (int)typeof(Resource.Drawable).GetField(littleFileName).GetValue(null);
                        }

                        var widgetManager = AppWidgetManager.GetInstance(this);
                        var widgetName = Class.FromType(typeof(WidgetProvider)).Name;
                        // The new widget's Id is one more than the number of widget instances
                        // currently registered for WidgetProvider in this package.
                        var count = widgetManager.GetAppWidgetIds(new ComponentName(PackageName, widgetName)).Length;
                        var widgetModel = new WidgetModel { GateId = _selectedItem.GCId, SimId = _selectedItem.SimId, GateName = _selectedItem.GateName, ImageId = imageId, Id = count + 1, GateIndex = _gateIndex};

                        // The model is persisted before the shortcut is returned, so the stored
                        // list includes it even though the shortcut itself carries only the SimId
                        // and the gate index.
                        Save(widgetModel);

                        var resultValue = AddShortcut(widgetModel);
                        // Returning the shortcut intent as the result is what gives the launcher
                        // the shortcut to place.
                        SetResult(Result.Ok, resultValue);
                        Finish();
                    }
                };
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
        #endregion

        #region Methods
        // Gate chosen by the last row tap, "1" or "2"; it stays "1" until a row sets it, and it is
        // passed into the WidgetModel and from there into the shortcut.
        private string _gateIndex = "1";
        void ShowDialogBox()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            // The dialog is not cancelable, so the only way out is the OK button, which closes the
            // activity with a canceled result.
            alert.SetCancelable(false);
            alert.SetTitle(emptyGcListTitle);
            alert.SetMessage(emptyGcListMessage);
            alert.SetPositiveButton(oK, (sender, args) =>
            {
                ((AlertDialog)sender).Hide();
                Finish();
                SetResult(Result.Canceled);
            });
            alert.Show();
        }

        // Read-modify-write of the whole list under "widgetKey": the stored list is loaded, the
        // model is appended, and the full list is written back.
        void Save(WidgetModel model)
        {
            var savedItems = _settings.ReadValue<List<WidgetModel>>("widgetKey", new List<WidgetModel>());
            savedItems.Add(model);
            _settings.SaveValue("widgetKey", savedItems);
        }

        // Builds the nested intents the launcher needs: an inner one that starts ServiceActivity,
        // and an outer INSTALL_SHORTCUT one that carries it along with a name and an icon.
        Intent AddShortcut(WidgetModel widgetModel)
        {
            var shortcutIntent = new Intent();

            var sendIntent = new Intent(ApplicationContext, typeof(ServiceActivity));
            // The extra keys "gatekey" and "gateindex" must match the names ServiceActivity reads
            // in SendOpenDoorMessage.
            sendIntent.PutExtra("gatekey", widgetModel.SimId);
            sendIntent.PutExtra("gateindex", widgetModel.GateIndex);
            sendIntent.SetAction(Intent.ActionMain);

            shortcutIntent = new Intent();
            shortcutIntent.PutExtra(Intent.ExtraShortcutIntent, sendIntent);
            shortcutIntent.PutExtra(Intent.ExtraShortcutName, widgetModel.GateName);
            // The icon comes from the drawable id chosen in the save handler, resolved against
            // this app's package.
            shortcutIntent.PutExtra(Intent.ExtraShortcutIconResource, Intent.ShortcutIconResource.FromContext(this, widgetModel.ImageId));
            shortcutIntent.SetAction("com.android.launcher.action.INSTALL_SHORTCUT");
            return shortcutIntent;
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
        private string gate1 = string.Empty;
        private string gate2 = string.Empty;
        private string changePermissionDuringOpening = string.Empty;
        private string authenticationProblem = string.Empty;
        // Picks a language from the root element's namespace URI in language.xml under the
        // personal folder, then loads that language's string.xml asset into the label fields. Any
        // failure reading the preference falls back to magyar, and any later failure leaves the
        // remaining labels as empty strings.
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
                    // A null resolver keeps the parser from fetching external DTDs or entities.
                    document.XmlResolver = null;
                    document.Load(i);
                    var selectedLanguage = document.DocumentElement.NamespaceURI;
                    // The namespace URI must equal a LanguagesEnum member name exactly; otherwise
                    // Enum.Parse throws and the magyar fallback applies.
                    lng = (LanguagesEnum)System.Enum.Parse(typeof(LanguagesEnum), selectedLanguage);
                }
                catch (System.Exception ex)
                {
                    lng = LanguagesEnum.magyar;
                }

                // Starts at "hu", so an enum value without a case here still loads the Hungarian
                // asset.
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

                using (var sr = new StreamReader(this.Assets.Open("WidgetLanguage/" + languageCode + "/string.xml")))
                {
                    xmlString = sr.ReadToEnd();
                }

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);

                // Each KeyValue node is tested by tag name in its inner XML and its whole
                // InnerText is assigned, so every KeyValue is expected to hold a single key
                // element. If a tag appears in several nodes, the last one wins.
                XmlNodeList nl = doc.SelectNodes("/Keys/KeyValue");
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
                    if (node.InnerXml.Contains("<Gate1>"))
                    {
                        gate1 = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<Gate2>"))
                    {
                        gate2 = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<ChangePermissionDuringOpening>"))
                    {
                        changePermissionDuringOpening = node.InnerText;
                    }
                    if (node.InnerXml.Contains("<AuthenticationProblem>"))
                    {
                        authenticationProblem = node.InnerText;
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

    /// <summary>
    /// Record stored in the "widgetKey" list for each created shortcut; GateIndex is "1" or "2",
    /// and ImageId is a Resource.Drawable id.
    /// </summary>
    public class WidgetModel
    {
        public string GateId { get; set; }
        public string SimId { get; set; }
        public int ImageId { get; set; }
        public string GateName { get; set; }
        public int Id { get; set; }
        public string GateIndex { get; set; }
    }
}

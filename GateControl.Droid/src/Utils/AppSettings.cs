/*
 * Wraps the app's default Android shared preferences behind one lazily created static instance.
 * Strings, ints and booleans are stored natively, and any other type is stored as a JSON string.
 * Generic reads serialize the default to JSON, so a missing key and a stored key both go through
 * the same deserialization, and any failure falls back to the default. Every write commits
 * synchronously. A push id counter is kept in secure storage instead of preferences.
 */
using System;
using Android.Preferences;
using Android.Content;
using Newtonsoft.Json;
using Plugin.SecureStorage;

namespace GateControl.Droid.Utils
{
    public class AppSettings
    {
        /// <summary>
        /// Cached instance shared by all callers; GetNewInstance replaces it.
        /// </summary>
        private static AppSettings _instance;
        private readonly ISharedPreferences _defaultPreferences;

        public const string WidgetKey = "widgetKey";
        public const string PushIdKey = "pushid";
        public const string WidgetIdsKey = "widgetIdsKey";
        public const string AppIdKey = "appIdKey";
        public const string NewButtonListKey = "newButtonListKey";
        public const string RestServiceUrlKey = "restServiceUrlKey";

        public const string ThemeKey = "themeKey";
        public const string BackgroundThemeKey = "backgroundThemeKey";
        public const string AndroidSaveAppIdKey = "androidSaveAppIdKey";

        public static AppSettings GetInstance(Context context)
        {
            // Built on the first call only; the context passed to later calls is ignored.
            return _instance ?? (_instance = new AppSettings(context));
        }
        public static AppSettings GetNewInstance(Context context)
        {
            // Overwrites the cache, so later GetInstance calls return this new instance.
            _instance = new AppSettings(context);
            return _instance;
        }
        private AppSettings(Context context)
        {
            _defaultPreferences = PreferenceManager.GetDefaultSharedPreferences(context);
        }

        public T ReadValue<T>(string key, T defaultValue)
        {
            try
            {
                // The default is serialized so a missing key yields the default's own JSON, e.g.
                // default 5 becomes "5", which deserializes back to 5.
                var defaultJson = JsonConvert.SerializeObject(defaultValue);
                var json = _defaultPreferences.GetString(key, defaultJson);
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Malformed JSON or a type mismatch returns the default instead of throwing.
                return defaultValue;
            }

        }

        public void SaveValue<T>(string key, T saveValue)
        {
            SaveString(key, JsonConvert.SerializeObject(saveValue));
        }

        public void SaveString(string key, string saveString)
        {
            // Commit writes synchronously and returns only after the value is persisted.
            _defaultPreferences.Edit().PutString(key, saveString).Commit();
        }

        public string ReadString(string key, string defaultValue)
        {
            return _defaultPreferences.GetString(key, defaultValue);
        }

        public void SaveInt(string key, int value)
        {
            _defaultPreferences.Edit().PutInt(key, value).Commit();
        }

        public int ReadInt(string key, int defaultValue)
        {
            return _defaultPreferences.GetInt(key, defaultValue);
        }

        public void SaveBoolean(string key, bool value)
        {
            _defaultPreferences.Edit().PutBoolean(key, value).Commit();
        }

        public bool ReadBoolean(string key, bool defaultValue)
        {
            return _defaultPreferences.GetBoolean(key, defaultValue);
        }

        public int GetAndIncrementPushId()
        {
            // Stored as a string; null means the counter has never been set.
            var storageString = CrossSecureStorage.Current.GetValue(PushIdKey);

            // The first call returns 0 and stores "1", and the next returns 1. int.Parse throws if
            // the stored text is not an integer.
            int pushId = storageString == null ? 0 : int.Parse(storageString);

            CrossSecureStorage.Current.SetValue(PushIdKey, (pushId + 1).ToString());

            System.Console.WriteLine("OnMessageReceivednext pushId value is " + pushId.ToString());

            return pushId;
        }

        public string GetAppId()
        {
            // Returns an empty string when no id has been saved.
            return ReadString(AppIdKey, "");
        }

        public string GetAppIdFromApp()
        {
            // Reads a different key than the one SaveAppId writes.
            return ReadString(AndroidSaveAppIdKey, "");
        }
        public void SaveAppId(string appId)
        {
            SaveString(AppIdKey, appId);
        }
    }
}

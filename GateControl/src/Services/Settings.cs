/*
 * Stores app preferences and state in the ISettings store resolved from the MvvmCross container,
 * keeping every value as a JSON string. Each property pairs a key constant with a JSON-encoded
 * default. The getter fetches the stored string, or that default when the key is absent, and
 * deserializes it. The setter serializes the value and writes it back. Nothing is cached, so every
 * read goes to storage. Two setters do more than write: the button list is also handed to the push
 * notification service, and the password toggle also sets the Android show-password flag. A few
 * public static fields hold flags that live only in memory.
 */
using System;
using System.Collections.Generic;
using Cheesebaron.MvxPlugins.Settings;
using GateControl.Enums;
using GateControl.Models;
using GateControl.Utils;
using MvvmCross;
using Newtonsoft.Json;

namespace GateControl.Services
{
    public static class Settings
    {
        /// <summary>
        /// Cached store, filled on the first AppSettings access and reused after that.
        /// </summary>
        private static ISettings _settings;
        /// <summary>
        /// These public fields are never written to ISettings. They reset to false or null when the
        /// process restarts, and any code can change them directly.
        /// </summary>
        public static bool isAfterEdit = false;
        public static bool wasGetPush = false;
        public static string infoPush = null;

        /// <summary>
        /// Also only in memory. It is not backed by ThemeKey, so it changes independently of
        /// SavedTheme.
        /// </summary>
        public static bool afterThemeChange = false;

        /// <summary>
        /// Every property below reaches storage through this getter. It resolves the ISettings
        /// singleton lazily, so the settings plugin must be registered in the IoC container before
        /// the first read or write.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                try
                {
                    if (_settings == null)
                    {
                        _settings = Mvx.IoCProvider.GetSingleton<ISettings>();
                    }

                    return _settings ?? (_settings = Mvx.IoCProvider.GetSingleton<ISettings>());
                }
                catch (Exception exception)
                {
                    // Any exception from resolution is caught here and null is returned instead.
                    // The accessors below call GetValue or AddOrUpdateValue directly on whatever
                    // this getter returns.
                    string message = exception.Message;
                    return null;
                }
            }
        }

        /// <summary>
        /// Each key constant below is followed by its default. Defaults are already JSON text
        /// because GetValue hands them straight to the getter's deserializer. The key strings are
        /// what gets persisted, so changing one leaves earlier values stranded under the old text.
        /// </summary>
        private const string LanguageKey = "languageKey";
        /// <summary>
        /// Serializing null gives the JSON text null. With no stored language, SavedLanguage
        /// therefore deserializes to a null LanguagesEnum? and falls back to the enum's zero value.
        /// </summary>
        private static string LanguageDefault = JsonConvert.SerializeObject(null);

        private const string NewButtonListKey = "newButtonListKey";
        /// <summary>
        /// List defaults serialize an empty list. A getter for a list key that was never written
        /// therefore returns a new empty list, not null.
        /// </summary>
        private static string NewButtonListDefault = JsonConvert.SerializeObject(new List<NewButtonItem>());

        private const string RenderUrlToPlayerListKey = "renderUrlToPlayerListKey";
        private static string RenderUrlToPlayerListDefault = JsonConvert.SerializeObject(new List<VidPlayerItem>());

        private const string MenuIndexKey = "menuIndexKey";
        /// <summary>
        /// Serialized int 0, so LastSelectedMenu reads 0 until a menu index is stored.
        /// </summary>
        private static string MenuDefault = JsonConvert.SerializeObject(0);

        private const string HolidayListKey = "holidayListKey";
        private static string HolidayListDefault = JsonConvert.SerializeObject(new List<HolidayItem>());

        private const string PictureKey = "pictureKey";
        private static string PicturetDefault = JsonConvert.SerializeObject(string.Empty);

        private const string PasswordKey = "passwordKey";
        private static string PasswordDefault = JsonConvert.SerializeObject(string.Empty);

        private const string ThemeKey = "themeKey";
        /// <summary>
        /// Enum defaults are encoded with JsonConvert, just as the getters decode them, so with no
        /// stored theme SavedTheme yields ThemesEnum.Green.
        /// </summary>
        private static string ThemeDefault = JsonConvert.SerializeObject(ThemesEnum.Green);

        private const string SelectedLangKey = "selectedLangKey";
        private static string SelectedLangDefault = JsonConvert.SerializeObject(string.Empty);

        private const string SavePushKey = "savePushKey";
        private static string SavePushDefault = JsonConvert.SerializeObject(string.Empty);

        private const string SavePushItemKey = "savePushItemKey";
        private static string SavePushItemDefault = JsonConvert.SerializeObject(new List<PushItem>());

        private const string IsFirstRunKey = "isFirstRunKey";
        /// <summary>
        /// This is the only flag here that defaults to true, so SavedFirstRun reads true until some
        /// code writes false.
        /// </summary>
        private static string IsFirstRunDefault = JsonConvert.SerializeObject(true);

        private const string IsVibrateKey = "isVibrateKey";
        private static string IsVibrateDefault = JsonConvert.SerializeObject(false);

        private const string AppIdKey = "appIdKey";
        private static string AppIdDefault = JsonConvert.SerializeObject(string.Empty);

        private const string HwNameKey = "hwNameKey";
        private static string HwNameDefault = JsonConvert.SerializeObject(string.Empty);

        private const string IsPasswordKey = "isPasswordKey";
        private static string IsPasswordDefault = JsonConvert.SerializeObject(false);

        private const string IsShowPwdAndroidKey = "isShowPwdAndroidKey";
        private static string IsShowPwdAndroidDefault = JsonConvert.SerializeObject(false);

        /// <summary>
        /// The persisted text is "isSavedExitOnBackKey", not a form of the constant's name.
        /// SavedExitOnBackOrStartApp reads and writes under exactly that text.
        /// </summary>
        private const string IsSavedExitOnBackOrStartAppKey = "isSavedExitOnBackKey";
        private static string IsSavedExitOnBackOrStartAppDefault = JsonConvert.SerializeObject(false);

        private const string BackgroundKey = "backgroundKey";
        private static string BackgroundDefault = JsonConvert.SerializeObject(string.Empty);

        private const string BackgroundThemeKey = "backgroundThemeKey";
        private static string BackgroundThemeDefault = JsonConvert.SerializeObject(BackgroundEnum.Meltatia);

        private const string TileBackgroundKey = "tileBackgroundKey";
        private static string TileBackgroundDefault = JsonConvert.SerializeObject(TileBackgroundColorEnum.Black);

        private const string AndroidSaveAppIdKey = "androidSaveAppIdKey";
        private static string AndroidSaveAppIdDefault = JsonConvert.SerializeObject(string.Empty);

        private const string LastSelectedItemSimIdKey = "lastSelectedItemSimIdKey";
        private static string LastSelectedItemSimIdDefault = JsonConvert.SerializeObject(string.Empty);

        private const string IsWaitingKey = "isWaitingKey";
        private static string IsWaitingDefault = JsonConvert.SerializeObject(false);
        /// <summary>
        /// The persisted key text is "isClickNewRegistrationBtnDefault".
        /// SaveIsClickNewRegistrationBtn reads and writes under that text.
        /// </summary>
        private const string IsClickNewRegistrationBtnKey = "isClickNewRegistrationBtnDefault";
        private static string IsClickNewRegistrationBtnDefault = JsonConvert.SerializeObject(false);

        private const string DeviceRegistrationListKey = "deviceRegistrationListKey";
        /// <summary>
        /// Unlike the other list defaults, this is JSON null. SavedDeviceRegistrationList returns
        /// null, not an empty list, until a list is written, so callers must check for null before
        /// iterating.
        /// </summary>
        private static string DeviceRegistrationListDefault = JsonConvert.SerializeObject(null);

        private const string IsTraditionalRegistrationKey = "isTraditionalRegistrationKey";
        private static string IsTraditionalRegistrationDefault = JsonConvert.SerializeObject(false);

        private const string IsExistOverwritesWithPushRegistrationKey =
            "isExistOverwritesWithPushRegistrationKey";

        private static string IsExistOverwritesWithPushRegistrationDefault = JsonConvert.SerializeObject(false);

        private const string IsOpeningInProgressKey = "isOpeningInProgressKey";
        private static string IsOpeningInProgressDefault = JsonConvert.SerializeObject(false);

        private const string CameraUrlKey = "cameraUrlKey";
        private static string CameraUrlDeafult = JsonConvert.SerializeObject(string.Empty);

        private const string CameraPackageKey = "cameraPackageKey";
        private static string CameraPackageDeafult = JsonConvert.SerializeObject(string.Empty);

        private const string IsRtspPlayerSelectedKey = "isRtspPlayerSelectedKey";
        private static string IsRtspPlayerSelectedDefault = JsonConvert.SerializeObject(false);

        private const string RtspPlayerKey = "rtspPlayerKey";
        /// <summary>
        /// RtspPlayer reads RtspPlayerEnum.vlc until another player is stored.
        /// </summary>
        private static string RtspPlayerDefault = JsonConvert.SerializeObject(RtspPlayerEnum.vlc);

        private const string FcmTokenKey = "fcmTokenKey";
        private static string FcmTokenDefault = JsonConvert.SerializeObject(string.Empty);

        /// <summary>
        /// Where the REST API is reached; a run points it at another server by storing this key.
        /// </summary>
        private const string RestServiceUrlKey = "restServiceUrlKey";
        private static string RestServiceUrlDefault = JsonConvert.SerializeObject("https://api.gatecontrol.example:2030/gatecontrol/v1");

        /// <summary>
        /// The AES-128 key of the encrypted SMS replies and QR codes; no key is stored by default.
        /// </summary>
        private const string Aes128KeyKey = "aes128KeyKey";
        private static string Aes128KeyDefault = JsonConvert.SerializeObject(string.Empty);

        private const string IsReSendPushRegKey = "isReSendPushRegKey";
        private static string IsReSendPushRegDefault = JsonConvert.SerializeObject(false);

        /// <summary>
        /// The language choice is stored in whatever form JsonConvert produces for LanguagesEnum.
        /// </summary>
        public static LanguagesEnum SavedLanguage
        {
            // Deserializing as a nullable enum lets a JSON null, whether stored or the default,
            // pass without throwing. The ?? then turns it into default(LanguagesEnum), so this
            // getter never returns null.
            get => JsonConvert.DeserializeObject<LanguagesEnum?>(
                AppSettings.GetValue(LanguageKey, LanguageDefault)) ?? default(LanguagesEnum);
            set
            {
                // All setters follow one pattern: serialize with JsonConvert, then overwrite the
                // key. Writing null stores JSON null, which getters read back as null rather than
                // as the default, because the key now exists.
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(LanguageKey, jsonValue);
            }
        }

        /// <summary>
        /// The saved gate button list. This is the only persisted property whose setter also acts
        /// outside the settings store.
        /// </summary>
        public static List<NewButtonItem> SavedNewButtonList
        {
            // Each read deserializes a fresh list, so editing the returned list changes nothing in
            // storage. Assign the edited list back to persist it and to refresh the widget.
            get => JsonConvert.DeserializeObject<List<NewButtonItem>>(
                AppSettings.GetValue(NewButtonListKey, NewButtonListDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);

                // The service is resolved on every write, and it receives the list before storage
                // does. If this resolution or call throws, the new list is not persisted.
                Mvx.IoCProvider.Resolve<IPushNotificationService>().SaveGcToWidget(value);
                AppSettings.AddOrUpdateValue(NewButtonListKey, jsonValue);
            }
        }

        public static List<VidPlayerItem> SavedRenderUrlToPlayerList

        {
            get => JsonConvert.DeserializeObject<List<VidPlayerItem>>(
                AppSettings.GetValue(RenderUrlToPlayerListKey, RenderUrlToPlayerListDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(RenderUrlToPlayerListKey, jsonValue);
            }
        }

        public static int LastSelectedMenu
        {
            get => JsonConvert.DeserializeObject<int>(
                AppSettings.GetValue(MenuIndexKey, MenuDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(MenuIndexKey, jsonValue);
            }
        }

        public static List<HolidayItem> SavedHolidayList
        {
            get => JsonConvert.DeserializeObject<List<HolidayItem>>(
                AppSettings.GetValue(HolidayListKey, HolidayListDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(HolidayListKey, jsonValue);
            }
        }

        public static string SavedPicture
        {
            // String getters use DeserializeObject<string>, so a value stored as JSON null reads
            // back as null, not as the default.
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(PictureKey, PicturetDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(PictureKey, jsonValue);
            }
        }

        public static string SavedBackgroundPictures
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(BackgroundKey, BackgroundDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(BackgroundKey, jsonValue);
            }
        }

        public static string SavedPassword
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(PasswordKey, PasswordDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(PasswordKey, jsonValue);
            }
        }

        /// <summary>
        /// Enum getters like this one deserialize straight to the non-nullable enum. Unlike
        /// SavedLanguage, they have no null fallback.
        /// </summary>
        public static ThemesEnum SavedTheme
        {
            get => JsonConvert.DeserializeObject<ThemesEnum>(
                AppSettings.GetValue(ThemeKey, ThemeDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(ThemeKey, jsonValue);
            }
        }


        public static TileBackgroundColorEnum SavedTileBackground
        {
            get => JsonConvert.DeserializeObject<TileBackgroundColorEnum>(
                AppSettings.GetValue(TileBackgroundKey, TileBackgroundDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(TileBackgroundKey, jsonValue);
            }
        }

        public static BackgroundEnum SavedBackgroundTheme
        {
            get => JsonConvert.DeserializeObject<BackgroundEnum>(
                AppSettings.GetValue(BackgroundThemeKey, BackgroundThemeDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(BackgroundThemeKey, jsonValue);
            }
        }

        public static string SavedSelectedLang
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(SelectedLangKey, SelectedLangDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(SelectedLangKey, jsonValue);
            }
        }


        /// <summary>
        /// Holds a single push value as a string, kept under a separate key from the SavedPushItem
        /// list. Writing one does not touch the other.
        /// </summary>
        public static string SavedPush
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(SavePushKey, SavePushDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(SavePushKey, jsonValue);
            }
        }

        public static List<PushItem> SavedPushItem
        {
            get => JsonConvert.DeserializeObject<List<PushItem>>(
                AppSettings.GetValue(SavePushItemKey, SavePushItemDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(SavePushItemKey, jsonValue);
            }
        }

        public static bool SavedFirstRun
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsFirstRunKey, IsFirstRunDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsFirstRunKey, jsonValue);
            }
        }

        public static bool SaveIsClickNewRegistrationBtn
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsClickNewRegistrationBtnKey, IsClickNewRegistrationBtnDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsClickNewRegistrationBtnKey, jsonValue);
            }
        }

        public static bool SaveIsTraditionalRegistration
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsTraditionalRegistrationKey, IsTraditionalRegistrationDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsTraditionalRegistrationKey, jsonValue);
            }
        }

        public static bool SavedVibrate
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsVibrateKey, IsVibrateDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsVibrateKey, jsonValue);
            }
        }

        public static string SaveAppId
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(AppIdKey, AppIdDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(AppIdKey, jsonValue);
            }
        }

        public static string SaveHwName
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(HwNameKey, HwNameDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(HwNameKey, jsonValue);
            }
        }

        /// <summary>
        /// Writing this toggle also sets SavedShowPwdAndroid to the same value. Any separate choice
        /// stored there is overwritten on each write.
        /// </summary>
        public static bool SavedPasswordToggle
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsPasswordKey, IsPasswordDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);

                // SavedShowPwdAndroid is written before IsPasswordKey. If that nested write
                // throws, this toggle keeps its old stored value.
                if (value)
                {
                    SavedShowPwdAndroid = true;
                }
                else
                {
                    SavedShowPwdAndroid = false;
                }

                AppSettings.AddOrUpdateValue(IsPasswordKey, jsonValue);
            }
        }

        /// <summary>
        /// Can be set on its own, but the next SavedPasswordToggle write replaces it. Reading the
        /// toggle never changes it.
        /// </summary>
        public static bool SavedShowPwdAndroid
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsShowPwdAndroidKey, IsShowPwdAndroidDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsShowPwdAndroidKey, jsonValue);
            }
        }

        public static bool SavedExitOnBackOrStartApp
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsSavedExitOnBackOrStartAppKey, IsSavedExitOnBackOrStartAppDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsSavedExitOnBackOrStartAppKey, jsonValue);
            }
        }

        public static string SaveAndroidAppId
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(AndroidSaveAppIdKey, AndroidSaveAppIdDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(AndroidSaveAppIdKey, jsonValue);
            }
        }

        public static string SaveLastSelectedItemSimId
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(LastSelectedItemSimIdKey, LastSelectedItemSimIdDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(LastSelectedItemSimIdKey, jsonValue);
            }
        }

        /// <summary>
        /// Persisted, unlike the static fields above, as is IsOpeningInProgress. A true left here
        /// survives an app restart until some code writes false.
        /// </summary>
        public static bool IsWaiting
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsWaitingKey, IsWaitingDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsWaitingKey, jsonValue);
            }
        }

        public static List<DeviceRegistrationItem> SavedDeviceRegistrationList {
            get => JsonConvert.DeserializeObject<List<DeviceRegistrationItem>>(
                AppSettings.GetValue(DeviceRegistrationListKey, DeviceRegistrationListDefault));
            set {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(DeviceRegistrationListKey, jsonValue);
            }
        }

        public static bool IsExistOverwritesWithPushRegistration
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsExistOverwritesWithPushRegistrationKey,
                    IsExistOverwritesWithPushRegistrationDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsExistOverwritesWithPushRegistrationKey, jsonValue);
            }
        }
        
        public static bool IsOpeningInProgress
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsOpeningInProgressKey, IsOpeningInProgressDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsOpeningInProgressKey, jsonValue);
            }
        }

        public static string SavedCamUrl
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(CameraUrlKey, CameraUrlDeafult));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(CameraUrlKey, jsonValue);
            }
        }

        public static string SavedCamPackage
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(CameraPackageKey, CameraPackageDeafult));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(CameraPackageKey, jsonValue);
            }
        }

        public static bool IsRtspPlayerSelected
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsRtspPlayerSelectedKey, IsRtspPlayerSelectedDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsRtspPlayerSelectedKey, jsonValue);
            }
        }

        public static RtspPlayerEnum RtspPlayer
        {
            get => JsonConvert.DeserializeObject<RtspPlayerEnum>(
                AppSettings.GetValue(RtspPlayerKey, RtspPlayerDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(RtspPlayerKey, jsonValue);
            }
        }
        public static string SavedFcmToken
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(FcmTokenKey, FcmTokenDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(FcmTokenKey, jsonValue);
            }
        }
        public static bool SavedIsReSendPushReg
        {
            get => JsonConvert.DeserializeObject<bool>(
                AppSettings.GetValue(IsReSendPushRegKey, IsReSendPushRegDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(IsReSendPushRegKey, jsonValue);
            }
        }
        public static string SavedRestServiceUrl
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(RestServiceUrlKey, RestServiceUrlDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(RestServiceUrlKey, jsonValue);
            }
        }
        public static string SavedAes128Key
        {
            get => JsonConvert.DeserializeObject<string>(
                AppSettings.GetValue(Aes128KeyKey, Aes128KeyDefault));
            set
            {
                var jsonValue = JsonConvert.SerializeObject(value);
                AppSettings.AddOrUpdateValue(Aes128KeyKey, jsonValue);
            }
        }
    }
}

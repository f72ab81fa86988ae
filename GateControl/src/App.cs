/*
 * Starts the MvvmCross core. Initialize registers services by naming convention, creates the
 * shared REST manager and the localization text provider, and clears the waiting flag. It then
 * picks the first screen from the platform and whether a password is saved. GetUILanguage runs
 * last and stores a default language from the device UI culture, but only when no language choice
 * has been saved yet. The view models here load their texts by Settings.SavedLanguage.
 */
using System;
using GateControl.Enums;
using GateControl.Managers;
using GateControl.Services;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Logging;
using MvvmCross.Plugin.JsonLocalization;
using MvvmCross.ViewModels;

namespace GateControl
{
    public class App : MvxApplication
    {
        /// <summary>
        /// Static and reassigned on every Initialize call; it can be read from anywhere but set
        /// only inside App.
        /// </summary>
        public static RestServiceManager RestServiceManager { get; private set; }

        public override void Initialize()
        {
            // MvvmCross convention: each creatable type whose name ends in Service is registered
            // under the interfaces it implements and is built on first resolve.
            this.CreatableTypes()
              .EndingWith("Service")
              .AsInterfaces()
              .RegisterAsLazySingleton();
            
            RestServiceManager = new RestServiceManager(new RestService());

            var textProviderBuilder = new TextProviderBuilder();

            // The builder and its provider are both registered as singletons, so resolving either
            // one returns these same instances.
            Mvx.IoCProvider.RegisterSingleton<IMvxTextProviderBuilder>(textProviderBuilder);

            Mvx.IoCProvider.RegisterSingleton<IMvxTextProvider>(textProviderBuilder.TextProvider);

            Settings.IsWaiting = false;

            // Android always opens the dashboard and sets a flag to show the password when one is
            // saved. Other platforms put the password screen in front of the dashboard whenever a
            // password exists.
            if (Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform() == PlatformEnum.Android)
            {
                Settings.SavedExitOnBackOrStartApp = true;
                Settings.SavedShowPwdAndroid = !string.IsNullOrEmpty(Settings.SavedPassword) ? true : false;
                RegisterAppStart<DashboardViewModel>();
            }
            else
            {
                if (!string.IsNullOrEmpty(Settings.SavedPassword))
                    RegisterAppStart<PasswordViewModel>();
                else
                    RegisterAppStart<DashboardViewModel>();
            }

            GetUILanguage();
        }

        public void GetUILanguage()
        {
            // Culture names are matched by substring in the order en, hu, de, sv, cs, and the
            // first match wins. For example, hu-HU gives Hungarian and fr-FR falls back to
            // English. The enum value and its name string are stored together.
            if (string.IsNullOrEmpty(Settings.SavedSelectedLang))
            {
                var ci = System.Globalization.CultureInfo.CurrentUICulture;

                if(ci.Name.Contains("en"))
                {
                    Settings.SavedLanguage = LanguagesEnum.English;
                    Settings.SavedSelectedLang = LanguagesEnum.English.ToString();
                }
                else if(ci.Name.Contains("hu"))
                {
                    Settings.SavedLanguage = LanguagesEnum.Hungarian;
                    Settings.SavedSelectedLang = LanguagesEnum.Hungarian.ToString();
                }
                else if(ci.Name.Contains("de"))
                {
                    Settings.SavedLanguage = LanguagesEnum.German;
                    Settings.SavedSelectedLang = LanguagesEnum.German.ToString();
                }
                else if(ci.Name.Contains("sv"))
                {
                    Settings.SavedLanguage = LanguagesEnum.Sweden;
                    Settings.SavedSelectedLang = LanguagesEnum.Sweden.ToString();
                }
                else if(ci.Name.Contains("cs"))
                {
                    Settings.SavedLanguage = LanguagesEnum.Czech;
                    Settings.SavedSelectedLang = LanguagesEnum.Czech.ToString();
                }
                else
                {
                    Settings.SavedLanguage = LanguagesEnum.English;
                    Settings.SavedSelectedLang = LanguagesEnum.English.ToString();
                }
            }
        }
    }
}

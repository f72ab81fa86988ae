/*
 * Maps view-model type codes to MvvmCross navigation calls and closes view models, through one
 * shared instance. The MvvmCross navigation service is resolved lazily on first use, and each enum
 * case picks the target view model and whether InitParameters is passed along.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;

namespace GateControl.Services
{
    public class NavigationService
    {
        /// <summary>
        /// Resolved on first use, once the platform has registered its navigation service.
        /// </summary>
        private readonly Lazy<IMvxNavigationService> _navigationService =
            new Lazy<IMvxNavigationService>(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>());

        /// <summary>
        /// Created on the first getInstance call and returned on every later call.
        /// </summary>
        private static NavigationService instance;

        public static NavigationService getInstance()
        {
            if (instance == null)
                instance = new NavigationService();
            return instance;
        }

        /// <summary>
        /// async void, so callers cannot await it or catch its exceptions, and the navigation may
        /// still be running when it returns. Enum values with no case do nothing. Cases using the
        /// generic InitParameters overload pass initParameters through even when it is null, and
        /// the others ignore it.
        /// </summary>
        public async void ShowViewModel(ViewModelTypeEnum type, InitParameters initParameters = null)
        {
            switch (type)
            {
                case ViewModelTypeEnum.GCD:
                    await _navigationService.Value.Navigate<GateControlDetailsViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.ICON:
                    await _navigationService.Value.Navigate<IconsViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.DASH:
                    await _navigationService.Value.Navigate<DashboardViewModel>();
                    break;

                case ViewModelTypeEnum.SCT:
                    await _navigationService.Value.Navigate<ShowCameraTestViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.SC:
                    await _navigationService.Value.Navigate<ShowCameraViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.RVP:
                    await _navigationService.Value.Navigate<RenderVideoPlayerViewModel, InitParameters>(initParameters);
                    break;

                // The only case that picks the overload by whether parameters were given. With
                // null it navigates without a parameter.
                case ViewModelTypeEnum.AODU:
                    if (initParameters != null)
                        await _navigationService.Value.Navigate<AddOrDeleteUserViewModel, InitParameters>(initParameters);
                    else
                        await _navigationService.Value.Navigate<AddOrDeleteUserViewModel>();
                    break;

                case ViewModelTypeEnum.EES:
                    await _navigationService.Value.Navigate<EditEntrySchemeViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.PW:
                    await _navigationService.Value.Navigate<PasswordViewModel>();
                    break;

                case ViewModelTypeEnum.GR:
                    await _navigationService.Value.Navigate<GateRegistrationViewModel>();
                    break;

                case ViewModelTypeEnum.IR:
                    await _navigationService.Value.Navigate<InternetRegViewModel>();
                    break;

                case ViewModelTypeEnum.SR:
                    await _navigationService.Value.Navigate<SmsRegViewModel>();
                    break;

                case ViewModelTypeEnum.CV:
                    await _navigationService.Value.Navigate<CheckVideoViewModel>();
                    break;

                case ViewModelTypeEnum.EGR:
                    await _navigationService.Value.Navigate<EditGlobalRuleViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.NCB:
                    await _navigationService.Value.Navigate<NewControlButtonViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.CONTACT:
                    await _navigationService.Value.Navigate<ContactViewModel>();
                    break;

                case ViewModelTypeEnum.DR:
                    await _navigationService.Value.Navigate<DeviceRegistrationViewModel>();
                    break;

                case ViewModelTypeEnum.MS:
                    await _navigationService.Value.Navigate<ModuleSettingsViewModel>();
                    break;

                case ViewModelTypeEnum.BG:
                    await _navigationService.Value.Navigate<BackgroundViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.CS:
                    await _navigationService.Value.Navigate<CameraSettingsViewModel>();
                    break;

                case ViewModelTypeEnum.CA:
                    await _navigationService.Value.Navigate<CameraAuthViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.ETC:
                    await _navigationService.Value.Navigate<EditTimerControlViewModel, InitParameters>(initParameters);
                    break;

                case ViewModelTypeEnum.EU:
                    await _navigationService.Value.Navigate<EditUserViewModel, InitParameters>(initParameters);
                    break;
            }
        }

        /// <summary>
        /// Passes the view model straight to MvvmCross. Reading Value here resolves the navigation
        /// service if no navigation has happened yet.
        /// </summary>
        public void Close<TViewModel>(TViewModel viewModel) where TViewModel : class, IMvxViewModel => _navigationService.Value.Close(viewModel);
    }
}

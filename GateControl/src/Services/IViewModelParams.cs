/*
 * Bundles the services a view model needs, so one injected object gives access to dialogs,
 * MvvmCross messaging and text building, and to the SMS, tell, long-poll, AES, network, push and
 * socket services. All members are get-only.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.JsonLocalization;

namespace GateControl.Services
{
    public interface IViewModelParams
    {
        IDialogService DialogService { get; }
        IMvxMessenger MessengerService { get; }
        IMvxTextProviderBuilder Builder { get; }

        ISmsService SmsService { get; }
        ITellService TellService { get; }
        ILongPollService LongPollService { get; }
        IAes128Service Aes128Service { get; }
        INetworkService NetworkService { get; }
        IPushNotificationService PushNotificationService { get; }
        ISocketCommunicationService SocketCommunicationService { get; }
    }
}

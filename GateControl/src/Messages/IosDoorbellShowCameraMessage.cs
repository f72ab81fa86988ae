/*
 * Carries one CameraUrl string through the messenger; the constructor stores it without checking
 * its form.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class IosDoorbellShowCameraMessage : MvxMessage
    {
        public string CameraUrl { get; set; }

        public IosDoorbellShowCameraMessage(object sender, string cameraUrl)
            : base(sender)
        {
            CameraUrl = cameraUrl;
        }
    }
}

using Android.Content;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    /// <summary>
    /// Hands the screens the intent built from a push, while the app is in the foreground.
    /// </summary>
    public class PushAdapterMessage : MvxMessage
    {
        public Intent Intent { get; set; }

        public PushAdapterMessage(object sender, Intent intent)
            : base(sender)
        {
            Intent = intent;
        }
    }
}

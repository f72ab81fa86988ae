/*
 * Signals through the messenger with no data; subscribers act on its arrival alone.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class SelectLanguageMessage : MvxMessage
    {
        public SelectLanguageMessage(object sender)
            : base(sender)
        {
        }
    }
}

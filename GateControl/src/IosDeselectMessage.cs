/*
 * Messenger message that carries one string, supplied at construction, together with its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl
{
    public class IosDeselectMessage : MvxMessage
    {
        public string propertyBack;

        public IosDeselectMessage(object sender, string _propertyBack)
            : base(sender)
        {
            propertyBack = _propertyBack;
        }
    }
}

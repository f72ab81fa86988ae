/*
 * Carries one SimId string to messenger subscribers; the constructor requires it but does not
 * check it for null.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class UserSettingsChangedMessage : MvxMessage
    {
        public string SimId { get; set; }

        public UserSettingsChangedMessage(object sender, string simId)
            : base(sender)
        {
            SimId = simId;
        }
    }
}

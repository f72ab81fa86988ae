/*
 * Carries an IsUnselect flag and a SimId; a caller that omits the SimId gets an empty string
 * rather than null.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class RefreshMainScreenListMessage : MvxMessage
    {
        public bool IsUnselect { get; set; }
        public string SimId { get; set; }

        public RefreshMainScreenListMessage(object sender, bool isUnselect, string simId = "")
            : base(sender)
        {
            IsUnselect = isUnselect;
            SimId = simId;
        }
    }
}

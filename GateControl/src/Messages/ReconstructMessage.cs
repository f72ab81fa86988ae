/*
 * Carries a SimId string through the messenger; the constructor stores it as passed, without
 * validating it.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ReconstructMessage : MvxMessage
    {
        public string SimId { get; set; }

        public ReconstructMessage(object sender, string simId)
            : base(sender)
        {
            SimId = simId;
        }
    }
}

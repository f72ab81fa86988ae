using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class ModifiedVidPlayerMessage : MvxMessage
    {
        /// <summary>
        /// The camera item whose player choice was modified is the one that sends the message.
        /// </summary>
        public CamObjItem SelectedCamObjItem => Sender as CamObjItem;

        public ModifiedVidPlayerMessage(object sender)
            : base(sender)
        {
        }
    }
}

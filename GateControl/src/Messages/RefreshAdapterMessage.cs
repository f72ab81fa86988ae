/*
 * Carries one NewButtonItem in the lower-case property nbitem; the constructor needs the
 * this-qualified assignment because its parameter has the same name.
 */
using GateControl.Models;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class RefreshAdapterMessage : MvxMessage
    {
        public NewButtonItem nbitem { get; set; }

        public RefreshAdapterMessage(object sender, NewButtonItem nbitem)
            : base(sender)
        {
            this.nbitem = nbitem;
        }
    }
}

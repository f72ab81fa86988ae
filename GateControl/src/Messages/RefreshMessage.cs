/*
 * Carries any object as ViewModel; its type is never checked, so subscribers must cast it
 * themselves.
 */
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class RefreshMessage : MvxMessage
    {
        public object ViewModel { get; set; }

        public RefreshMessage(object sender, object viewModel)
            : base(sender)
        {
            ViewModel = viewModel;
        }
    }
}

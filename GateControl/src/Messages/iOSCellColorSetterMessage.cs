/*
 * Carries a ModelEnum value and a Name string together; the constructor requires both arguments
 * and stores them unchecked.
 */
using GateControl.Enums;
using MvvmCross.Plugin.Messenger;

namespace GateControl.Messages
{
    public class iOSCellColorSetterMessage : MvxMessage
    {
        public ModelEnum Model { get; set; }
        public string Name { get; set; }

        public iOSCellColorSetterMessage(object sender, ModelEnum model, string name)
            : base(sender)
        {
            Model = model;
            Name = name;
        }
    }
}

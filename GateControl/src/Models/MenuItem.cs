/*
 * Bindable menu entry with a title, a title flag, target and parent view model types, and a
 * position.
 */
using System;
using GateControl.Models.Bases;

namespace GateControl.Models
{
    public class MenuItem : BaseModel
    {
        public string Title { get; set; }
        public bool MenuTitle { get; set; }
        public Type ViewModelType { get; set; }
        public Type ParentViewModelType { get; set; }
        public int MenuIndex { get; set; }
    }
}

/*
 * Carries the app id, hardware name and button read from a registration push.
 */
using GateControl.Models;

namespace GateControl.Utils
{
    public class Registration
    {
        public string AppId { get; set; }
        public string HwName { get; set; }
        public NewButtonItem NewButton { get; set; }
    }
}

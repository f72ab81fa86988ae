/*
 * Plain holder for one camera's URL, control id and kind flags.
 */
namespace GateControl.Models
{
    public class CameraItem
    {
        public bool IsOnvif { get; set; }
        public bool IsStream { get; set; }
        public string Url { get; set; }
        public string ControlId { get; set; }
    }
}

/*
 * Two RTSP player choices: vlc is 0 and notVlc is 1.
 */
namespace GateControl.Enums
{
    public enum RtspPlayerEnum
    {
        vlc = 0,
        notVlc = 1
    }
}

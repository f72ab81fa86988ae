/*
 * Widget gate states: Default, InProgress and Success, then three failure kinds numbered 3 to 5.
 */
namespace GateControl.Enums
{
    public enum WidgetGateStatusEnum
    {
        Default = 0,
        InProgress = 1,
        Success = 2,
        FailedPhoneOn = 3,
        FailedPhoneOff = 4,
        FailedReopenTimeout = 5
    }
}

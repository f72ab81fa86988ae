/*
 * Four log kinds, numbered 0 to 3 in declaration order by default.
 */
namespace GateControl.Enums
{
    public enum EventTypeEnum
    {
        LogSms,
        LogAlarm,
        LogDenied,
        LogCall
    }
}

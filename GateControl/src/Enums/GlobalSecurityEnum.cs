/*
 * Lists global security states from None (0) to Blocked (9), each with its own explicit value.
 */
namespace GateControl.Enums
{
    public enum GlobalSecurityEnum
    {
        None = 0,
        AcceptUser = 1,
        AcceptCall = 2, 
        AcceptOther = 3,
        Denied = 4,
        Open = 5,
        OpenTime = 6,
        PIN = 7,
        PINTime = 8,
        Blocked = 9
    }
}

/*
 * Push message kinds with implicit values counting up from newRegistration (0) to
 * GateErrorInOpenOrClose (8).
 */
namespace GateControl.Enums
{
    public enum PushEnum
    {
        newRegistration,
        deniedUser,
        gateError,
        acceptedUserForAdmins,
        doorbell,
        deniedUserForAdmins,
        acceptedUser,
        openFailed,
        GateErrorInOpenOrClose
    }
}

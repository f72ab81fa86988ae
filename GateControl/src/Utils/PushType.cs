namespace GateControl.Utils
{
    /// <summary>
    /// Not numbered like PushEnum and includes UserChange and Ring, so the two enums do not map one
    /// to one by value.
    /// </summary>
    public enum PushType
    {
        NewRegistration, UserChange, DeniedUser, AcceptedUser, DeniedUserForAdmin, AcceptedUserForAdmin, GateError, Ring, OpenFailed, GateErrorInOpenOrClose,
        UserDeleted, Closed, Gate, Offline, InvalidPushTokenError,
        // The push service's names for the parsed types.
        AddUser = NewRegistration, UserChangedSimId = UserChange
    }
}

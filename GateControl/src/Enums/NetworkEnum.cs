namespace GateControl.Enums
{
    /// <summary>
    /// None is the last value, not zero, so a default NetworkEnum means Wifi, not "no connection".
    /// </summary>
    public enum NetworkEnum
    {
        Wifi = 0,
        Mobile = 1,
        None = 2,
        Cellular = 5,
        // The Android network service's name for no connection, which the core reads as None.
        TurnedOff = None,
        NotReached = 7
    }
}

namespace GateControl.Enums
{
    /// <summary>
    /// Controller modes as the device reports them (GcMode).
    /// </summary>
    public enum ControllerMode
    {
        Silentstart = 3
    }
}

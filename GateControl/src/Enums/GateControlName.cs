namespace GateControl.Enums
{
    /// <summary>
    /// Application type names sent in the SRID login.
    /// </summary>
    public enum GateControlName
    {
        MeltatiaGC,
        CMOD,
        GCAndroid,
        gaterelay
    }
}

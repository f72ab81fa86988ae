namespace GateControl.Enums
{
    /// <summary>
    /// Besides table names, the enum holds command-like values from ALL to DELETE; all are numbered
    /// explicitly.
    /// </summary>
    public enum TableNameEnum
    {
        TBS = 0,
        TBU = 1,
        TBL = 2,
        TRF = 3,
        TBH = 4,
        TBF = 5,
        TBGR = 6,
        ALL = 7,
        EMPTY = 8,
        OPEN = 9,
        GCMODE = 10,
        DEVICEONLINE = 11,
        DELETE = 12
    }
}

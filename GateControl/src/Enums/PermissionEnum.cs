/*
 * Eleven permission values numbered 0 to 10; the short letter codes and the full names are
 * separate values.
 */
namespace GateControl.Enums
{
    public enum PermissionEnum
    {
        A = 0,
        M = 1,
        U = 2,
        ERROR = 3,
        Admin = 4,
        Member = 5,
        Master = 6,
        User = 7,
        Unknown = 8,
        Missing = 9,
        NOINFO = 10
    }
}

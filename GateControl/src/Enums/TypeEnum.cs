/*
 * Two type codes with explicit values: NO is 0 and NC is 1.
 */
namespace GateControl.Enums
{
    public enum TypeEnum
    {
        NO = 0,
        NC = 1
    }
}

/*
 * Only OFF is declared, so default(StatusEnum) is OFF.
 */
namespace GateControl.Enums
{
    public enum StatusEnum
    {
        OFF
    }
}

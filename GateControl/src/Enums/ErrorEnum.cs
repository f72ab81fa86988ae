/*
 * Declares a single member, Error, which is also the enum's default value.
 */
namespace GateControl.Enums
{
    public enum ErrorEnum
    {
        Error
    }
}

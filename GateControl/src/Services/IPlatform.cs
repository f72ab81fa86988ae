/*
 * Reports the running platform as a PlatformEnum value.
 */
using GateControl.Enums;

namespace GateControl.Services
{
    public interface IPlatform
    {
        PlatformEnum ActivePlatform();
    }
}

/*
 * Platform bit flags: Android is 2, iOS 4 and WP8 8, so Android | iOS is 6.
 */
using System;

namespace GateControl.Enums
{
    [Flags]
    public enum PlatformEnum
    {
        Android = 1 << 1,
        iOS = 1 << 2,
        WP8 = 1 << 3
    }
}

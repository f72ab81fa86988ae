/*
 * Tells shared code which platform it runs on; ActivePlatform always returns PlatformEnum.Android.
 */
using GateControl.Enums;
using GateControl.Services;

namespace GateControl.Droid.Service
{
	class Platform : IPlatform
	{
		public PlatformEnum ActivePlatform()
		{
			return PlatformEnum.Android;
		}
	}
}

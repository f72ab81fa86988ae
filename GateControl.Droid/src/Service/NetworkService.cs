/*
 * Reports the device's connectivity and SIM state to shared code. Both checks get an Android
 * system service from Ctx, which uses the constructor's context when one was given and otherwise
 * the current top activity from the MvvmCross IoC container.
 */
using Android.Content;
using Android.Telephony;
using GateControl.Enums;
using GateControl.Services;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace GateControl.Droid.Service
{
	public class NetworkService : INetworkService
	{
		private readonly Context _context;

		private Context Ctx
		{
			get
			{
				IMvxAndroidCurrentTopActivity currentTopActivity;
				currentTopActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
				// The container lookup runs on every access, even when _context is set. A non-null
				// supplied context always takes precedence.
				return _context ?? currentTopActivity.Activity;
			}
		}

		public NetworkService() : this (null)
		{
		}

		public NetworkService(Context context)
		{
			_context = context;
		}

		public NetworkEnum CheckInternet()
		{
			Android.Net.ConnectivityManager conman = Ctx.GetSystemService(global::Android.Content.Context.ConnectivityService) as Android.Net.ConnectivityManager;
			System.Threading.Tasks.Task.Delay(500).Wait();

			if (conman != null)
			{
				Android.Net.NetworkInfo netInfo = conman.ActiveNetworkInfo;

				if (netInfo != null && netInfo.IsConnectedOrConnecting)
				{
					// Any connected type other than Mobile, Ethernet for example, is reported as
					// Wifi.
					if (netInfo.Type != Android.Net.ConnectivityType.Mobile)
						return NetworkEnum.Wifi;

					else
						return NetworkEnum.Cellular;
				}
			}

			// A missing connectivity manager, no active network, or a network that is neither
			// connected nor connecting all report TurnedOff.
			return NetworkEnum.TurnedOff;
		}

		public bool CheckSim()
		{
			TelephonyManager telephonyManager = Ctx.GetSystemService(global::Android.Content.Context.TelephonyService) as TelephonyManager;

			// Only SimState.Ready gives true. Absent or locked SIMs, or a missing telephony
			// manager, give false.
			if (telephonyManager != null)
				if (telephonyManager.SimState == SimState.Ready)
					return true;
				else
					return false;

			return false;
        }
    }
}

// Stand-in for the Heyzap ad SDK: no ad network is here, so starting, fetching and showing do
// nothing and no ad is ever available.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

		public static void Start(string publisherId, int flags)
		{
		}

		// No ad is on screen, so the back button is never taken by one.
		public static bool OnBackPressed()
		{
			return false;
		}

		public static void ShowMediationTestSuite()
		{
			Console.WriteLine("Heyzap: there is no ad network here to test");
		}
	}

	public static class HZInterstitialAd
	{
		public static void ChartboostFetchForLocation(string location)
		{
		}

		public static bool ChartboostIsAvailableForLocation(string location)
		{
			return false;
		}

		public static void ChartboostShowForLocation(string location)
		{
		}

		public static void Fetch()
		{
		}

		public static bool IsAvailable()
		{
			return false;
		}

		public static void Show()
		{
		}
	}

	public static class HZVideoAd
	{
		public static void Fetch()
		{
		}

		public static bool IsAvailable()
		{
			return false;
		}

		public static void Show()
		{
		}
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public static class HZBannerAd
	{
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
		}

		public static void Hide()
		{
		}
	}
}

// Stand-in for the Heyzap ad SDK: no ad network here; each ad that would show prints one line.
using System;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		/// <summary>
		/// Does nothing here, while the real SDK starts its ad services with this publisher id.
		/// </summary>
		public static void Start(string publisherId, int options)
		{
		}
	}

	public class HZIncentivizedAd
	{
		static bool s_fetched;

		public static void Fetch()
		{
			s_fetched = true;
		}

		public static bool IsAvailable()
		{
			return s_fetched;
		}

		public static void Show()
		{
			Console.WriteLine("Heyzap: incentivized video ad shown");
		}
	}

	public class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		public static void Show()
		{
			Console.WriteLine("Heyzap: interstitial ad shown");
		}
	}

	public class HZBannerShowOptions
	{
		public string Position;
	}

	public class HZBannerAd
	{
		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Console.WriteLine("Heyzap: banner ad shown at the " + options.Position);
		}

		public static void Destroy()
		{
			Console.WriteLine("Heyzap: banner ad destroyed");
		}
	}
}

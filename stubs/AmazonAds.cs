// Stand-in for the Amazon Mobile Ads Unity plugin (com.amazon.mas.cpt.ads): a floating banner that is created, shown and closed, printing `ad amazon ...`.
using UnityEngine;

namespace com.amazon.mas.cpt.ads
{
	public enum AdType
	{
		FLOATING
	}

	public enum Dock
	{
		TOP
	}

	public enum HorizontalAlign
	{
		CENTER
	}

	public enum AdFit
	{
		FIT_AD_SIZE
	}

	public class Placement
	{
		public Dock Dock { get; set; }
		public HorizontalAlign HorizontalAlign { get; set; }
		public AdFit AdFit { get; set; }
	}

	public class Ad
	{
		public AdType AdType { get; set; }
	}

	public class LoadingStarted
	{
	}

	public delegate void AdFailedToLoadDelegate(Ad ad);

	public interface IAmazonMobileAds
	{
		void AddAdFailedToLoadListener(AdFailedToLoadDelegate listener);
		void RegisterApplication();
		Ad CreateFloatingBannerAd(Placement placement);
		LoadingStarted LoadAndShowFloatingBannerAd(Ad ad);
		void CloseFloatingBannerAd(Ad ad);
	}

	public class AmazonMobileAdsImpl : IAmazonMobileAds
	{
		private static readonly AmazonMobileAdsImpl mInstance = new AmazonMobileAdsImpl();

		public static IAmazonMobileAds Instance
		{
			get { return mInstance; }
		}

		private AmazonMobileAdsImpl()
		{
		}

		// A load never fails here, so the listener is never called.
		public void AddAdFailedToLoadListener(AdFailedToLoadDelegate listener)
		{
		}

		public void RegisterApplication()
		{
			Debug.Log("ad amazon register");
		}

		public Ad CreateFloatingBannerAd(Placement placement)
		{
			Debug.Log("ad amazon create");
			return new Ad { AdType = AdType.FLOATING };
		}

		public LoadingStarted LoadAndShowFloatingBannerAd(Ad ad)
		{
			// Only logs; nothing is fetched or drawn, where the plugin loads and displays a
			// banner.
			Debug.Log("ad amazon show");
			return new LoadingStarted();
		}

		public void CloseFloatingBannerAd(Ad ad)
		{
			Debug.Log("ad amazon close");
		}
	}
}

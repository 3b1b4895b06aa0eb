// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: banners, interstitials and rewarded videos that load, show and close at once, printing `ad ...`.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		public static readonly AdSize SmartBanner = new AdSize();
		public static readonly AdSize MediumRectangle = new AdSize();

		private AdSize()
		{
		}
	}

	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		private bool mDestroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (mDestroyed) return;
			Debug.Log("ad banner load");
			// OnAdLoaded fires at once, inside LoadAd; the plugin raises it later, once the
			// request returns.
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (mDestroyed) return;
			Debug.Log("ad banner show");
		}

		public void Hide()
		{
			if (mDestroyed) return;
			Debug.Log("ad banner hide");
		}

		public void Destroy()
		{
			if (mDestroyed) return;
			mDestroyed = true;
			Debug.Log("ad banner destroy");
		}
	}

	public class InterstitialAd
	{
		// A test sets this to make every load fail (no ad to fill the request).
		public static bool NoFill;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		private bool mLoaded;
		private bool mDestroyed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			if (mDestroyed) return;
			Debug.Log("ad interstitial load");
			if (NoFill)
			{
				mLoaded = false;
				Debug.Log("ad interstitial no fill");
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			mLoaded = true;
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return mLoaded && !mDestroyed;
		}

		public void Show()
		{
			if (!IsLoaded()) return;
			mLoaded = false;
			Debug.Log("ad interstitial show");
			// The ad closes at once, with OnAdClosed raised inside Show; the plugin waits for the
			// user to dismiss it.
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			if (mDestroyed) return;
			mDestroyed = true;
			mLoaded = false;
			Debug.Log("ad interstitial destroy");
		}
	}

	public class RewardBasedVideoAd
	{
		// A test sets this to make every load fail (no video to fill the request).
		public static bool NoFill;

		private static readonly RewardBasedVideoAd mInstance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance
		{
			get { return mInstance; }
		}

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		private bool mLoaded;

		private RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log("ad reward load");
			if (NoFill)
			{
				mLoaded = false;
				Debug.Log("ad reward no fill");
				if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				return;
			}
			mLoaded = true;
		}

		public bool IsLoaded()
		{
			return mLoaded;
		}

		// The one video of the process outlives a game's objects: a new game starts with no listeners and nothing loaded.
		internal static void Reset()
		{
			mInstance.OnAdFailedToLoad = null;
			mInstance.OnAdRewarded = null;
			mInstance.OnAdClosed = null;
			mInstance.mLoaded = false;
		}

		public void Show()
		{
			if (!mLoaded) return;
			mLoaded = false;
			Debug.Log("ad reward show");
			// Each show pays a reward of 1 and closes in the same call; the plugin rewards only a
			// watched video.
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}

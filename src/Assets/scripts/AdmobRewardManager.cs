/*
 * Keeps one rewarded-video ad manager alive across scene loads; any later copy destroys itself. It
 * loads an ad at startup and shows it on request. When the ad closes, it tells Game whether the
 * reward was earned, clears that flag and loads the next ad. isAdRequest turns true on a load
 * failure and goes back to false with each new request.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobRewardManager : MonoBehaviour
{
	[SerializeField, Header("AndroidのID")]
	private string m_AdUnitId_Android;

	[SerializeField, Header("iosのID")]
	private string m_AdUnitId_ios;

	private static AdmobRewardManager mInstance = null;
	RewardBasedVideoAd mRewardBasedVideo;
	
	private string mAdUnitId;
	private bool		isReward;
	private bool isAdRequest;
	public bool IsLode { get { return mRewardBasedVideo.IsLoaded(); } }
	public bool IsAdRequest { get { return isAdRequest; } }
	public static AdmobRewardManager Instance { get { return mInstance; } }
	
	void Awake(){
		if (mInstance == null) {
			mInstance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
			// Returns so a duplicate never registers ad handlers or sends a second request.
			return;
		}
		Init();
	}

	void Update () {}

	private void Init(){
		mAdUnitId = "YOUR_REWARDED_AD_UNIT_ID";
		mRewardBasedVideo = RewardBasedVideoAd.Instance;
		mRewardBasedVideo.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => OnAdFailedToLoad();
		mRewardBasedVideo.OnAdRewarded += (object sender, Reward reward) => OnAdRewarded();
		mRewardBasedVideo.OnAdClosed += (object sender, EventArgs args) => OnAdClosed();
		RequestAd();
	}

	public void RequestAd()
	{  
		AdRequest request = new AdRequest.Builder().Build();
		mRewardBasedVideo.LoadAd(request, mAdUnitId);
		isAdRequest = false;
	}

	//リワード広告を表示
	public void Show()
	{
		// RewardSuccessID is reset before the load check, so it is cleared even when no ad is
		// ready and nothing is shown.
		Singleton<Game>.Instance.RewardSuccessID = Game.rewardShowID.No;
		if (mRewardBasedVideo.IsLoaded ()) {
			mRewardBasedVideo.Show ();
		}
	}

	public void OnAdFailedToLoad(){
		isAdRequest = true;
	}

	//------------- ユーザーが広告を最後まで見ると、呼ばれます -------------
	public void OnAdRewarded()
	{
		isReward = true;
		Debug.Log ("リワード成功");
	}

	//広告を閉じた時に呼ばれます
	public void OnAdClosed()
	{
		// isReward is set only by OnAdRewarded, so closing before the reward counts as a cancel.
		// It is cleared afterwards so the next ad starts fresh.
		if (!isReward) {
			Singleton<Game>.Instance.CancelAdReward ();
		} else {
			Singleton<Game>.Instance.GetAdReward ();
		}
		isReward = false;
		RequestAd ();
		Debug.Log ("リワード終了");
	}
}

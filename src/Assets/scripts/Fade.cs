/*
 * A full-screen fade that stays alive across scene loads and is driven by iTween. FadeOut tweens
 * the filter's alpha from 0 to 1, and FadeIn from 1 to 0. UpdateFade applies each value, and a
 * completion method calls the stored callback through SendMessage. FadeIn first waits until a
 * fade-out has finished, no interstitial is showing and TormeToRectangle is not displayed, pausing
 * the game meanwhile. The flags set by the FadeOut variants decide in CompleteFadeOut whether an
 * interstitial is shown. One callback slot is shared, so a new fade replaces a pending callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fade : Singleton<Fade> {
	[SerializeField]
	private GameObject filter;
	[SerializeField]
	private float defaultFadeTime = 1.0f;

	GameObject mCallbackTarget;
	string mCallbackMethodName;
	string mCallbackSeName;
	float mFadeInTime;

	bool loseFlag;
	bool interstitialFlag;
	bool completeFadeOut;
	float WaitTimeMax = 3;

	bool AdsNoFlag = true;

	void Awake()
	{
		// Only the instance the Singleton base reports survives scene loads. Any other copy
		// destroys itself.
		if( Instance == this )
		{
			DontDestroyOnLoad(this.gameObject);
		}else{
			Destroy(this.gameObject);
		}
	}

	public float DefaultFadeTime { get { return defaultFadeTime; } }

	public void FadeIn()
	{
		FadeIn( defaultFadeTime, null, null );
	}
	public void FadeIn( float time )
	{
		FadeIn( time, null, null );
	}
	public void FadeIn( float time, GameObject callbackTarget, string callbackMethodName )
	{
		mCallbackTarget = callbackTarget;
		mCallbackMethodName = callbackMethodName;
		mFadeInTime = time;
		// The callback and duration are stored before the coroutine starts because FadeInStart and
		// CompleteFadeIn read them later. A FadeOut called while FadeIn is waiting overwrites the
		// callback.
		StartCoroutine( "FadeInStart" );
	}

	public void FadeIn( float time, GameObject callbackTarget, string callbackMethodName,string name )
	{
		// The sound name is kept until the fade-in actually begins, where it is played and
		// cleared.
		mCallbackSeName = name;
		FadeIn(time,callbackTarget,callbackMethodName);
	}

	IEnumerator FadeInStart()
	{
		Debug.Log ("AdMobAll FadeInStart Start " + Singleton<AdmobAllManager>.Instance.IsShowingAdmobInterstitia ());
		float time_limit = 0f;
		// completeFadeOut is set only by CompleteFadeOut, so a FadeIn with no earlier fade-out
		// waits until one completes. Only IsUpgrade breaks the loop early.
		while (Singleton<AdmobAllManager>.Instance.IsShowingAdmobInterstitia () || !completeFadeOut || TormeToRectangle.Instance.IsDisplay) {
			if (Singleton<Game>.Instance.IsUpgrade) {
				break;
			}
			// IsPause is held true on every waiting frame and released once the loop ends.
			Singleton<Game>.Instance.IsPause = true;
			yield return null;
		}

		if (mCallbackSeName != null) {
			Singleton<SoundManager>.Instance.PlaySE (mCallbackSeName);
		}
		AdsNoFlag = false;
		// Clearing these here means the next FadeIn must wait for a new fade-out. AdsNoFlag is
		// reset only here, not in CompleteFadeOut.
		completeFadeOut = false;
		Singleton<Game>.Instance.IsPause = false;
		mCallbackSeName = null;
		Hashtable param = new Hashtable();
		param.Add("from",1.0f);
		param.Add("to",0.0f);
		param.Add("time",mFadeInTime);
		param.Add("ignoretimescale", true);
		param.Add("oncompletetarget",this.gameObject);			// アニメーション終了後に呼ばれるメソッドがあるクラス
		param.Add("onupdate","UpdateFade");						// アニメーション1フレーム毎に呼ばれるメソッド名
		param.Add("oncomplete","CompleteFadeIn");					// アニメーション完了後に呼ばれるメソッド名
		iTween.ValueTo (gameObject,param);

		yield break;
	}

	public void FadeOut()
	{
		FadeOut( defaultFadeTime, null, null );
	}
	public void FadeOut( float time )
	{
		FadeOut( time, null, null );
	}
	public void FadeOut( float time, GameObject callbackTarget, string callbackMethodName )
	{
		mCallbackTarget = callbackTarget;
		mCallbackMethodName = callbackMethodName;
		Hashtable param = new Hashtable();
		param.Add("from",0.0f);									// アニメーション開始値
		param.Add("to",1.0f);									// アニメーション終了値
		param.Add( "time", time );								// アニメーション実行時間
		param.Add("ignoretimescale", true);						// オブジェクトが非アクティブ時に止まるのを防ぐ
		param.Add("oncompletetarget",this.gameObject);			// アニメーション終了後に呼ばれるメソッドがあるクラス
		param.Add("onupdate","UpdateFade");						// アニメーション1フレーム毎に呼ばれるメソッド名
		param.Add("oncomplete","CompleteFadeOut");					// アニメーション完了後に呼ばれるメソッド名
		iTween.ValueTo (gameObject,param);

		Singleton<AdmobAllManager>.Instance.AdMobBannerShowNomal(false);

		// The filter is enabled here and disabled only in CompleteFadeIn, so it stays fully opaque
		// between a fade-out and the next fade-in.
		filter.SetActive( true );
	}

	public void FadeOut( float time, GameObject callbackTarget, string callbackMethodName , bool flag )
	{
		AdsNoFlag = flag;
		FadeOut (time, callbackTarget, callbackMethodName);
	}

	public void FadeOutInterstitial( float time, GameObject callbackTarget, string callbackMethodName )
	{
		// Allows ads and marks an interstitial, which CompleteFadeOut shows unless IsRestartSkip
		// is set.
		AdsNoFlag =  true;
		interstitialFlag = true;
		FadeOut( time, callbackTarget, callbackMethodName );
	}

	public void FadeOutLose( float time, GameObject callbackTarget, string callbackMethodName ){
		loseFlag = true;
		FadeOut (time, callbackTarget, callbackMethodName);
	}

	void UpdateFade( float alpha )
	{
		// Renderer.material gives this renderer its own material instance, so the alpha change
		// does not touch the shared asset.
		Color col = filter.GetComponent<Renderer>().material.color;
		col.a = alpha;
		filter.GetComponent<Renderer>().material.color = col;
	}

	void CompleteFadeIn(){
		Debug.Log ("CompleteFadeIn");
		filter.SetActive( false );
		// No callback runs when the target is null or the method name is null or empty.
		if( mCallbackTarget == null || mCallbackMethodName == null || mCallbackMethodName.Length == 0 )
			{return;}
		mCallbackTarget.SendMessage( mCallbackMethodName );
	}

	void CompleteFadeOut(){
		Debug.Log ("CompleteFadeOut");
		if( mCallbackTarget != null && mCallbackMethodName != null && mCallbackMethodName.Length != 0 )
			{mCallbackTarget.SendMessage( mCallbackMethodName );}
		// IsRestartSkip skips the ad step for one fade-out and is cleared here. Otherwise, an
		// interstitial is shown only when AdsNoFlag and interstitialFlag are both true.
		if (!Singleton<Game>.Instance.IsRestartSkip) {
			if (!AdsNoFlag) {
				if (!loseFlag) {
				}
			} else if (interstitialFlag) {
				Singleton<AdmobAllManager>.Instance.AdmobInterstitialShow ();
			}
		} else {
			Singleton<Game>.Instance.IsRestartSkip = false;
		}

		// Clears the per-fade flags and sets completeFadeOut, which releases any FadeIn waiting in
		// FadeInStart.
		loseFlag = false;
		interstitialFlag = false;
		completeFadeOut = true;
	}

	public void SetNoActiveAds(bool active){
		AdsNoFlag = active;
	}
}

/*
 * Connects the game to Google Play Games through Unity's Social API. LogIn activates the platform
 * and starts authentication, and the callback sets the shared mAuthenticated flag that each report
 * and UI method checks first. Achievements are found by name in the achievements array set in the
 * inspector; each entry supplies an ID for its platform and a target count that decides between an
 * unlock and an increment. Awake keeps a single object alive across scene loads.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

// アチーブメント
[Serializable]
public class AchievementInfo{
	[SerializeField]
	private	string name;				// 名前
	[SerializeField]
	private string id;					// ID(iPhone)
	[SerializeField]
	private string id_Android;			// ID(Android)
	[SerializeField]
	private float  num;					// 数

	public string  Name{ get{ return name;} }
	/// <summary>
	/// Returns the Android ID on Android, and the other ID on any other platform, the editor
	/// included.
	/// </summary>
	public string  ID
	{ 
		get
		{
			if( Application.platform == RuntimePlatform.Android )
			{
				return id_Android;
			}
			return id;
		} 
	}
	public float Num{ get{ return num;} }
}

public class SocialManager : Singleton<SocialManager> {

	[SerializeField]
	private AchievementInfo[] achievements;

	private bool mAuthenticated;

    /// <summary>
    /// Only the object equal to Instance survives scene changes; any other copy destroys its own
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (this == Instance)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

	void Start () {
		
	}

	// ソーシャルサービスへのログイン
	public void LogIn()
	{
		// The flag is cleared before authenticating, so reports stay off until OnAuthentication
		// receives success.
		mAuthenticated = false;
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate (OnAuthentication);
	}

	// ソーシャルサービスからのログアウト
	public void LogOut(){
		((PlayGamesPlatform)Social.Active).SignOut();
		mAuthenticated = false;
		Debug.Log ("ログアウトボタンがタッチされました。");
	}

	// スコアー送信
	public void ReportScore( string leaderboardID, long score)
	{
		// ログインしていない時は処理しない
		if( !mAuthenticated ) 
		{
			return;
		}
		// エディットは除外
		if( Application.isEditor )
		{
			return;
		}
		// スコアー
		Social.ReportScore (score, leaderboardID, OnReportedScore);
	}

	// アチーブメント
	public void ReportAchievement( string name )
	{
		// ログインしていない時は処理しない
		if( !mAuthenticated ) 
		{
			return;
		}
		// エディットは除外
		if( Application.isEditor )
		{
			return;
		}
		// Every entry whose name matches and whose ID is non-empty gets a report, not just the
		// first one.
		foreach (var achi in achievements) 
		{
			if( achi.Name != name )
			{
				continue;
			}
			if( achi.ID == null || achi.ID.Length == 0 )
			{
				continue;
			}
			// A target of 1 is reported as 100 percent progress; any other target is incremented
			// by one step through the Play Games cast of Social.Active.
			if( achi.Num == 1 )
			{
				Social.ReportProgress(achi.ID, 100.0 , OnReportedProgress);
			}
			else
			{
				((PlayGamesPlatform)Social.Active).IncrementAchievement( 
					achi.ID, 1, OnReportedProgress );
			}
		}
	}

	// アチーブメント(指定の数だけ加算あるいは進捗を設定 100台ではうまく行かないとのこと)
	public void ReportAchievement( string name , float num)
	{
		// ログインしていない時は処理しない
		if( !mAuthenticated ) 
		{
			return;
		}
		// エディットは除外
		if( Application.isEditor )
		{
			return;
		}
		// 値がない時は無視する
		if( num == 0 )
		{
			return;
		}
		foreach (var achi in achievements) 
		{
			if( achi.Name != name )
			{
				continue;
			}
			if( achi.ID == null || achi.ID.Length == 0 )
			{
				continue;
			}
			// num is truncated to int when incrementing; for example, 2.7 adds 2.
			if( achi.Num == 1 && num >= achi.Num )
			{
				Social.ReportProgress(achi.ID, 100.0 , OnReportedProgress);
			}
			else
			{
				((PlayGamesPlatform)Social.Active).IncrementAchievement( 
					achi.ID, (int)num, OnReportedProgress );
			}
		}
	}

	// ソーシャルUIを表示 Top10
	public void ShowLeaderboardUI()
	{
		// ログインしていない時は処理しない
		if( !mAuthenticated ) 
		{
			return;
		}
		// Unlike the report methods, this is not skipped in the editor.
		Social.ShowLeaderboardUI ();
	}

	// アチーブメントUIを表示
	public void ShowAchievementsUI()
	{
		// ログインしていない時は処理しない
		if( !mAuthenticated ) 
		{
			return;
		}
		Social.ShowAchievementsUI ();
	}

	// 認証完了時の処理
	void OnAuthentication(bool success ){
		if( success )
		{
			mAuthenticated = true;
			Debug.Log ("complete login to social.");
		}
		else
		{
			Debug.Log ("failed login.");
		}
	}

	// スコア登録完了時の処理
	void OnReportedScore(bool success )
	{
		if( success )
		{
			Debug.Log ("success report score.");
		}
		else
		{
			Debug.Log ("failed report score.");
		}
	}

	// 進捗登録完了時の処理
	void OnReportedProgress(bool success)
	{
		if( success )
		{
			Debug.Log ("success report progress.");
		}
		else
		{
			Debug.Log ("failed report progress.");
		}
	}

	// ソーシャルサービスへのログイン成否
	public bool Authenticated{
		get{ return mAuthenticated;}
	}
}

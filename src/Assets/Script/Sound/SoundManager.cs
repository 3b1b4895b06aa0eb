/*
 * Plays sounds from one persistent object. Awake destroys duplicates, then adds two BGM sources,
 * eight one-shot SE sources and two looping SE sources to its own GameObject, and maps inspector
 * names to Resources paths. Each play call looks the name up in that map, loads the clip by its
 * path, and sets the volume to the master volume times the requested volume. BGM and looping SE
 * each have a Primary and a Secondary channel indexed by BGMType, and a one-shot SE takes the
 * first idle source. The master volume setters rescale channels using the per-channel requested
 * volume stored at play time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager> {

	[SerializeField]
	string rootPath = "Sound/";

	[SerializeField]
	string[] names;

	/// <summary>
	/// Paired with names by index, and it must be at least as long as names because Awake reads it
	/// with the index from names.
	/// </summary>
	[SerializeField]
	string[] fileNames;

	/// <summary>
	/// 取得するClipのデータ
	/// </summary>
	Dictionary< string , AudioClipInfo > mAudioClipInfos = new Dictionary<string, AudioClipInfo>();


	/// <summary>
	/// 再生中のBGM名
	/// </summary>
	string[] mBGMNames = new string[ (int)BGMType.Num ];

	/// <summary>
	/// 再生中のSE名
	/// </summary>
	string[] mSENames = new string[ (int)BGMType.Num ];


	/// <summary>
	/// BGMのスピーカ
	/// </summary>
	AudioSource[] mBGMSources = new AudioSource[ (int)BGMType.Num ];

	/// <summary>
	/// Kept per channel so that BGMVolume can recompute the source volume later.
	/// </summary>
	private float[] mBGMRequestVolume = new float[ (int)BGMType.Num ];	// リクエストされたボリューム

	private float[] mSERequestVolume = new float[ (int)BGMType.Num ];

	/// <summary>
	/// SEのスピーカ
	/// </summary>
	AudioSource[] mSESources = new AudioSource[ MaxSENum ];

	/// <summary>
	/// SEのスピーカ(2本：ループ再生専用）
	/// </summary>
	AudioSource[] mLoopSESources = new AudioSource[ (int)BGMType.Num ];

	/// <summary>
	/// Number of one-shot sources. A ninth overlapping SE is not played.
	/// </summary>
	const int MaxSENum = 8;



	/// <summary>
	/// BGM種類…メインと予約
	/// </summary>
	public enum BGMType  {
		/// <summary>
		/// Num is the channel count used to size the arrays, not a playable channel.
		/// </summary>
		Primary = 0,
		Secondary,
		Num,
	}


	/// <summary>
	/// BGM全体のボリューム
	/// </summary>
	private float mBGMVolume;


	/// <summary>
	/// BGM全体のボリュームをゲット
	/// </summary>
	public float BGMVolume
	{
		get
		{
			return mBGMVolume;
		}

		set
		{
			// The field starts at 0, so until this setter runs, every computed BGM and SE volume
			// is 0.
			mBGMVolume = value;

			for (int i = 0; i < mBGMSources.Length; i++ )
			{
				// A master volume of 0.5 and a requested volume of 0.8 give 0.4.
				mBGMSources[ i ].volume = mBGMVolume * mBGMRequestVolume[ i ];
			}
		}
	}



	/// <summary>
	/// SE全体のボリューム
	/// </summary>
	private float mSEVolume;


	/// <summary>
	/// SE全体のボリュームをゲット
	/// </summary>
	public float SEVolume
	{
		get
		{
			return mSEVolume;
		}

		set
		{
			mSEVolume = value;

			for (int i = 0; i < mLoopSESources.Length; i++ )
			{
				// Only the looping sources are rescaled. One-shot sources keep the volume set when
				// they were played.
				mLoopSESources[ i ].volume = mSEVolume * mSERequestVolume[i];

			}
		}
	}



	//----------------------------------------------------
	// MonoBehaviourイベント
	//----------------------------------------------------
	void Awake() {
		// The Instance getter caches whichever SoundManager FindObjectOfType returns. Any other
		// one is destroyed, and the return stops it from adding a second set of sources.
		if ( this != Instance ) {
			Destroy( this.gameObject );
			return;
		}
			
		DontDestroyOnLoad( this.gameObject );


		/*BGMの数だけ（現在はBGM1、BGM2の計２本）*/
		for ( int i = 0 ; i < mBGMSources.Length ; i ++ )
		{
			/*AudioSourceコンポーネントを追加*/
			mBGMSources[ i ] = this.gameObject.AddComponent<AudioSource>();
		}

		/*SEの数だけ*/
		for ( int i = 0 ; i < mSESources.Length ; i ++ )
		{
			/*AudioSourceコンポーネントを追加*/
			mSESources[ i ] = this.gameObject.AddComponent<AudioSource>();
		}


		/*ループSE用（SEの数のMaxと同様）*/
		for ( int i = 0 ; i < mLoopSESources.Length ; i ++ )
		{
			/*AudioSourceコンポーネントを追加*/
			mLoopSESources[ i ] = this.gameObject.AddComponent<AudioSource>();
		}



		if ( ( names != null ) && ( fileNames != null ) )
		{ 
			for ( int i = 0 ; i < names.Length ; i ++ )
			{
				// With rootPath "Sound/" and a file name "bgm01", the resource path is
				// "Sound/bgm01". A duplicate entry in names makes Dictionary.Add throw.
				mAudioClipInfos.Add( names[ i ] , new AudioClipInfo( rootPath + fileNames[ i ] , names[ i ] ) );
			}
		}
	}


	

	//----------------------------------------------------
	// BGM
	//----------------------------------------------------

	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="bgmName">BGM名。-1を指定するとループ再生</param>
	/// <returns>リクエストが成功したかどうか</returns>
	public bool PlayBGM( string bgmName , BGMType type ) {
		// Plays at requested volume 1 with looping on.
		return PlayBGM ( bgmName , type , 1.0f );
	}



	/// <summary>
	/// BGM再生クリップ名指定する場合
	/// </summary>
	/// <param name="clip">クリップファイル名</param>
	/// <param name="volume">音量</param>
	/// <returns>成功したかどうか</returns>
	public bool PlayBGM( string bgmName , BGMType type , bool loopFlag )
	{
		return PlayBGM( bgmName , type, 1.0f , loopFlag );
	}



	/// <summary>
	/// BGM再生クリップ名指定する場合
	/// </summary>
	/// <param name="clip">クリップファイル名</param>
	/// <param name="volume">音量</param>
	/// <returns>成功したかどうか</returns>
	public bool PlayBGM( string bgmName , BGMType type , float volume ) {
		if ( !mAudioClipInfos.ContainsKey( bgmName ) ) {
			Debug.Log( "not register bgm:" + bgmName );
			return false;
		}

		// This duplicate check is in this overload only, and it applies only while the source is
		// playing. A paused or stopped track with the same name restarts from the beginning, and
		// the loopFlag overload always restarts.
		if ( mBGMNames[ (int)type ] == bgmName && mBGMSources[ (int)type ].isPlaying )
		{
			Debug.Log( bgmName + " is already playing." );
			return false;	// 既に再生中
		}

		mBGMNames[ (int)type ] = bgmName;

		AudioSource	source = mBGMSources[ (int)type ];

		source.Stop();


		AudioClipInfo clipInfo = mAudioClipInfos[ bgmName ];

		source.clip = (AudioClip)Resources.Load( clipInfo.resourceName );

		source.volume = mBGMVolume * volume;
		source.loop = true;
		source.Play();

		// Stored so that later BGMVolume changes keep this ratio.
		mBGMRequestVolume[ (int)type ] = volume;

		return true;
	}


	/// <summary>
	/// BGM再生クリップ名指定する場合
	/// </summary>
	/// <param name="clip">クリップファイル名</param>
	/// <param name="volume">音量</param>
	/// <returns>成功したかどうか</returns>
	public bool PlayBGM( string bgmName , BGMType type , float volume , bool loopFlag )
	{
		if ( !mAudioClipInfos.ContainsKey( bgmName ) ) {
			Debug.Log( "not register bgm:" + bgmName );
			return false;
		}


		mBGMNames[ (int)type ] = bgmName;

		AudioSource	source = mBGMSources[ (int)type ];

		source.Stop();


		AudioClipInfo clipInfo = mAudioClipInfos[ bgmName ];

		source.clip = (AudioClip)Resources.Load( clipInfo.resourceName );

		source.volume = mBGMVolume * volume;
		source.loop = loopFlag;
		source.Play();

		mBGMRequestVolume[ (int)type ] = volume;

		return true;
	}



	/// <summary>
	/// BGM停止
	/// </summary>
	public void StopBGM( BGMType type ) {
		AudioSource source = mBGMSources[ (int)type ];

		source.Stop();
		source.clip = null;

		// Clearing the name lets the same track pass the duplicate check again.
		mBGMNames[ (int)type ] = null;
	}


	/// <summary>
	/// BGM一時停止
	/// </summary>
	public void PauseBGM( BGMType type ) {
		AudioSource source = mBGMSources[ (int)type ];

		source.Pause();
	}

	/// <summary>
	/// BGM再開
	/// </summary>
	public void PlayBGM( BGMType type ) {
		AudioSource source = mBGMSources[ (int)type ];

		source.Play();
	}


	/// <summary>
	/// BGM再生中かどうか
	/// </summary>
	public bool IsPlayBGM( BGMType type )
	{
		return mBGMSources[ (int)type ].isPlaying;
	}



	//----------------------------------------------------
	// SE
	//----------------------------------------------------
	/// <summary>
	/// SE再生
	/// </summary>
	public bool PlaySE( string seName ) {
		return PlaySE ( seName , 1.0f );
	}



	/// <summary>
	/// SE再生(ボリューム指定）
	/// </summary>
	public bool PlaySE( string seName , float volume ) {
		if ( !mAudioClipInfos.ContainsKey( seName ) ) return false;


		// Takes the first idle source: if sources 0 to 2 are playing, the clip plays on source 3.
		foreach ( AudioSource source in mSESources ) {
			// 再生中でなければそのチャネルで再生する

			if ( source.isPlaying == true ) continue;


			AudioClipInfo clipInfo = mAudioClipInfos[ seName ];

			source.clip = (AudioClip)Resources.Load( clipInfo.resourceName );

			source.volume = mSEVolume * volume;

			source.Play();

			return true;

		}

		// When all eight are busy, nothing is interrupted and the call fails.
		return false;


	}


	/// <summary>
	/// SEループ再生
	/// </summary>
	public bool PlaySE( string seName , BGMType type ) {
		return PlaySE ( seName , type , 1.0f );
	}



	/// <summary>
	/// SE再生(ボリューム指定）
	/// </summary>
	public bool PlaySE( string seName , BGMType type , float volume )
	{
		if ( !mAudioClipInfos.ContainsKey( seName ) ) {
			Debug.Log( "not register bgm:" + seName );
			return false;
		}

		// Unlike BGM, this check ignores isPlaying, so after PauseSE the same name is refused
		// until StopSE clears it.
		if ( mSENames[ (int)type ] == seName )
		{
			Debug.Log( seName + " is already playing." );
			return false;	// 既に再生中
		}

		mSENames[ (int)type ] = seName;

		AudioSource	source = mLoopSESources[ (int)type ];

		source.Stop();


		AudioClipInfo clipInfo = mAudioClipInfos[ seName ];

		source.clip = (AudioClip)Resources.Load( clipInfo.resourceName );

		source.volume = mSEVolume * volume;
		source.loop = true;

		source.Play();

		mSERequestVolume[ (int)type ] = volume;

		return true;
	}



	/// <summary>
	/// SE停止
	/// </summary>
	public void StopSE( BGMType type ) {
		AudioSource source = mLoopSESources[ (int)type ];

		source.Stop();
		source.clip = null;

		// Clearing the name allows the same loop to be started again.
		mSENames[ (int)type ] = null;
	}


	/// <summary>
	/// SE一時停止
	/// </summary>
	public void PauseSE( BGMType type ) {
		AudioSource source = mLoopSESources[ (int)type ];

		source.Pause();
	}

	/// <summary>
	/// SE再開
	/// </summary>
	public void PlaySE( BGMType type ) {
		AudioSource source = mLoopSESources[ (int)type ];

		source.Play();
	}


	/// <summary>
	/// SE再生中かどうか
	/// </summary>
	public bool IsPlaySE( BGMType type )
	{
		return mLoopSESources[ (int)type ].isPlaying;
	}



	/*===========================*/
	/*オーディオクリップのデータ*/
	/*===========================*/
	private class AudioClipInfo
	{
		/*オブジェクト名*/
		public string resourceName;

		/*名前*/
		public string name;

		/*コンストラクタ*/
		public AudioClipInfo( string resourceName , string name )
		{
			this.resourceName = resourceName;
			this.name = name;
		}
	}
}

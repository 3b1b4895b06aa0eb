/*
 * Turns a tk2d button into a horizontal volume slider for either BGM or sound effects. Start
 * registers touch handlers, derives a resolution scale from the GUI camera that scales the bar
 * limits, and then draws the stored volume. Each touch becomes a 0 to 1 amount that sets the bar
 * width and cursor position and is written to both Game and SoundManager.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour {

    public enum VolumeType
    {
        BGM,
        SE,
    }

    [SerializeField]
    private VolumeType volumeType;
    [SerializeField]
    private tk2dSprite barSprite;
    [SerializeField]
    private GameObject cursorSprite;
    [SerializeField]
    private float minPosX = -200;
    [SerializeField]
    private float maxPosX = 200;
    [SerializeField]
    private float maxBarScale = 25;

    /// <summary>
    /// TargetResolution.x divided by NativeResolution.x; MinPosX, MaxPosX and MaxBarScale are all
    /// multiplied by it.
    /// </summary>
    private float mResolutionScale;

    public float MinPosX
    {
        get { return minPosX * mResolutionScale; }
    }

    public float MaxPosX
    {
        get { return maxPosX * mResolutionScale; }
    }

    public float MaxBarScale
    {
        get { return maxBarScale * mResolutionScale; }
    }


    void Start () {

        tk2dButton button = this.gameObject.GetComponent<tk2dButton>();

		button.ButtonDownEvent += new tk2dButton.ButtonHandlerDelegate (ButtonDownController);
        // Both the press and auto-fire events read the current touch x.
        button.ButtonAutoFireEvent += new tk2dButton.ButtonHandlerDelegate(ButtonAutoFireController);


        // A GameObject named GUICamera with a tk2dCamera must exist, or Start fails here with a
        // NullReferenceException.
        var resolutionCamera = GameObject.Find("GUICamera");
        var resolutionFactorCamera = resolutionCamera.GetComponent<tk2dCamera>();

        //基準解像度とユーザー端末の比（スケールが取得できる）
        mResolutionScale = resolutionFactorCamera.TargetResolution.x / resolutionFactorCamera.NativeResolution.x;

        // ボリューム値をバー＆カーソルに反映
        if (volumeType == VolumeType.BGM)
        {
            SetVolume(Singleton<Game>.Instance.BGMVolume);
        }
        else
        {
            SetVolume(Singleton<Game>.Instance.SEVolume);
        }
    }

	//タップボタン
	public void ButtonDownController(tk2dButton source){
		SetVolumeFromPosition(Game.GetTouchPosition().x);
    }

    public void ButtonAutoFireController(tk2dButton sorce)
    {
        SetVolumeFromPosition(Game.GetTouchPosition().x);
    }

    // 音量を指定して設定
    public void SetVolume(float volume)
    {
        // volume is not clamped, so values outside 0 to 1 push the bar and cursor past their
        // limits; 0.5 at scale 1 gives a bar scale of 12.5 and puts the cursor at 0.
        barSprite.scale = new Vector3(MaxBarScale * volume, 1, 1);

        float barLengthX = Mathf.Abs(MaxPosX - MinPosX);
        Vector3 pos = cursorSprite.transform.localPosition;
        cursorSprite.transform.localPosition = new Vector3(MinPosX + barLengthX * volume, pos.y, pos.z);

        SetTargetVolume(volume); // 音量値のセット
    }

    // タッチ位置から設定
    public void SetVolumeFromPosition(float posX)
    {
        // Touch x is made relative to the screen centre; for example, scale 1, width 1080 and
        // touch 640 give posX 100, then (100 + 200) / 400 = 0.75, a bar scale of 18.75 and the
        // cursor at 100.
        posX -= Screen.width * 0.5f;

        float barLengthX = Mathf.Abs(MaxPosX - MinPosX);
        // This equals (posX - MinPosX) / length only when MinPosX is -MaxPosX, as with the
        // defaults.
        float volumeAmount = (posX + MaxPosX) / barLengthX;

        // Touches past either end clamp to 1 or 0.
        if (posX > MaxPosX)
        {
            volumeAmount = 1;
        }
        else if (posX < MinPosX)
        {
            volumeAmount = 0;
        }

        Vector3 pos = cursorSprite.transform.localPosition;
        barSprite.scale = new Vector3(MaxBarScale * volumeAmount, 1, 1);
        cursorSprite.transform.localPosition = new Vector3(MinPosX + barLengthX * volumeAmount, pos.y, pos.z);



        // 音量値のセット
        SetTargetVolume(volumeAmount);
    }

    // 音量値のセット
    public void SetTargetVolume(float volume)
    {
        if (volumeType == VolumeType.BGM)
        {
            Singleton<Game>.Instance.BGMVolume = volume;
            Singleton<SoundManager>.Instance.BGMVolume = volume;
        }
        else
        {
            Singleton<Game>.Instance.SEVolume = volume;
            Singleton<SoundManager>.Instance.SEVolume = volume;
        }
    }
}

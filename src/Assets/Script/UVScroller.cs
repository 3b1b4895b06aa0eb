/*
 * Each physics step moves the material's texture offset one cell through a grid on each axis. A
 * positive count runs from 0 upward, and a negative count runs from 1 down to 0.
 */
using UnityEngine;


public class UVScroller : MonoBehaviour
{
	[SerializeField]
	/*横の分割した数*/
	private int scrollFrameU;

	[SerializeField]
	/*縦の分割した数*/
	private int scrollFrameV;

	/*現在の横番号*/
	private int mNowFrameU;

	/*現在の縦番号*/
	private int mNowFrameV;



	void Start()
	{
		this.mNowFrameU = 0;
		this.mNowFrameV = 0;
	}
    


	void FixedUpdate()
	{
		float uProgress = Scroll( ref this.mNowFrameU , this.scrollFrameU );
		float vProgress = Scroll( ref this.mNowFrameV , this.scrollFrameV );



		GetComponent<Renderer>().material.mainTextureOffset = new Vector2( uProgress, vProgress );
	}



	/*現在の最大番号、最大値によって進行状況が変わる*/
	private float Scroll( ref int nowFrame , int maxFrame )
	{
		/*０は制御しない*/
		if ( maxFrame == 0 ) return 0;



		/*0以下のはマイナス方式（プラス：左から右に、マイナス：右から左に進む)*/
		if ( maxFrame < 0 )
		{
			/* 0 から x に進む場合は 1-?をすると x から 1 に進むのでこれで合ってる */
			float progress = 1f - ( (float)nowFrame / -maxFrame );

			nowFrame ++;
			if ( nowFrame > (-maxFrame) ) nowFrame = 0;

			return progress;

		} else {

			// With maxFrame 4 the values are 0, 0.25, 0.5 and 0.75, and then it wraps, so 1 is
			// never reached.
			float progress = (float)nowFrame / maxFrame;

			nowFrame ++;
			if ( nowFrame >= maxFrame ) nowFrame = 0;

			return progress;
        }
	}
}

/*
 * Bobs the object on a sine wave around y = -0.23 while it swims back and forth along z. The
 * parity of MoveId picks the direction. MoveTimer counts down only on frames spent beyond the
 * starting z. Once the timer is negative at a wave crest (sine above 0.8), MoveId increments to
 * flip direction and the timer reloads with 400 to 699 frames.
 */
using UnityEngine;

public class JellyfishMove : MonoBehaviour {
	private int MoveTimer;
	private int MoveId;
	private float Timer;
	private Vector3 MoveVec = Vector3.zero;
	private Vector3 InitPos = Vector3.zero;
	void Start () {
		// A random phase keeps several jellyfish from bobbing in step; a random MoveId gives each
		// one an even or odd starting direction.
		Timer = Random.Range(0.0f , 5.999f);
		InitPos = this.transform.position;
		MoveId = Random.Range (0, 10);
	}
	
	// Update is called once per frame
	void Update () {
		Timer += Time.deltaTime;
		float wave = Mathf.Sin(Timer * 2.5f);
		this.transform.position = new Vector3( this.transform.position.x , wave * 0.075f - 0.23f , this.transform.position.z );
		//向きの変更とタイマーの設定
		if(MoveTimer < 0 && wave > 0.8f){
			MoveId ++;
			MoveTimer = Random.Range(400 , 700);
		}
		//進行方向の設定
		if( ( MoveId % 2 ) == 0){
			// Forward speed varies between 0.2 and 0.6 units per second with the wave, so the
			// motion surges at each crest.
			MoveVec = new Vector3( 0 , 0 , 0.4f + wave * 0.2f ) ;
			//位置に応じてタイマーを減らす
			if(this.transform.position.z > InitPos.z)MoveTimer --;
		}else{
			MoveVec = new Vector3( 0 , 0 , -0.4f - wave * 0.2f ) ;
			//位置に応じてタイマーを減らす
			if(this.transform.position.z < InitPos.z)MoveTimer --;
		}
		this.transform.position += MoveVec * Time.deltaTime;
	}
}

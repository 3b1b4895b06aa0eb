/*
 * Destroys its own GameObject once the assigned Animation stops, checking every frame from Start.
 */
using UnityEngine;
using System.Collections;

public class SimpleEffect : MonoBehaviour {
	[SerializeField] private Animation targetAnimation;

	void Start () {
		StartCoroutine( "WaitAnimationEnd" );
	}

	// エフェクトアニメーションが終わるまで待つ
	IEnumerator WaitAnimationEnd() {
		while ( targetAnimation.isPlaying ) {
			yield return	0;
		}
		Destroy( gameObject );
	}
}

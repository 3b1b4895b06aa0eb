/*
 * Drops an object from above onto its rest position and bounces it to a stop, then sends
 * endMessage to GameProductionManager. StartAnimation records the rest position once and restarts
 * the coroutine, and every height is multiplied by scale.y.
 */
using UnityEngine;
using System.Collections;

//====================================
//	落ちてきて弾む演出
//	上から置き場所へ落ち、小さく弾んで止まる。
//	終わったら次の演出 (endMessage) を GameProductionManager に送る。
//====================================
public class FallBouncingAnimation : MonoBehaviour
{
	[SerializeField]
	private float fallHeight = 540.0f;		// 落ち始めの高さ (960x540 の画素)
	[SerializeField]
	private float fallTime = 0.4f;			// 落ちる時間
	[SerializeField]
	private float bounceHeight = 40.0f;		// 最初に弾む高さ (960x540 の画素)
	[SerializeField]
	private float bounceTime = 0.2f;		// 最初に弾む時間
	[SerializeField]
	private int bounceNum = 2;				// 弾む回数
	[SerializeField]
	private string endMessage = string.Empty;	// 終わったら GameProductionManager に送るメソッド名

	private bool mIsRestPosition;
	private Vector3 mRestPosition;			// 置き場所

	// scale : 解像度に合わせた倍率 (AutoScaleSprite.Scale)
	public void StartAnimation(Vector2 scale)
	{
		if (!mIsRestPosition)
		{
			// Taken only on the first call, so a restart mid-fall still lands on the original
			// spot, not the displaced one.
			mRestPosition = transform.localPosition;
			mIsRestPosition = true;
		}
		StopCoroutine("FallAnimation");
		StartCoroutine("FallAnimation", scale);
	}

	private IEnumerator FallAnimation(Vector2 scale)
	{
		for (float time = 0.0f; time < fallTime; time += Time.deltaTime)
		{
			float rate = time / fallTime;
			// Height follows 1 - rate², starting at the full height and speeding up; halfway
			// through it is still at three quarters.
			SetHeight(fallHeight * scale.y * (1.0f - rate * rate));
			yield return null;
		}

		float height = bounceHeight * scale.y;
		float duration = bounceTime;
		for (int i = 0; i < bounceNum; i++)
		{
			for (float time = 0.0f; time < duration; time += Time.deltaTime)
			{
				float rate = time / duration;
				// The parabola 4·rate·(1 - rate) is 0 at both ends and reaches the full bounce
				// height at rate 0.5.
				SetHeight(height * 4.0f * rate * (1.0f - rate));
				yield return null;
			}
			// With the defaults, the first bounce is 40 px over 0.2 s and the second 20 px over
			// 0.14 s.
			height *= 0.5f;
			duration *= 0.7f;
		}
		// Frame steps can stop short of the end, so the object is set exactly on its rest
		// position.
		SetHeight(0.0f);

		if (endMessage != string.Empty)
		{
			Singleton<GameProductionManager>.Instance.SendMessage(endMessage);
		}
	}

	private void SetHeight(float height)
	{
		transform.localPosition = mRestPosition + new Vector3(0.0f, height, 0.0f);
	}
}

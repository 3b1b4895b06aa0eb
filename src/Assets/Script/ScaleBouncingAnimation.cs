/*
 * Grows an object from zero through the scaleKeys factors of its original size, one key step per
 * keyTime, then sends endMessage to GameProductionManager. The original scale is read once, so a
 * restart scales from it again.
 */
using UnityEngine;
using System.Collections;

//====================================
//	大きくなって弾む演出
//	0 から大きくなり、行き過ぎて縮み、元の大きさに落ち着く。
//	終わったら次の演出 (endMessage) を GameProductionManager に送る。
//====================================
public class ScaleBouncingAnimation : MonoBehaviour
{
	[SerializeField]
	private float[] scaleKeys = { 0.0f, 1.3f, 0.85f, 1.1f, 1.0f };	// 元の大きさに対する倍率の移り変わり
	[SerializeField]
	private float keyTime = 0.15f;			// 倍率1つ分の時間
	[SerializeField]
	private string endMessage = string.Empty;	// 終わったら GameProductionManager に送るメソッド名

	private bool mIsDefaultScale;
	private Vector3 mDefaultScale;			// 元の大きさ

	public void StartAnimation()
	{
		if (!mIsDefaultScale)
		{
			mDefaultScale = transform.localScale;
			mIsDefaultScale = true;
		}
		StopCoroutine("ScaleAnimation");
		StartCoroutine("ScaleAnimation");
	}

	private IEnumerator ScaleAnimation()
	{
		// With the five default keys there are four steps of 0.15 s: 0 to 1.3, 1.3 to 0.85, 0.85
		// to 1.1 and 1.1 to 1.0, 0.6 s in all.
		for (int i = 0; i + 1 < scaleKeys.Length; i++)
		{
			for (float time = 0.0f; time < keyTime; time += Time.deltaTime)
			{
				transform.localScale = mDefaultScale * Mathf.Lerp(scaleKeys[i], scaleKeys[i + 1], time / keyTime);
				yield return null;
			}
		}
		// Ends exactly on the last key, which the per-frame Lerp may not reach.
		transform.localScale = mDefaultScale * scaleKeys[scaleKeys.Length - 1];

		if (endMessage != string.Empty)
		{
			Singleton<GameProductionManager>.Instance.SendMessage(endMessage);
		}
	}
}

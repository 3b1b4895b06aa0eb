using UnityEngine;

// 落ちてきて弾む演出
// 骨組みのみ: 中身は後で書く。
public class FallBouncingAnimation : MonoBehaviour
{
	public void StartAnimation(Vector2 scale)
	{
		throw new System.NotImplementedException();
	}
}

using UnityEngine;

// 大きくなって弾む演出
// 骨組みのみ: 中身は後で書く。
public class ScaleBouncingAnimation : MonoBehaviour
{
	public void StartAnimation()
	{
		throw new System.NotImplementedException();
	}
}

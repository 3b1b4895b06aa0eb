using UnityEngine;

// アナログパッド
// 骨組みのみ: 中身は後で書く。
public class ControlManager : MonoBehaviour
{
	// 左右 (-1..1)
	public float WidthPercentage()
	{
		throw new System.NotImplementedException();
	}

	// アクセル (0..1)
	public float HighPercentage()
	{
		throw new System.NotImplementedException();
	}
}

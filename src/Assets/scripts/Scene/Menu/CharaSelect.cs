using UnityEngine;

// キャラクター選択画面
// 骨組みのみ: 中身は後で書く。
public class CharaSelect : MonoBehaviour
{
	public void OpenCharaSelect()
	{
		throw new System.NotImplementedException();
	}
}

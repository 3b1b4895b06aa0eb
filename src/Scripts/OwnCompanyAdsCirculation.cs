using UnityEngine;

// 自社広告のローテーション
// 骨組みのみ: 中身は後で書く。
public class OwnCompanyAdsCirculation : MonoBehaviour
{
	public void Change()
	{
		throw new System.NotImplementedException();
	}
}

/*
 * Each Change shows one banner and saves the index of the next, so banners cycle in order across
 * calls.
 */
using UnityEngine;

//====================================
//	自社広告のローテーション
//	開くたびに次のバナーを出す (どこまで出したかはセーブデータが持つ)
//====================================
public class OwnCompanyAdsCirculation : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_Banners;		// 自社広告のバナー (出す順)

	public void Change()
	{
		int index = Singleton<Game>.Instance.NextDisplayOwnCompanyAdIndex;
		// A saved index out of range, say from a longer list, starts over at the first banner.
		if (index < 0 || index >= m_Banners.Length)
		{
			index = 0;
		}

		for (int i = 0; i < m_Banners.Length; i++)
		{
			m_Banners[i].SetActive(i == index);
		}

		// With 3 banners, index 2 wraps to 0.
		Singleton<Game>.Instance.NextDisplayOwnCompanyAdIndex = (index + 1) % m_Banners.Length;
		Singleton<Game>.Instance.Save();
	}
}

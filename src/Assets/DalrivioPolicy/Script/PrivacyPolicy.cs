/*
 * Privacy policy window: on Awake it hands itself to a TitleGUIManager if one exists, and Agree
 * hides it and activates each showOnAgree object.
 */
using UnityEngine;

//====================================
//	プライバシーポリシーのウィンドウ
//====================================
public class PrivacyPolicy : MonoBehaviour
{
	[SerializeField]
	private GameObject[] showOnAgree;

	void Awake()
	{
		TitleGUIManager title = FindObjectOfType(typeof(TitleGUIManager)) as TitleGUIManager;
		if (title != null)
		{
			title.PrivacyPolicyGUI = this.gameObject;
		}
	}

	// 同意ボタン
	private void Agree()
	{
		this.gameObject.SetActive(false);
		foreach (GameObject obj in showOnAgree)
		{
			obj.SetActive(true);
		}
	}
}

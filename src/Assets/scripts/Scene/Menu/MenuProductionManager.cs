/*
 * Grows the menu parts from zero up to the scale each had in the scene, over animationTime
 * seconds. Awake must record those scales before any animation starts, and each start stops a
 * running pass so two never write the same scales.
 */
using UnityEngine;
using System.Collections;

//====================================
//	メインメニューの演出
//====================================
public class MenuProductionManager : Singleton<MenuProductionManager>
{
	// 拡大しながら出てくるメニューの部品
	[SerializeField]
	private Transform[] menuParts;
	[SerializeField]
	private float animationTime = 0.3f;

	private Vector3[] mDefaultScale;

	void Awake()
	{
		mDefaultScale = new Vector3[menuParts.Length];
		for (int i = 0; i < menuParts.Length; i++)
		{
			mDefaultScale[i] = menuParts[i].localScale;
		}
	}

	public void BeginMainMenuAnimation()
	{
		StopCoroutine("MainMenuAnimation");
		StartCoroutine("MainMenuAnimation");
	}

	IEnumerator MainMenuAnimation()
	{
		for (float time = 0.0f; time < animationTime; time += Time.deltaTime)
		{
			for (int i = 0; i < menuParts.Length; i++)
			{
				// Linear growth: at 0.15 s of 0.3 s every part is at half its recorded scale.
				menuParts[i].localScale = mDefaultScale[i] * (time / animationTime);
			}
			yield return null;
		}
		// The loop exits before time reaches animationTime, so this sets the exact final scale.
		for (int i = 0; i < menuParts.Length; i++)
		{
			menuParts[i].localScale = mDefaultScale[i];
		}
	}
}

/*
 * Keeps the first instance alive across scene loads as a static singleton and destroys any later
 * copy. It holds no other state.
 */
using UnityEngine;

public class UnityAdsExample : MonoBehaviour {
	private static UnityAdsExample mInstance = null;

	//インスタンス
	public static UnityAdsExample Instance{
		get 	{ return mInstance; }
	}

	
	public void Awake()
	{
		if(mInstance == null){
			mInstance = this;
			DontDestroyOnLoad (gameObject);
		}else
			Destroy (gameObject);
	}
}

/*
 * Toggles its own GameObject's visibility; Complete logs then closes, while OK and Cancel do
 * nothing.
 */
using UnityEngine;

public class RestorePurchasesWindow : MonoBehaviour {

	public void Open(){
		gameObject.SetActive (true);

	}

	public void Close(){
		gameObject.SetActive (false);
	}


	public void OK(){
		
	}

	public void Complete(){
		Debug.Log ("Complete Display");
		Close ();
	}

	public void Cancel(){
	}
}

using UnityEngine;

public class FindCamera : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Needs a Canvas on this object and an active object named cameraName with a Camera at
		// Awake, or this throws.
		transform.GetComponent<Canvas> ().worldCamera = GameObject.Find ( cameraName ).GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//キャンバスのカメラを設定するカメラの名前
	[SerializeField]
	private string cameraName;
}

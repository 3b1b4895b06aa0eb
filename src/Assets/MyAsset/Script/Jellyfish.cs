using UnityEngine;

public class Jellyfish : MonoBehaviour {
	bool isScaling;
	public float scaleSpeed = 2.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isScaling == true) {
			// At the default speed each axis shrinks by 0.125 per second, or 0.25 over the two
			// seconds before destruction.
			gameObject.transform.localScale -= new Vector3(0.05f,0.05f,0.05f) * scaleSpeed * Time.deltaTime;
		}



	}

	private void OnTriggerEnter(Collider collision)
	{		
		StartSinking();
	}

	
	public void StartSinking()
	{
		isScaling = true;
		Destroy (gameObject,2.0f);
		return;
	}
}

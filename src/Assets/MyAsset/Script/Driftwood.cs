using UnityEngine;

public class Driftwood : MonoBehaviour {
	int isSinking;
	public float sinkSpeed = 2.5f;
	public float position = -1.5f;



	void Start () {
	}

	void Update () {

		if (isSinking == 1) {
			transform.position += new Vector3(0, -0.1f, 0) * sinkSpeed * Time.deltaTime;

			if (transform.position.y < position)
			{
				isSinking++;
			}
		}
		else if (isSinking == 2) {
			transform.position += new Vector3 (0, 0.1f, 0) * sinkSpeed * Time.deltaTime;

			if (transform.position.y >= 0)
			{
				isSinking = 0;
			}
		}
	}



	private void OnTriggerEnter(Collider collision)
	{		
		StartSinking();
	}

	public void StartSinking()
	{
		isSinking = 1;
		return;
	}
}

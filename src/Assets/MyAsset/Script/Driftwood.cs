/*
 * Sinks an object and brings it back up when any collider enters its trigger. The object moves
 * down at 0.1 × sinkSpeed units per second until y falls below position, then rises at the same
 * rate and stops once y reaches 0.
 */
using UnityEngine;

public class Driftwood : MonoBehaviour {
	int sinkState;
	public float sinkSpeed = 2.5f;
	public float position = -1.5f;



	void Start () {
	}

	void Update () {

		if (sinkState == 1) {
			transform.position += new Vector3(0, -0.1f, 0) * sinkSpeed * Time.deltaTime;

			if (transform.position.y < position)
			{
				sinkState++;
			}
		}
		else if (sinkState == 2) {
			transform.position += new Vector3 (0, 0.1f, 0) * sinkSpeed * Time.deltaTime;

			if (transform.position.y >= 0)
			{
				sinkState = 0;
			}
		}
	}



	private void OnTriggerEnter(Collider collision)
	{		
		StartSinking();
	}

	public void StartSinking()
	{
		sinkState = 1;
		return;
	}
}

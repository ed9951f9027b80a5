/*
 * Destroys this object once it sits over 15 units below the main camera.
 */
using UnityEngine;

public class DestroyWhenDone : MonoBehaviour {
	void Start () {
		Invoke ("DestroyCheck", 8f);
	}

	void DestroyCheck () {
		if (transform.position.y < Camera.main.transform.position.y - 15f) {
			Destroy (gameObject);
		} else {
			// Still in range, so check again in 2.5 seconds.
			Invoke ("DestroyCheck", 2.5f);
		}
	}
}

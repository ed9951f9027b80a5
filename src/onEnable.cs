/*
 * Deactivates its own GameObject half a second after each time it is enabled.
 */
using UnityEngine;

public class onEnable : MonoBehaviour {

	void OnEnable () {

		Invoke ("SetFales" , 0.5f);

	}
	void SetFales () {

		gameObject.SetActive (false);
	}
}

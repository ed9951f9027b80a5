/*
 * Pick-up: when a Player-tagged object enters its trigger, it plays Collect, calls that player's
 * SheildPowerGet and destroys itself 1.7 seconds later.
 */
using UnityEngine;

public class SheildPower : MonoBehaviour {

	// Use this for initialization
	Animator Anim;

	void Start () {
	
		Anim = GetComponentInChildren<Animator> ();
	}
	

	void OnTriggerEnter2D (Collider2D Other) {


		if (Other.gameObject.tag == "Player") {

				Anim.SetTrigger ("Collect");


				player play = Other.gameObject.GetComponent<player> ();


				play.SheildPowerGet ();


				Destroy (gameObject, 1.7f);

				Collider2D collider = GetComponent <Collider2D> ();
				collider.isTrigger = false;
			}
	}
}

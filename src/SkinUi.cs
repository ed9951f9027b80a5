/*
 * Fires a scaled projectile upward on each Shoot call, playing any assigned animations, then
 * schedules itself to fire again five seconds later.
 */
using UnityEngine;

public class SkinUi : MonoBehaviour {

	public Rigidbody2D Fire;

	Animator Anim;

	public Transform FirePos;

	public GameObject Boom;

	public float FireSpeed;

	public Animator FireAnim;
	// Use this for initialization
	void Start () {

		Anim = GetComponent<Animator> ();

	}
	
	public void Shoot () {

		// Clearing pending invokes means an outside call restarts the five-second cycle rather
		// than adding a second one.
		CancelInvoke ();

		if (Anim)
			Anim.SetTrigger ("Fire");

		if (Boom)
			Boom.SetActive (true);

		if (FireAnim)
			FireAnim.SetTrigger ("Hit");


		Rigidbody2D instance = Instantiate (Fire, FirePos.position,Quaternion.identity);

		instance.gameObject.GetComponent<Shoot> ().TheSkinUI = transform;

		instance.transform.localScale = instance.transform.localScale * 2.5f;

		instance.AddForce (Vector2.up * FireSpeed, ForceMode2D.Impulse);

		Invoke ("Shoot", 5);


	
	}
}

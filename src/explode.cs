/*
 * On start, tilts itself randomly up to 45 degrees either way and kicks each part with a random
 * impulse scaled by Power, plus random spin.
 */
using UnityEngine;

public class explode : MonoBehaviour {

	public Rigidbody2D[] Parts;

	public float Power;
	// Use this for initialization
	void Start () {

		transform.eulerAngles = new Vector3 (0, 0, Random.Range (-45f, 45f));

		for (int i=0;i<Parts.Length;i++) {

			Vector2 Dir = Vector2.right * Random.Range (-2f, 2f) + Vector2.up * Random.Range (-2f, 2f);

			Parts [i].AddForce (Dir * Power, ForceMode2D.Impulse);
			Parts [i].AddTorque (Random.Range (-200, 200));
		}
	}
}

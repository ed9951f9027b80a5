/*
 * Tints each part toward Blacked by a random amount on start; Set tilts the object randomly and
 * flings every part along a randomly drifting direction.
 */
using UnityEngine;

public class Skterma : MonoBehaviour {

	public Rigidbody2D[] Parts;

	public float Power;

	public Color Blacked;
	// Use this for initialization
	void Start () {


		for (int i=0;i<Parts.Length;i++) {

			SpriteRenderer Cur = Parts [i].gameObject.GetComponent<SpriteRenderer> ();

			Cur.color = Color.Lerp (Cur.color, Blacked, Random.Range (0, 1f));

		}

	}

	public void Set (Vector3 Dir) {
		
		transform.eulerAngles = new Vector3 (0, 0, Random.Range (-45f, 45f));
		
		for (int i=0;i<Parts.Length;i++) {

			float Mag = Dir.magnitude;



			Vector3 X = Random.insideUnitSphere * (Mag * 0.33f);

			// Dir keeps each offset, so later parts stray further; each offset is at most a third
			// of Dir's current length.
			Dir += X;

			Parts [i].AddForce (Dir * Power, ForceMode2D.Impulse);
			Parts [i].AddTorque (Random.Range (-200, 200));
		}
	}
}

using UnityEngine;

public class tankTailRotate : MonoBehaviour {

    public ParticleSystem tanktail;
    public ParticleSystem tanktail2;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        float angle = transform.eulerAngles.z;
        var main = tanktail.main;
        // Degrees become radians, negated; 90° gives about -1.571.
        main.startRotation = -Mathf.Deg2Rad * angle;
        var main2 = tanktail2.main;
        main2.startRotation = -Mathf.Deg2Rad * angle;
    }
}

using UnityEngine;

public class HomeSetActive : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// Public so UI events can hide or show this object.
    /// </summary>
    public void DeActivation() {
        gameObject.SetActive(false);
    }
    public void Activation() {
        gameObject.SetActive(true);
    }
}

using UnityEngine;

/// <summary>
/// Separate from HomeManger, which holds the home-screen logic.
/// </summary>
public class HomeManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

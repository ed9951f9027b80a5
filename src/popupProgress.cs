using UnityEngine;
using UnityEngine.UI;

public class popUpProgress : MonoBehaviour {

    /// <summary>
    /// Sprites set in the Inspector. Nothing in this class reads them.
    /// </summary>
    public Sprite[] mySprites;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

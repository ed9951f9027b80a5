/*
 * Holds inspector references to a panel, two button groups, an output Text and two flags; Start is
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;



public class TwitterManger : MonoBehaviour {

	public GameObject Panel;

	public bool LoadScene = false;

	public Button[] LogOpjs;

	public Button[] NotLogOpjs;

	public bool Test = false;
	public Text Out;

	// Use this for initialization
	public void  Start () {
		
	}
}

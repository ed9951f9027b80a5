/*
 * Each time the object is enabled, shows the saved integer under Key in the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;
public class textFiller : MonoBehaviour {

    Text MyTXT;
    public string Key;

    void OnEnable () {
        MyTXT = GetComponent<Text>();
        MyTXT.text = SaveLoad.GetInt(Key).ToString();
	
	}
	

}

/*
 * Static ad entry points with empty bodies; calling them does nothing.
 */
using UnityEngine;

public class FirebaseServices : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}

    public static void RequestInterstitial() {
    }
    public static void LoadAds() {
    }
}

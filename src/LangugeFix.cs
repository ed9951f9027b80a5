/*
 * Applies the saved language choice once, in Awake. When TxtFix is set, it shows either the child
 * named "Ar" or the one named "Eng". It also moves up to two optional transforms to local
 * positions set for each language.
 */
using UnityEngine;

public class LangugeFix : MonoBehaviour {

    GameObject Ar;
    GameObject Eng;
    public bool TxtFix = true;
    public Transform LangugeShifter1;
    public Vector3 EngPos1;
    public Vector3 ArPos1;
    public Transform LangugeShifter2;
    public Vector3 EngPos2;
    public Vector3 ArPos2;

    void Awake () {
        // With TxtFix on, this object needs direct children named "Ar" and "Eng".
        if (TxtFix) {
            Ar = gameObject.transform.Find("Ar").gameObject;
            Eng = gameObject.transform.Find("Eng").gameObject;
        }
        // A false "Eng" flag selects the Arabic layout and positions; true selects English.
        if (!SaveLoad.GetBool("Eng")) {
            if (TxtFix) {
                Ar.SetActive(true);
                Eng.SetActive(false);
            }
            if (LangugeShifter1 != null) {
                LangugeShifter1.localPosition = ArPos1;
            }
            if (LangugeShifter2 != null) {
                LangugeShifter2.localPosition = ArPos2;
            }
        } else {
            if (TxtFix) {
                Ar.SetActive(false);
                Eng.SetActive(true);
            }
            if (LangugeShifter1 != null) {
                LangugeShifter1.localPosition = EngPos1;
            }
            if (LangugeShifter2 != null) {
                LangugeShifter2.localPosition = EngPos2;
            }
        }
    }

    // Use this for initialization
    void Start () {
		
	}
}

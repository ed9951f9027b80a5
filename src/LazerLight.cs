/*
 * Animates a laser beam's width. Each enable starts the beam at zero x-scale, and Update eases it
 * toward the original scale. After CLose, Update eases it back to zero and deactivates the object.
 * Touching the beam makes the player lose, at most once per instance.
 */
using UnityEngine;

public class LazerLight : MonoBehaviour {
    public float SmothTime;
    public Vector3 OrgScale;
    bool FirstEnable;

    Vector3 Smothing;
    bool CloseIt;

    void Awake() {
        // Captured in Awake, so any inspector value of OrgScale is replaced by the object's scale
        // in the scene.
        OrgScale = transform.localScale;
        FirstEnable = true;
    }
    void OnEnable() {
        CloseIt = false;
        if (FirstEnable) {
            transform.localScale = new Vector3(0, 1, 1);
        }
    }
    public void CLose() {
        CloseIt = true;
    }
    void Update () {
        if(CloseIt) {
            // Within 0.01 of zero width the beam counts as closed, clears CloseIt and turns itself
            // off.
            if (Mathf.Abs(transform.localScale.x - 0) > 0.01f) {
                transform.localScale = Vector3.SmoothDamp(transform.localScale, new Vector3(0, 1, 1), ref Smothing, SmothTime);
            }
            else {
                CloseIt = false;
                gameObject.SetActive(false);
            }
        }
        else {
            if (Mathf.Abs(transform.localScale.x - OrgScale.x) > 0.01f) {
                transform.localScale = Vector3.SmoothDamp(transform.localScale, OrgScale, ref Smothing, SmothTime);
            }
        }
    }

    bool Boomed;
    player Player;
    void OnTriggerStay2D(Collider2D other) {
        if (other.gameObject != null && other.gameObject.tag == "Player" && !Boomed) {
            Boomed = true;
            Player = other.gameObject.GetComponent<player>();
            Player.Lose(transform.position);
        }
    }

}

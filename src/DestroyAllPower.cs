/*
 * A pickup: when an object tagged Player enters its trigger, it plays its collect animation, calls
 * DestroyAll on that player and removes itself after 1.7 seconds.
 */
using UnityEngine;

public class DestroyAllPower : MonoBehaviour
{

    Animator Anim;

    // Use this for initialization
    void Start()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        if (Other.gameObject.tag == "Player")
        {
            Anim.SetTrigger("Collect");
            player P = Other.gameObject.GetComponent<player>();
            P.DestroyAll();
            Destroy(gameObject, 1.7f);
            Collider2D MyCollider2D = GetComponent<Collider2D>();
            // Turning off trigger mode stops later entries from collecting it again.
            MyCollider2D.isTrigger = false;
        }
    }
}

/*
 * A pickup that, on player contact, plays its collect animation, grants the player multi-fire and
 * removes itself after 1.7 s.
 */
using UnityEngine;

public class MultiFire : MonoBehaviour
{
    private Animator Anim;

    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponentInChildren<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D Other)
    {
        if (Other.gameObject.tag == "Player")
        {
            Anim.SetTrigger("Collect");
            player ThePlayer = Other.gameObject.GetComponent<player>();
            ThePlayer.MultiFire();
            Destroy(gameObject, 1.7f);
            Collider2D MyCollider2D = GetComponent<Collider2D>();
            // Turning the collider solid stops further trigger entries from granting the power
            // again during the removal delay.
            MyCollider2D.isTrigger = false;
        }
    }
}

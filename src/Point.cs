/*
 * A one-point pickup: the first player contact plays its collect animation, adds one point through
 * the Manger found by type, and removes it after 1.7 s.
 */
using UnityEngine;

public class Point : MonoBehaviour
{
    private Animator Anim;
    private bool Collected;
    private Manger Manger;

    // Start is called before the first frame update
    void Start()
    {
        Anim = GetComponentInChildren<Animator>();    
    }

    void OnTriggerEnter2D(Collider2D Other)
    {
        if (Other.gameObject.tag == "Player" && !Collected)
        {
            Manger = FindObjectOfType<Manger>();
            Anim.SetTrigger("Collect");
            Manger.AddPoint(1);
            Destroy(gameObject, 1.7f);
            // Blocks repeat scoring while the pickup lingers during the destroy delay.
            Collected = true;
        }
    }
}

using UnityEngine;

/// <summary>
/// Shot fired by the boss; gets a single downward impulse when it spawns.
/// </summary>
public class BossFire: MonoBehaviour
{

    Manger Manger;
    player Player;
    Rigidbody2D FireRig;
    float Angle;
    Vector2 Dir;
    // Use this for initialization
    void Start()
    {
        FireRig = GetComponent<Rigidbody2D>();
        FireRig.AddForce(Vector3.down * 1.5f, ForceMode2D.Impulse);

    }

    // Update is called once per frame
    void Update()
    {

    }
}

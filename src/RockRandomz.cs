/*
 * Nudges every descendant transform by up to ±0.1 in x and y and sets its z to 0. The root itself
 * is skipped because GetComponentsInChildren includes it.
 */
using UnityEngine;

public class RockRandomz : MonoBehaviour
{
    private Transform[] Rocks;

    void Start()
    {
        Rocks = gameObject.transform.GetComponentsInChildren<Transform>();
        foreach(Transform MyRock in Rocks)
        {
            if(MyRock != gameObject.transform)
            {
                MyRock.position = new Vector3(MyRock.position.x + Random.Range(-0.1f, 0.1f), MyRock.position.y + Random.Range(-0.1f, 0.1f), 0);
            }
        }
    }

}

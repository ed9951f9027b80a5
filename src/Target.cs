/*
 * Destroys this object when a Fire-tagged collider hits it. It also spawns the manager's
 * explosion, plays a sound, updates the score UI and advances the tutorial.
 */
using UnityEngine;
using Fabric;

public class Target : MonoBehaviour {

    private Manger Manger;

    // Use this for initialization
    void Start ()
    {
        Manger = FindObjectOfType<Manger>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Fire")
        {
            Instantiate(Manger.Explossion, transform.position, Quaternion.identity);

            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound , gameObject);

            // Destruction waits 0.025 seconds, so the score and tutorial calls below still run
            // while this object exists.
            Destroy(gameObject, 0.025f);

            Manger.EnemyScoreUI(transform.position);

            Manger.tutorialStepUp();
        }
    }
}

/*
 * When the player enters this trigger, it shows the game-over object, freezes time and destroys
 * the player after 0.5 seconds.
 */
using UnityEngine;

public class LoseTrigger : MonoBehaviour {
    public GameObject GameOver;
    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            GameOver.SetActive(true);
            Time.timeScale = 0;
            Destroy(other.gameObject, 0.5f);
        }
    }
}

using UnityEngine;

/// <summary>
/// Tower enemy. Touching it kills the player (see player.OnCollisionEnter2D); a hit destroys it.
/// </summary>
public class Enemy : MonoBehaviour
{
    private Manger Manger;

    void Awake()
    {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
    }

    public void Lose()
    {
        Manger.EnemyScoreUI(transform.position);
        Instantiate(Manger.TowerLosePrfb, transform.position, Quaternion.identity);
        Destroy(gameObject, 0.025f);
    }
}

/*
 * A hazard that, when placed normally, gets a random tilt and a small vertical jitter and makes
 * its light sprite pulse. When the player overlaps it, it spawns an explosion and the Manger's
 * loss effect, then passes its position to the player's Lose. Objects named MovingEnemy or
 * BossExplosion keep ThisIsMine true and never get ThePlayer, so they skip both the placement
 * jitter and the pulsing.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
    public GameObject Explossion;
    private Transform ThePlayer;
    private Manger Manger;
    private player Player;
    public SpriteRenderer Light;
    /// <summary>
    /// Random phase in [0,1] so neighbouring mines do not pulse in step.
    /// </summary>
    private float Rand;
    private Color TheLightColor;
    private bool Boomed;
    private bool ThisIsMine = true;

    // Start is called before the first frame update
    void Start()
    {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        if (!gameObject.name.Contains("MovingEnemy") && !gameObject.name.Contains("BossExplosion"))
        {
            transform.eulerAngles = new Vector3(0, 0, Random.Range(-90f, 90f));
            transform.position = new Vector3(transform.position.x, transform.position.y + Random.Range(-0.07f, 0.07f), 0);
            ThisIsMine = false;

            ThePlayer = Manger.ThePlayer.transform;
            TheLightColor = Light.color;
        }
        Rand = Random.Range(0f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (ThePlayer && !ThisIsMine)
        {
            TheLightColor = Light.color;
            // Alpha follows sin(Rand + 3t), so one cycle lasts 2π/3 ≈ 2.1 s.
            TheLightColor.a = Mathf.Sin(Rand + Time.time * 3f);
            Light.color = TheLightColor;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Stay fires every physics step while overlapping, so Boomed limits the explosion to the
        // first step.
        if (other.gameObject && other.gameObject.tag == "Player" && !Boomed)
        {
            Boomed = true;
            Instantiate(Explossion, transform.position, Quaternion.identity);
            Lose();
            Player = other.gameObject.GetComponent<player>();
            Player.Lose(transform.position);
        }
    }

    public void Lose()
    {
        Instantiate(Manger.TowerLosePrfb, transform.position, Quaternion.identity);
        Destroy(gameObject, 0.025f);
    }
}

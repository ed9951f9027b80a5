/*
 * An enemy that sleeps until the player first enters its trigger. On that contact it opens,
 * remembers the player and starts walking 0.6 s later. While active it walks along its local down
 * axis and turns that axis toward the player. It halts when it passes ±Range in x, loses the
 * player, the game ends, or it falls behind the camera. Any player contact after waking destroys
 * both it and the player. DestroyCheck polls from 8 s after spawn, then every 2.5 s, and removes
 * the enemy once it is far below the camera.
 */
using UnityEngine;

public class MovingEnemy : MonoBehaviour
{
    public Transform Target;
    public float Speed = 5f;
    public float RotSpeed = 8f;
    public float Range = 3.2f;
    private Animator Anim;
    private bool Stop;
    public bool Activate;
    private Transform ThePlayer;
    private CircleCollider2D TheTrigger;
    private Manger Manger;
    private bool Boomed;

    // Start is called before the first frame update
    void Start()
    {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        Anim = GetComponentInChildren<Animator>();
        Target = GameObject.FindWithTag("Player").transform;
        Invoke("DestroyCheck", 8f);
        TheTrigger = gameObject.GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Activate)
        {
            if (Stop || !ThePlayer || Manger.GameEnd)
            {
                // Runs every frame while halted, so the animator flag and the sound stop are
                // re-posted repeatedly.
                StopIt();
            }
            else
            {
                transform.Translate(-Vector3.up * Speed * Time.deltaTime);
                // FromToRotation maps up onto the direction away from the target, so the -up
                // travel direction points at the player. Lerp by deltaTime·RotSpeed makes the turn
                // gradual.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, -1 * (Target.position - transform.position)), Time.deltaTime * RotSpeed);
                if (transform.position.x > Range)
                {
                    Stop = true;
                }
                else if (transform.position.x < -Range)
                {
                    Stop = true;
                }
            }
        }
    }

    private void StopIt()
    {
        Anim.SetBool("Awake", false);
        Fabric.EventManager.Instance.PostEvent("GameFx/RobotWalk", Fabric.EventAction.StopSound, gameObject);
    }

    private void DestroyCheck()
    {
        // The enemy is destroyed 15 units below the camera and only halted between 9 and 15, where
        // it keeps being polled.
        if (transform.position.y < Camera.main.transform.position.y - 15f)
        {
            Destroy(gameObject);
        }
        else
        {
            if (transform.position.y < Camera.main.transform.position.y - 9f)
            {
                Stop = true;
            }
            Invoke("DestroyCheck", 2.5f);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // ThePlayer is set on first contact, so a contact during the 0.6 s wait already takes
            // the explode branch.
            if (!Activate && !ThePlayer)
            {
                TheTrigger.radius = 0.55f;
                Anim.SetBool("Awake", true);
                Fabric.EventManager.Instance.PostEvent("GameFx/EnemyOpen", Fabric.EventAction.PlaySound);
                ThePlayer = other.transform;
                Invoke("ActiveIt", 0.6f);
                // Toggling the trigger off and on lets physics report contacts afresh against the
                // 0.55 radius. Because ThePlayer is now set, a player still inside causes an
                // explosion.
                TheTrigger.enabled = false;
                Invoke("ReEnable", 0.01f);
            }
            else if (!Boomed)
            {
                Boomed = true;
                GameObject Booms = Instantiate(Manger.Explossion, transform.position, Quaternion.identity);
                Destroy(Booms, 2f);
                Lose();
                player Player = other.gameObject.GetComponent<player>();
                Player.Lose(this.transform.position);
            }
        }
    }

    void ActiveIt()
    {
        Activate = true;
        Fabric.EventManager.Instance.PostEvent("GameFx/RobotWalk", Fabric.EventAction.PlaySound, gameObject);
    }

    void ReEnable()
    {
        TheTrigger.enabled = true;
    }

    public void Lose()
    {
        // Score UI and loss effect are triggered before the short delayed destroy, while the
        // transform still exists.
        Manger.EnemyScoreUI(this.transform.position);
        Instantiate(Manger.RobotLosePrfb, transform.position, Quaternion.identity);
        Fabric.EventManager.Instance.PostEvent("GameFx/RobotWalk", Fabric.EventAction.StopSound, gameObject);
        Destroy(gameObject, 0.025f);
    }
}

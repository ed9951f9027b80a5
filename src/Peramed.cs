/*
 * A patrolling enemy that stays idle until the player first touches its trigger. It then faces the
 * screen centre and, 0.166 s later, moves its parent horizontally. Each time it passes ±Range
 * while heading outward, Flip stops the loop sound, plays a turn sound, faces back toward centre
 * and pauses movement for 1.2 s. The loop sound restarts on the first active frame after the
 * pause. A player contact after waking destroys both it and the player.
 */
using UnityEngine;

public class Peramed : MonoBehaviour
{
    public Transform Target;
    public float Speed = 5f;
    public float Range = 3.2f;
    private Animator Anim;
    private bool Stop;
    public bool Activate;
    private Transform ThePlayer;
    private CircleCollider2D TheTrigger;
    private Manger Manger;
    private bool MoveRight;
    private bool SoundOn;
    private bool Boomed;

    void Awake()
    {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        Anim = GetComponentInChildren<Animator>();
        Target = GameObject.FindWithTag("Player").transform;
        Speed = 2.5f;
        // Example: Manger.speed 0.5 and a roll of -0.3 give 2.5 - 0.3 + 0.5 = 2.7 units per
        // second.
        Speed = Speed + Random.Range(-1f, 1f) + Manger.speed;
        TheTrigger = gameObject.GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Activate && !Manger.GameEnd && ThePlayer)
        {
            if (!SoundOn)
            {
                Fabric.EventManager.Instance.PostEvent("GameFx/PeramedLoop", Fabric.EventAction.PlaySound, gameObject);
                SoundOn = true;
            }
            // Turns when x is outside ±Range while heading further out; Flip pauses activity, so it
            // is not called again until the turn delay ends.
            if (transform.position.x > Range && MoveRight)
            {
                Flip();
            }
            else if (transform.position.x < -Range && !MoveRight)
            {
                Flip();
            }

            if (!Stop)
            {
                if (MoveRight)
                {
                    // Moving the parent carries sibling objects along and keeps this child's
                    // offset.
                    transform.parent.Translate(Vector3.right * Speed * Time.deltaTime);
                }
                else
                {
                    transform.parent.Translate(-Vector3.right * Speed * Time.deltaTime);
                }
            }
            else
            {
                Anim.SetBool("Awake", false);
            }
        }
        else if (!ThePlayer || Manger.GameEnd)
        {
            Anim.SetBool("Awake", false);
        }

    }

    /// <summary>
    /// Direction comes from the parent's x, not this object's, so the turn always heads toward x =
    /// 0.
    /// </summary>
    void Flip()
    {
        if (transform.parent.position.x > 0)
        {
            SoundOn = false;
            Fabric.EventManager.Instance.PostEvent("GameFx/PeramedLoop", Fabric.EventAction.StopSound, gameObject);
            Fabric.EventManager.Instance.PostEvent("GameFx/PeramedRot", Fabric.EventAction.PlaySound, gameObject);
            Anim.SetTrigger("FaceLeft");
            MoveRight = false;
            Activate = false;
            Invoke("ActiveIt", 1.2f);
        }
        else
        {
            SoundOn = false;
            Fabric.EventManager.Instance.PostEvent("GameFx/PeramedLoop", Fabric.EventAction.StopSound, gameObject);
            Fabric.EventManager.Instance.PostEvent("GameFx/PeramedRot", Fabric.EventAction.PlaySound, gameObject);
            Anim.SetTrigger("FaceRight");
            MoveRight = true;
            Activate = false;
            Invoke("ActiveIt", 1.2f);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (!Activate && !ThePlayer)
            {
                TheTrigger.radius = 0.55f;
                // The first facing is toward the centre, based on which side of x = 0 the parent
                // sits on.
                if (transform.parent.position.x > 0)
                {
                    Anim.SetTrigger("FaceLeft");
                    MoveRight = false;
                }
                else
                {
                    Anim.SetTrigger("FaceRight");
                    MoveRight = true;
                }
                ThePlayer = other.transform;
                Invoke("ActiveIt", 0.166f);
                // Re-enabling the shrunken trigger re-reports overlaps, and with ThePlayer set any
                // player still inside explodes.
                TheTrigger.enabled = false;
                Invoke("ReEnable", 0.01f);
            }
            else if(!Boomed)
            {
                Boomed = true;
                GameObject Booms = Instantiate(Manger.Explossion, transform.position, Quaternion.identity);
                Destroy(Booms, 2f);
                Lose();
                player Player = other.gameObject.GetComponent<player>();
                Player.Lose(transform.position);
            }
        }
    }

    void ActiveIt()
    {
        Activate = true;
    }

    void ReEnable()
    {
        TheTrigger.enabled = true;
    }

    public void Lose()
    {
        Instantiate(Manger.RobotLosePrfb, transform.position, Quaternion.identity);
        // The destroy is delayed 0.025 s, so the following call can still read the transform.
        Destroy(gameObject, 0.025f);
        Manger.EnemyScoreUI(this.transform.position);
    }
}

/*
 * Drives one fired projectile from spawn to impact. Awake holds the collider off briefly and posts
 * the shot sound. Start finds the scene's Manger and the camera's CameraMovement, schedules
 * removal after 3 seconds, and picks snap or normal effects. With SnapIt set, Update looks for a
 * target above the projectile until one is found, then halves its speed once. OnCollisionEnter2D
 * bounces the projectile on every contact. Only the first contact, guarded by Hitted, applies
 * damage, score, effects and debris; it then hides the object and removes it 1.5 seconds later.
 */
using UnityEngine;

public class Fire : MonoBehaviour {

    public GameObject Explossion;
    public GameObject Explossion2;

    /// <summary>
    /// Set on the first collision so the hit outcome runs once, even though later contacts still
    /// bounce the projectile.
    /// </summary>
    bool Hitted;
    private Manger Manger;
    private player Player;
    private CameraMovement CameraMovement;

    private Collider2D Collider;

    public bool SnapIt;
    /// <summary>
    /// Set once a snap target is chosen; it stops the per-frame circle search in Update.
    /// </summary>
    bool Founded;
    public float SnapRadius;
    Collider2D TheClosestOne;

    private Rigidbody2D FireRig;


    public GameObject SnapFx;
    public GameObject NormalFx;

    public Color SnapColor;
    SpriteRenderer SpriteColore;

    public GameObject DrtSktermaPrf;
    public GameObject EnemySktermaPrf;
    public GameObject RobotSktermaPrf;
    /// <summary>
    /// Spawn position. The enemy branches aim debris along the line from here to the impact point.
    /// </summary>
    Vector3 StartPos;

    Renderer Rend;

    void Awake() {
        SpriteColore = GetComponent<SpriteRenderer>();
        StartPos = transform.position;
        Collider = GetComponent<Collider2D>();
        // The collider starts off and ReEnable turns it back on 0.06 seconds later, so nothing
        // overlapping the spawn point collides in that window.
        Collider.enabled = false;
        Invoke("ReEnable", 0.06f);

        FireRig = GetComponent<Rigidbody2D>();

        Fabric.EventManager.Instance.PostEvent("GameFx/Shoot");
        Rend = GetComponent<Renderer>();
    }
    public void FireFxDeActive() {
        SnapFx.SetActive(false);
        NormalFx.SetActive(false);
    }
    void Start () {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        CameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();
        // Sets an upper bound on lifetime: the projectile is removed after 3 seconds even if it
        // never hits anything.
        Destroy(gameObject, 3);
        if (SnapIt) {
            SnapFx.SetActive(true);
            NormalFx.SetActive(false);
            SpriteColore.color = SnapColor;
            Fabric.EventManager.Instance.PostEvent("GameFx/SnapFire", Fabric.EventAction.PlaySound, gameObject);
        } else {
            SnapFx.SetActive(false);
            NormalFx.SetActive(true);
        }
    }
    void ReEnable() {
        Collider.enabled = true;
    }
    Collider2D[] Enemys;
    float CloseDis;
    void Update() {

        // The search repeats each frame until a candidate is found. Only objects tagged Enemy,
        // MovingEnemy or Lazer that lie higher on y than the projectile can qualify.
        if (SnapIt && !Founded) {
            Enemys = Physics2D.OverlapCircleAll(transform.position, SnapRadius);
            if(Enemys.Length > 0) {
                // CloseDis starts at the radius, so a candidate must be strictly closer than it.
                // Example: with radius 5 and qualifying objects at 4 and 3, the one at 3 is kept.
                CloseDis = SnapRadius;
                for (int i = 0; i < Enemys.Length; i++) {
                    bool Go = false;

                    if(Enemys[i].gameObject.tag == "Enemy" || Enemys[i].gameObject.tag == "MovingEnemy" || Enemys[i].gameObject.tag == "Lazer") {
                        if (Enemys[i].transform.position.y > transform.position.y) { Go = true; }
                    }

                    if (Vector3.Distance(transform.position, Enemys[i].transform.position) < CloseDis && Go) {
                        CloseDis = Vector3.Distance(transform.position, Enemys[i].transform.position);
                        TheClosestOne = Enemys[i];
                    }
                }

                if (TheClosestOne) {
                    Founded = true;
                    // Finding a target only halves the current velocity, once; Update does not
                    // change the direction.
                    FireRig.velocity = FireRig.velocity * 0.5f;
                }
            }
        }
    }
    private void OnCollisionStay2D(Collision2D coll) {
        if (!Hitted) {
            print("Not Far");
        }
    }

    float OldSpeed;
    private void OnCollisionEnter2D(Collision2D coll) {
        // Runs on every contact, before the Hitted check. The new velocity points from the contact
        // point to the projectile's centre and keeps the old speed. Example: centre (0,0), contact
        // (0,1) and speed 10 give velocity (0,-10).
        OldSpeed = FireRig.velocity.magnitude;
        Vector2 Direction = (Vector2)transform.position - coll.contacts[0].point;
        Direction = Direction.normalized;
        Direction = Direction * OldSpeed;
        FireRig.velocity = Direction;

        Fabric.EventManager.Instance.PostEvent("GameFx/SnapFire", Fabric.EventAction.StopSound, gameObject);
        if (!Hitted) {
            Hitted = true;
            // On a player hit the explosion spawns at the player, and player.Lose receives the
            // projectile's position.
            if (coll.gameObject.tag == "Player") {
                CameraMovement.Shake(3);
                GameObject Boom = Instantiate(Explossion, coll.transform.position, Quaternion.identity);
                Destroy(Boom, 2);
                Player = coll.gameObject.GetComponent<player>();
                Player.Lose(transform.position);
            } else if (coll.gameObject.tag == "Enemy") {
                CameraMovement.Shake(2);

                Enemy Enm = coll.gameObject.GetComponent<Enemy>();
                Enm.Lose();

                GameObject Boom = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Boom, 2);

                Manger.AddScore(5);

                GameObject Sktrma = Instantiate(EnemySktermaPrf, transform.position, Quaternion.identity);
                // Debris from an enemy hit flies along the travel direction from StartPos, scaled
                // to the speed before the bounce; each enemy kind adds 5 score.
                Vector3 Dir = transform.position - StartPos;
                Dir = Dir.normalized * OldSpeed;
                Skterma Sk = Sktrma.GetComponent<Skterma>();
                Sk.Set(Dir);

                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy1", Fabric.EventAction.PlaySound, gameObject);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy2", Fabric.EventAction.PlaySound, gameObject);
            } else if (coll.gameObject.tag == "MovingEnemy") {
                CameraMovement.Shake(2);
                // Objects tagged MovingEnemy carry either a MovingEnemy or a Peramed component;
                // this check picks which Lose to call.
                if (coll.gameObject.GetComponent<MovingEnemy>()) {
                    MovingEnemy Enm = coll.gameObject.GetComponent<MovingEnemy>();
                    Enm.Lose();
                } else {
                    Peramed Enm = coll.gameObject.GetComponent<Peramed>();
                    Enm.Lose();
                }
                GameObject Boom = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Boom, 2);

                Manger.AddScore(5);

                GameObject Sktrma = Instantiate(RobotSktermaPrf, transform.position, Quaternion.identity);
                Vector3 Dir = transform.position - StartPos;
                Dir = Dir.normalized * OldSpeed;
                Skterma Sk = Sktrma.GetComponent<Skterma>();
                Sk.Set(Dir);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy1", Fabric.EventAction.PlaySound, gameObject);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy2", Fabric.EventAction.PlaySound, gameObject);
            } else if (coll.gameObject.tag == "Lazer") {
                CameraMovement.Shake(2);

                LazerEnemy Enm = coll.gameObject.GetComponent<LazerEnemy>();
                Enm.Lose();
                GameObject Boom = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Boom, 2);
                Manger.AddScore(5);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy1", Fabric.EventAction.PlaySound, gameObject);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy2", Fabric.EventAction.PlaySound, gameObject);
            } else {
                // Any other tag counts as a miss: a smaller shake, the second explosion prefab and
                // no score.
                CameraMovement.Shake(1);
                GameObject Hole2 = Instantiate(Explossion2, transform.position, Quaternion.identity);
                Fabric.EventManager.Instance.PostEvent("GameFx/ExplossinMiss", Fabric.EventAction.PlaySound, gameObject);
                Fabric.EventManager.Instance.PostEvent("GameFx/Destroy2", Fabric.EventAction.PlaySound, gameObject);
                Destroy(Hole2, 2);

                GameObject Sktrma = Instantiate(DrtSktermaPrf, transform.position, Quaternion.identity);
                Skterma Sk = Sktrma.GetComponent<Skterma>();
                // Miss debris uses the bounce direction, not the travel direction.
                Sk.Set(Direction);
            }
            // Hidden and without a collider, the object lingers 1.5 seconds before removal; the
            // 3-second Destroy from Start is still pending.
            Rend.enabled = false;
            Collider.enabled = false;
            FireFxDeActive();
            Destroy(gameObject, 1.5f);
        }
    }
}

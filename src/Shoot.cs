/*
 * Drives a fired projectile whose behaviour is selected by TheType. Some types fly and react to
 * contacts; Khraba, Shootgun and seaf instead resolve their hits in Start by searching the area
 * around the shot. Awake caches the scene objects and the spawn point, and keeps the collider off
 * for a short moment. Start schedules destruction, shows the snap or normal effect, and either
 * searches for targets or sets up the Maokly return and the reflected bounces. Update steers
 * returning or snapping shots. The collision and trigger handlers, HitAll, HitEnemy and BossHit
 * then apply damage, score, camera shake, explosions and Skterma debris, with the debris direction
 * usually taken from StartPos.
 */
using UnityEngine;
using System.Collections.Generic;
using DigitalRuby.ThunderAndLightning;
using DigitalRuby.Tween;
using Fabric;
public class Shoot : MonoBehaviour {
    /// <summary>
    /// Chooses which branch runs in Awake, Start, Update, both hit handlers, BossHit and HitEnemy.
    /// </summary>
    public WeaponType TheType;
    public GameObject Explossion;
    public GameObject Explossion2;
    /// <summary>
    /// Set on the first solid collision, so that the damage block of OnCollisionEnter2D runs at
    /// most once per shot. The trigger handler does not check it.
    /// </summary>
    bool Hitted;
    Manger Manger; 
    player Player;
    CameraMovement CameraMovement;
    Collider2D Collider;
    /// <summary>
    /// When true, Update searches for the nearest target above the shot and then homes in on it.
    /// Start also uses it to colour the sprite, and to let Khraba ignore its aiming cone.
    /// </summary>
    public bool SnapIt;
    /// <summary>
    /// Latches once the snap search has found a target, so the search stops and homing takes over.
    /// </summary>
    bool Founded;
    /// <summary>
    /// Radius of the snap search in Update, and also the starting best distance. A target must be
    /// strictly closer than this.
    /// </summary>
    public float SnapRadius;

    /// <summary>
    /// Nearest valid target, found by the Khraba search in Start or by the snap search in Update.
    /// Update never clears it.
    /// </summary>
    Collider2D TheClosestOne;
    Rigidbody2D FireRig;
    public GameObject SnapFx,NormalFx;
    public Color SnapColor;
    SpriteRenderer SpriteColore;
    public GameObject DrtSktermaPrf, EnemySktermaPrf, RobotSktermaPrf;

    public GameObject BossIceSktermaPrf;

    /// <summary>
    /// Spawn position recorded in Awake. Many branches use transform.position - StartPos as the
    /// shot's overall travel direction when they launch debris.
    /// </summary>
    Vector3 StartPos;
    /// <summary>
    /// Becomes true 0.37 s after Start, through MaoklySnap. From then on Update pulls a Maokly shot
    /// back.
    /// </summary>
    bool MaoklyReturn;
    /// <summary>
    /// Gate for both contact handlers: while false, neither OnCollisionEnter2D nor OnTriggerEnter2D
    /// does anything.
    /// </summary>
    public bool Hittable;
    public GameObject BossFire;
    Collider2D[] Enemys;
    float MaoklyDis;
    Vector2 MaoklyDir;
    public Transform TheSkinUI;
    Vector2 SnapDir;
    /// <summary>
    /// Half-angles in degrees, measured from transform.up, used by the Khraba and Shootgun target
    /// cones.
    /// </summary>
    float KhrabaMaxAngle = 25;
    float ShootgunMaxAngle = 35;

    /// <summary>
    /// Speed read when a collision is handled. OnTriggerEnter2D uses its own local variable with
    /// the same name instead.
    /// </summary>
    float OldSpeed;
    Vector3 OrgDir;

    Boss Boss;
    Vector3 BossHitPos;
    GameObject SktermaOpjBoss;
    /// <summary>
    /// Position of the last bounce of a reflected shot. The distance travelled since then gives its
    /// current direction.
    /// </summary>
    Vector3 ReflectLastHit;
    /// <summary>
    /// Bounces left for a reflected shot. Each trigger contact uses one, and the shot is destroyed
    /// when this reaches 0, which is on the sixth contact.
    /// </summary>
    int Reflect = 6;
    /// <summary>
    /// Targets collected by the Shootgun and seaf searches in Start. HitAll consumes them after a
    /// short delay.
    /// </summary>
    List<GameObject> HittedEnemyes = new List<GameObject>();
    /// <summary>
    /// The single target that HitEnemy acts on. It is set by the Khraba search, by each step of the
    /// HitAll loop and by reflected bounces, and HitEnemy needs it to be non-null.
    /// </summary>
    GameObject HittedEnemy;
    void Awake() {
        // Requires the main camera to carry CameraMovement, and the scene to contain an object
        // named "Manger".
        CameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        SpriteColore = GetComponent<SpriteRenderer>();
        StartPos = transform.position;
        Collider = GetComponent<Collider2D>();
        // The collider starts off and ReEnable turns it back on after 0.02 s for Lazer and 0.06 s
        // for every other type. Until then the shot cannot touch anything.
        Collider.enabled = false;
        if (TheType == WeaponType.Lazer) {
            EventManager.Instance.PostEvent("Weapon/Lazzer", EventAction.PlaySound, gameObject);
            Invoke("ReEnable", 0.02f);
        } else {
            Invoke("ReEnable", 0.06f);
        }
        // Fetched here because Start and Update rely on the Rigidbody2D for torque, forces and
        // velocity.
        FireRig = GetComponent<Rigidbody2D>();

        if (TheType == WeaponType.seaf) {
            EventManager.Instance.PostEvent("Weapon/Sowrd", EventAction.PlaySound, gameObject);
        } else {
            EventManager.Instance.PostEvent("GameFx/Shoot", EventAction.PlaySound, gameObject);
        }
    }
    /// <summary>
    /// Hides both flight effects. OnCollisionEnter2D calls it when a Normail shot finishes, so the
    /// shot disappears before its delayed Destroy.
    /// </summary>
    public void FireFxDeActive() {
        SnapFx.SetActive(false);
        NormalFx.SetActive(false);
    }
    /// <summary>
    /// Runs after Awake and sets up each type. Khraba, Shootgun and seaf do their hit detection
    /// here with overlap circles, instead of waiting for contacts.
    /// </summary>
    void Start() {
        if (TheType != WeaponType.reflected) {
            // Every other type lives at most 3 s. A reflected shot ends only when its bounces run
            // out or when HitEnemy reaches a boss.
            Destroy(gameObject, 3);
        }
        // Exactly one of the two effects is visible, depending on SnapIt.
        SnapFx.SetActive(SnapIt);
        NormalFx.SetActive(!SnapIt);
        if (SnapIt) {
            SpriteColore.color = SnapColor;
            EventManager.Instance.PostEvent("GameFx/SnapFire", EventAction.PlaySound, gameObject);
        }
        // Maokly spins with a random integer torque impulse from 20 to 29. After 0.37 s MaoklySnap
        // switches it to the return phase in Update. Player is cached because both Update and the
        // Player trigger branch use it.
        if (TheType == WeaponType.Maokly) {
            Invoke("MaoklySnap", 0.37f);
            FireRig.AddTorque(Random.Range(20, 30),ForceMode2D.Impulse);
            Player =FindObjectOfType<player>();
            EventManager.Instance.PostEvent("Weapon/Maokly", EventAction.PlaySound, gameObject);
        } else if (TheType == WeaponType.Khraba) {
            print("Khraba Start");
            Player = FindObjectOfType<player>();
            KhrabaBolt TheBolt = GetComponentInChildren<KhrabaBolt>();
            EventManager.Instance.PostEvent("Weapon/Khraba", EventAction.PlaySound, gameObject);
            TheClosestOne = null;
            // Khraba hits instantly: it looks at every collider within 9 units and picks the
            // closest target that is allowed.
            Collider2D[] FoundArr = Physics2D.OverlapCircleAll(transform.position, 9);
            float AngleFound = 0;
            if (FoundArr.Length > 0) {
                // The best distance starts at the search radius and is compared with a strict <,
                // so a target exactly 9 units away is never chosen.
                float dis = 9;
                for (int i = 0; i < FoundArr.Length; i++) {
                    bool AimedOk = false;
                    if (FoundArr[i].gameObject.tag == "Enemy" || FoundArr[i].gameObject.tag == "MovingEnemy" || FoundArr[i].gameObject.tag == "Lazer") {
                        // Only targets above the player (with none, above the shot) count, so the
                        // bolt never chains backwards.
                        if (FoundArr[i].transform.position.y > (Player ? Player.transform : transform).position.y) {
                            AngleFound = Vector3.Angle(transform.up, FoundArr[i].transform.position - transform.position);
                            float Localdis = Vector3.Distance(transform.position, FoundArr[i].transform.position);
                            // The aiming cone narrows with distance, from 45° right at the shot to
                            // KhrabaMaxAngle at 9 units. For example, a target 4.5 units away
                            // gives Lerp(45, 25, 0.5) = 35°. With SnapIt the angle check is
                            // skipped.
                            float LocalAnagel = Mathf.Lerp(45, KhrabaMaxAngle, Localdis / 9);
                            if (AngleFound <= LocalAnagel || SnapIt) {
                                AimedOk = true;
                            }
                        }
                    }
                    if (Vector3.Distance(transform.position, FoundArr[i].transform.position) < dis && AimedOk) {
                        dis = Vector3.Distance(transform.position, FoundArr[i].transform.position);
                        TheClosestOne = FoundArr[i];
                    }
                }
                // With a target, an explosion appears on it and the bolt is drawn to it. HitEnemy
                // applies the damage 0.01 s later, and the shot is removed after 2.5 s.
                if (TheClosestOne) {
                    HittedEnemy = TheClosestOne.gameObject;
                    GameObject Explo = Instantiate(Explossion2, TheClosestOne.transform.position, Quaternion.identity);
                    Destroy(Explo, 2);
                    TheBolt.Fire(transform.position, TheClosestOne.transform.position);
                    Invoke("HitEnemy", 0.01f);
                    Destroy(gameObject, 2.5f);
                } else {
                    // If the circle finds no colliders at all, neither this branch nor the one
                    // above runs, and the shot only ends through the 3 s Destroy scheduled above.
                    print("No Target");
                    if (Player) {
                        // Without a target, the bolt follows the player's aim. The ray reaches 9
                        // units, and the endpoint defaults to 8 units along the aim.
                        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Player.Aim.up.normalized, 9);
                        Vector3 TheWallPos = transform.position + Player.Aim.up.normalized * 8;
                        if (hits.Length > 0) {
                            // The loop does not stop at the first wall. Each Wall hit spawns its
                            // own explosion and debris, and the last one in the array becomes the
                            // bolt's endpoint.
                            for (int i = 0; i < hits.Length; i++) {
                                if (hits[i].collider.gameObject.tag == "Wall") {
                                    print("Wall hit");
                                    TheWallPos = hits[i].point;
                                    CameraMovement.Shake(1);
                                    GameObject Explo = Instantiate(Explossion, TheWallPos, Quaternion.identity);
                                    EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
                                    Destroy(Explo, 2);
                                    GameObject Destroyed = Instantiate(DrtSktermaPrf, TheWallPos, Quaternion.identity);
                                    Skterma TheDrt = Destroyed.GetComponent<Skterma>();
                                    // Dirt debris is thrown back against the aim direction at
                                    // speed 15.
                                    TheDrt.Set(-Player.Aim.up * 15);
                                }
                            }
                        }
                        TheBolt.Fire(transform.position, TheWallPos);
                        Destroy(gameObject, 2);
                    } else {
                        // With no player, the bolt goes about 6 units straight up, plus a random
                        // offset of up to 1.5 units.
                        TheBolt.Fire(transform.position, (transform.position + (Vector3.up * 6) + Random.insideUnitSphere * 1.5f));
                        Destroy(gameObject, 2);
                    }
                }
            }
        } else if (TheType == WeaponType.Shootgun) {
            Player = FindObjectOfType<player>();
            EventManager.Instance.PostEvent("Weapon/Shotgun", EventAction.PlaySound, gameObject);
            if (Player) {
                // While either boss is active, a BossFire object is pushed away from the player.
                // Dir is not normalised, so the impulse grows with the gap: a shot 2 units above
                // the player gives an impulse of (0, 60).
                if (Manger.TheBoss.activeSelf || Manger.TheBossIce.activeSelf) {
                    GameObject Opj= Instantiate(BossFire, transform.position, Quaternion.identity);
                    Vector3 Dir = transform.position - Player.transform.position;
                    Opj.GetComponent<Rigidbody2D>().AddForce(Dir*30,ForceMode2D.Impulse);
                }
            }
            // The Shootgun takes every collider within 6.5 units that lies inside a cone of
            // ShootgunMaxAngle from transform.up. Unlike the other searches, it also accepts
            // "Fire"-tagged objects.
            Collider2D[] FoundArr = Physics2D.OverlapCircleAll(transform.position, 6.5f);
            if (FoundArr.Length > 0) {
                // Cleared before each refill, so HitAll never sees targets left over from an
                // earlier search.
                HittedEnemyes.Clear();
                for (int i = 0; i < FoundArr.Length; i++) {
                    float Localdis = Vector3.Distance(transform.position, FoundArr[i].transform.position);
                    // This check measures pivot positions, whereas the overlap test measures
                    // colliders. A collider that reaches into the circle but whose pivot lies
                    // farther than 6.5 is dropped.
                    if (Localdis <= 6.5f) {
                        if (FoundArr[i].gameObject.tag == "Enemy" || FoundArr[i].gameObject.tag == "MovingEnemy" || FoundArr[i].gameObject.tag == "Lazer" || FoundArr[i].gameObject.tag == "Fire") {
                            float AngleFound = Vector3.Angle(transform.up, FoundArr[i].transform.position - transform.position);
                            print("Angle " + AngleFound + " Max " + ShootgunMaxAngle);
                            if (AngleFound <= ShootgunMaxAngle) {
                                HittedEnemyes.Add(FoundArr[i].gameObject);
                            }
                        }
                    }
                }
                // Hits are resolved 0.05 s later by HitAll. The shot is destroyed after 2 s
                // whether or not anything was found.
                Invoke("HitAll",0.05f);
            }
            Destroy(gameObject, 2);
        } else if (TheType == WeaponType.seaf) {
            Player = FindObjectOfType<player>();
            if (Player) {
                if (Manger.TheBoss.activeSelf || Manger.TheBossIce.activeSelf) {
                    GameObject Opj = Instantiate(BossFire, transform.position, Quaternion.identity);
                    Vector3 Dir = transform.position - Player.transform.position;
                    Opj.GetComponent<Rigidbody2D>().AddForce(Dir * 30, ForceMode2D.Impulse);
                }
            }
            // The seaf overlaps 4 units but keeps pivots within 5.5 units, and it has no angle
            // check, so it hits targets on every side of the shot.
            Collider2D[] FoundArr = Physics2D.OverlapCircleAll(transform.position, 4f);
            if (FoundArr.Length > 0) {
                HittedEnemyes.Clear();
                for (int i = 0; i < FoundArr.Length; i++) {
                    float Localdis = Vector3.Distance(transform.position, FoundArr[i].transform.position);
                    if (Localdis <= 5.5f) {
                        if (FoundArr[i].gameObject.tag == "Enemy" || FoundArr[i].gameObject.tag == "MovingEnemy" || FoundArr[i].gameObject.tag == "Lazer") {
                            HittedEnemyes.Add(FoundArr[i].gameObject);
                        }
                    }
                }
                // The 2 s Destroy and HitAll are scheduled only when something overlapped.
                // Otherwise the 3 s Destroy from above ends the shot.
                Destroy(gameObject, 2);
                Invoke("HitAll", 0.05f);
            }
        } else if (TheType == WeaponType.reflected) {
            // Seeds the bounce origin, and keeps NormalFx hidden until the first bounce plays it.
            ReflectLastHit = transform.position;
            NormalFx.SetActive(false);
        }
    }
    /// <summary>
    /// Applies HitEnemy to each target collected in Start. It reuses the HittedEnemy field as the
    /// argument for each call.
    /// </summary>
    void HitAll() {
        for (int i=0;i< HittedEnemyes.Count;i++) {
            HittedEnemy = HittedEnemyes[i];
            HitEnemy();
        }
    }
    void MaoklySnap() {
        MaoklyReturn = true;
    }
    /// <summary>
    /// Turns the collider back on after the spawn delay, and after each bounce or wall contact that
    /// switched it off.
    /// </summary>
    void ReEnable() {
        Collider.enabled = true;
    }
    void Update() {
        // During the return phase, the Maokly loses 10% of its velocity each frame and is pushed
        // toward the player.
        if (TheType == WeaponType.Maokly && MaoklyReturn) {
            if (Player) {
                MaoklyDis = Vector3.Distance( Player.transform.position, transform.position);
                FireRig.velocity = FireRig.velocity * 0.9f;
                MaoklyDir = Player.transform.position - transform.position;
                MaoklyDir = MaoklyDir.normalized;
                // MaoklyDir was normalised, so the Lerp parameter is 1 / MaoklyDis, and Lerp
                // clamps it to 1. At 2 units the force is Lerp(70, 200, 0.5) = 135, and from 1
                // unit inward it is 200.
                FireRig.AddForce(MaoklyDir*Mathf.Lerp(70,200,MaoklyDir.magnitude/ MaoklyDis));
            } else if (Manger.SetTheScene.SceneName == "Home") {
                MaoklyDis = Vector3.Distance(TheSkinUI.position, transform.position);
                FireRig.velocity = FireRig.velocity * 0.9f;
                MaoklyDir = TheSkinUI.position - transform.position;
                MaoklyDir = MaoklyDir.normalized;
                FireRig.AddForce(MaoklyDir * Mathf.Lerp(30, 100, MaoklyDir.magnitude / MaoklyDis));
                if (MaoklyDis<=0.2f) {
                    Destroy(gameObject);
                }
            }
        } else {
            // Each frame until a target is found, the shot searches SnapRadius for the nearest
            // Enemy, MovingEnemy or Lazer that lies above it.
            if (SnapIt && !Founded) {
                Enemys = Physics2D.OverlapCircleAll(transform.position, SnapRadius);
                if (Enemys.Length > 0) {
                    float dis = SnapRadius;
                    for (int i = 0; i < Enemys.Length; i++) {
                        bool AimedOk = false;
                        if (Enemys[i].gameObject.tag == "Enemy" || Enemys[i].gameObject.tag == "MovingEnemy" || Enemys[i].gameObject.tag == "Lazer") {
                            if (Enemys[i].transform.position.y > transform.position.y) {
                                AimedOk = true;
                            }
                        }
                        if (Vector3.Distance(transform.position, Enemys[i].transform.position) < dis && AimedOk) {
                            dis = Vector3.Distance(transform.position, Enemys[i].transform.position);
                            TheClosestOne = Enemys[i];
                        }
                    }
                    // When the first target is found, the velocity is halved, and from the next
                    // frame on the homing branch below runs.
                    if (TheClosestOne) {
                        Founded = true;
                        FireRig.velocity = FireRig.velocity * 0.5f;
                    }
                }
            } else if (Founded && SnapIt && TheClosestOne) {
                FireRig.velocity = FireRig.velocity * 0.9f;
                SnapDir = TheClosestOne.transform.position - transform.position;
                SnapDir = SnapDir.normalized;
                FireRig.AddForce(SnapDir * 150);
            }
        }
    }
    void OnCollisionStay2D(Collision2D coll) {
    }
    /// <summary>
    /// Entry point for boss hits reported from outside. Khraba draws its bolt and resolves the hit
    /// immediately. seaf and Shootgun resolve it 0.27 s later. For every other type, only Boss and
    /// BossHitPos are stored.
    /// </summary>
    public void BossHit(Vector2 Pos, GameObject BossOpj) {
        Boss = BossOpj.GetComponent<Boss>();
        BossHitPos = Pos;
        if (TheType == WeaponType.Khraba) {
            print("Khraba BossHit");
            KhrabaBolt TheBolt = GetComponentInChildren<KhrabaBolt>();
            TheBolt.Fire(transform.position, BossHitPos);
            BossHitInv();
        } else if (TheType == WeaponType.seaf || TheType == WeaponType.Shootgun) {
            Invoke("BossHitInv",0.27f);
            
        }

    }
    /// <summary>
    /// Damages the boss at the stored position and spawns an explosion and debris 1 unit above it.
    /// The debris goes from the spawn point toward the hit point, at a random integer speed from 5
    /// to 9.
    /// </summary>
    void BossHitInv() {
        CameraMovement.Shake(3);
        Boss.Hited(BossHitPos);
        GameObject Explo = Instantiate(Explossion, BossHitPos + Vector3.up, Quaternion.identity);
        Destroy(Explo, 2);
        if (Boss.MyType == Boss.Types.IceBoss) {
            SktermaOpjBoss = Instantiate(BossIceSktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
        } else if (Boss.MyType == Boss.Types.FireBoss) {
            SktermaOpjBoss = Instantiate(EnemySktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
        }
        // SktermaOpjBoss is set only for the IceBoss and FireBoss types.
        Skterma SktTheSkter = SktermaOpjBoss.GetComponent<Skterma>();
        OrgDir = BossHitPos - StartPos;
        OrgDir = OrgDir.normalized*Random.Range(5, 10);
        SktTheSkter.Set(OrgDir);
    }
    /// <summary>
    /// Handles solid contacts. The damage branch runs only on the first contact, because of Hitted.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) {
        if (!Hittable) {
            return;
        }
        OldSpeed = FireRig.velocity.magnitude;
        // Points from the contact point back to the shot's centre, scaled to the current speed.
        // Only the fallback branch below uses it, for the dirt debris.
        Vector2 ReflectDir = (Vector2)transform.position - coll.contacts[0].point;
        ReflectDir=ReflectDir.normalized;
        ReflectDir *= OldSpeed;
        // Travel since spawn. Enemy and robot debris rescale it to OldSpeed, and the Boss branch
        // gives it a random length.
        OrgDir = transform.position - StartPos;
        EventManager.Instance.PostEvent("GameFx/SnapFire", EventAction.StopSound);
        // A Maokly that touches the player's solid collider is removed at once, before any damage
        // logic runs.
        if (coll.gameObject.tag == "Player" && TheType==WeaponType.Maokly) {
            Destroy(gameObject);
            return;
        }
        if (!Hitted) {
            Hitted = true;
            print("Hit");
            // The player loses, and Lose receives the shot's position.
            if (coll.gameObject.tag == "Player") {
                CameraMovement.Shake(3);
                GameObject Explo = Instantiate(Explossion, coll.transform.position, Quaternion.identity);
                Destroy(Explo, 2);
                Player = coll.gameObject.GetComponent<player>();
                Player.Lose(transform.position);
            } else if (coll.gameObject.tag == "Enemy") {
                CameraMovement.Shake(2);
                Enemy TheEnemy = coll.gameObject.GetComponent<Enemy>();
                TheEnemy.Lose();
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
                Manger.AddScore(5);
                GameObject Destroyed = Instantiate(EnemySktermaPrf, transform.position, Quaternion.identity);
                OrgDir = OrgDir.normalized*OldSpeed;
                Skterma TheDrt = Destroyed.GetComponent<Skterma>();
                TheDrt.Set(OrgDir);
                EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            }else if (coll.gameObject.tag == "MovingEnemy") {
                CameraMovement.Shake(2);
                // Objects tagged MovingEnemy carry either a MovingEnemy or a Peramed component, so
                // both are handled.
                if(coll.gameObject.GetComponent<MovingEnemy>())
                {
                    MovingEnemy TheEnemy = coll.gameObject.GetComponent<MovingEnemy>();
                    TheEnemy.Lose();
                }else {
                    Peramed TheEnemy = coll.gameObject.GetComponent<Peramed>();
                    TheEnemy.Lose();
                }
              
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
                Manger.AddScore(5);
                GameObject Destroyed = Instantiate(RobotSktermaPrf, transform.position, Quaternion.identity);
                OrgDir = OrgDir.normalized * OldSpeed;
                Skterma DestroyedRobo = Destroyed.GetComponent<Skterma>();
                DestroyedRobo.Set(OrgDir);
                EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            } else if (coll.gameObject.tag == "Lazer") {
                CameraMovement.Shake(2);
                LazerEnemy TheEnemy = coll.gameObject.GetComponent<LazerEnemy>();
                TheEnemy.Lose();
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
                Manger.AddScore(5);
                EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            } else if (coll.gameObject.tag == "Boss") {
                // Keeps a Boss that BossHit stored earlier, and only looks up the component when
                // none is cached.
                if (!Boss) {
                    Boss = coll.gameObject.GetComponent<Boss>();
                }
                Boss.Hited(transform.position);
                BossHitPos = transform.position;
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
                if (Boss.MyType == Boss.Types.IceBoss) {
                    SktermaOpjBoss = Instantiate(BossIceSktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
                } else if (Boss.MyType == Boss.Types.FireBoss) {
                    SktermaOpjBoss = Instantiate(EnemySktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
                }
                OrgDir = transform.position - StartPos;
                // Integer Random.Range, so the debris speed is between 5 and 14.
                OrgDir = OrgDir.normalized * Random.Range(5, 15);
                Skterma SktTheSkter = SktermaOpjBoss.GetComponent<Skterma>();
                SktTheSkter.Set(OrgDir);
            } else {
                CameraMovement.Shake(1);
                GameObject Explo = Instantiate(Explossion2, transform.position, Quaternion.identity);
                EventManager.Instance.PostEvent("GameFx/ExplossinMiss", EventAction.PlaySound, gameObject);
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
                Destroy(Explo, 2);
                GameObject Destroyed = Instantiate(DrtSktermaPrf, transform.position, Quaternion.identity);
                Skterma TheDrt = Destroyed.GetComponent<Skterma>();
                TheDrt.Set(ReflectDir);
            }
            // After its first hit, a Normail shot becomes invisible and stops colliding, and it is
            // destroyed 1.5 s later. Other types keep flying, but their later collisions skip this
            // whole block.
            if (TheType == WeaponType.Normail) {
                Renderer TheRen = GetComponent<Renderer>();
                TheRen.enabled = false;
                Collider.enabled = false;
                FireFxDeActive();
                Destroy(gameObject,1.5f);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D other) {
        // Contacts with other trigger colliders are ignored, so only solid objects count.
        if (other.isTrigger) {
            return;
        }
        if (!Hittable) {
            return;
        }
        // A local variable that shadows the field: the speed at the moment of entry.
        float OldSpeed = FireRig.velocity.magnitude;
        EventManager.Instance.PostEvent("GameFx/SnapFire", EventAction.StopSound);
        // A reflected shot bounces off anything solid and mirrors its x direction. A shot left of
        // x = 0 is nudged 0.5 right, and otherwise 0.5 left, so it leaves the contact. For
        // example, travel (-3, 4) since the last bounce becomes (3, 4), rescaled to the speed it
        // had at entry.
        if (TheType == WeaponType.reflected) {
            Reflect -= 1;
            Collider.enabled = false;
            NormalFx.SetActive(true);
            NormalFx.GetComponent<ParticleSystem>().Clear();
            NormalFx.GetComponent<ParticleSystem>().Play();
            OrgDir = transform.position - ReflectLastHit;
            OrgDir = OrgDir.normalized * OldSpeed;
            Vector2 Returned = Vector2.zero;
            if (transform.position.x < 0) {
                transform.position += (Vector3.right * 0.5f);
                Returned = Vector2.Reflect(OrgDir, Vector2.right);
            } else {
                transform.position += (Vector3.left * 0.5f);
                Returned = Vector2.Reflect(OrgDir, Vector2.left);
            }
            // The collider stays off until ReEnable runs 0.03 s later, so the same contact cannot
            // trigger a second bounce right away.
            FireRig.velocity = Vector2.zero;
            FireRig.velocity = Returned;
            HittedEnemy = other.gameObject;
            EventManager.Instance.PostEvent("Weapon/bounce", EventAction.PlaySound, gameObject);
            // Every bounce also runs HitEnemy on the touched object. Tags that HitEnemy does not
            // list have no effect there.
            HitEnemy();
            Invoke("ReEnable", 0.03f);
            // Recorded after the nudge, so the next bounce measures its direction from here.
            ReflectLastHit = transform.position;
            // Runs on the sixth contact, when the shot bursts and is removed.
            if (Reflect <= 0) {
                CameraMovement.Shake(1);
                GameObject Explo = Instantiate(Explossion2, transform.position, Quaternion.identity);
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, Explo);
                Destroy(Explo, 2);
                Destroy(gameObject);
            }
            return;
        }
        // Walls throw dirt debris along the travel direction since spawn, at the entry speed. Only
        // Maokly changes its velocity here, bouncing back mirrored in x at 70% speed. Every other
        // type keeps flying.
        if (other.gameObject.tag == "Wall") {
            Collider.enabled = false;
            Vector3 DirMaokly = transform.position - StartPos;
            DirMaokly = DirMaokly.normalized * OldSpeed;
            if (TheType == WeaponType.Maokly) {
                Vector2 Returned = Vector2.zero;
                if (transform.position.x < 0) {
                    transform.position += (Vector3.right * 0.5f);
                    Returned = Vector2.Reflect(DirMaokly, Vector2.right);
                } else {
                    transform.position += (Vector3.left * 0.5f);
                    Returned = Vector2.Reflect(DirMaokly, Vector2.left);
                }
                FireRig.velocity = Returned * 0.7f;
            }
            CameraMovement.Shake(1);
            GameObject Explo = Instantiate(Explossion2, transform.position, Quaternion.identity);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            Destroy(Explo, 2);
            GameObject Destroyed = Instantiate(DrtSktermaPrf, transform.position, Quaternion.identity);
            Skterma TheDrt = Destroyed.GetComponent<Skterma>();
            TheDrt.Set(DirMaokly);
            Invoke("ReEnable", 0.05f);
        } else if (other.gameObject.tag == "Player") {
            // Only a returning Maokly reacts to the player. It plays the "End" animation, reloads
            // the player's weapon after 0.25 s and is destroyed at the same time. It uses the
            // Player cached in Start.
            if (TheType == WeaponType.Maokly) {
                GetComponent<Animator>().SetTrigger("End");
                Player.gameObject.GetComponent<weapon>().Invoke("Reload",0.25f);
                Destroy(gameObject, 0.25f);
                return;
            }
        } else if (other.gameObject.tag == "Enemy") {
            CameraMovement.Shake(2);
            Enemy TheEnemy = other.gameObject.GetComponent<Enemy>();
            TheEnemy.Lose();
            GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
            Destroy(Explo, 2);
            Manger.AddScore(5);
            GameObject Destroyed = Instantiate(EnemySktermaPrf, transform.position, Quaternion.identity);
            Vector3 EnemyDir = transform.position - StartPos;
            EnemyDir = EnemyDir.normalized * OldSpeed;
            Skterma TheDrt = Destroyed.GetComponent<Skterma>();
            TheDrt.Set(EnemyDir);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        }else if (other.gameObject.tag == "MovingEnemy") {
            CameraMovement.Shake(2);
            if(other.gameObject.GetComponent<MovingEnemy>())
            {
            MovingEnemy TheEnemy = other.gameObject.GetComponent<MovingEnemy>();
                TheEnemy.Lose();
            }else {
                Peramed TheEnemy = other.gameObject.GetComponent<Peramed>();
                TheEnemy.Lose();
            }
            GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
            Destroy(Explo, 2);
            Manger.AddScore(5);
            GameObject Destroyed = Instantiate(RobotSktermaPrf, transform.position, Quaternion.identity);
            Vector3 RobotDir = transform.position - StartPos;
            RobotDir = RobotDir.normalized * OldSpeed;
            Skterma TheDrt = Destroyed.GetComponent<Skterma>();
            TheDrt.Set(RobotDir);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        }else if (other.gameObject.tag == "Lazer") {
            CameraMovement.Shake(2);
            LazerEnemy TheEnemy = other.gameObject.GetComponent<LazerEnemy>();
            TheEnemy.Lose();
            GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
            Destroy(Explo, 2);
            Manger.AddScore(5);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        } else if (other.gameObject.tag == "Boss") {
            // Looked up again on every boss contact, overwriting any cached Boss.
            Boss = other.gameObject.GetComponent<Boss>();
            Boss.Hited(transform.position);
            BossHitPos = transform.position;
            GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
            Destroy(Explo, 2);
            if (Boss.MyType == Boss.Types.IceBoss) {
                SktermaOpjBoss = Instantiate(BossIceSktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
            } else if (Boss.MyType == Boss.Types.FireBoss) {
                SktermaOpjBoss = Instantiate(EnemySktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
            }
            OrgDir = transform.position - StartPos;
            OrgDir = OrgDir.normalized * Random.Range(5, 15);
            Skterma SktTheSkter = SktermaOpjBoss.GetComponent<Skterma>();
            SktTheSkter.Set(OrgDir);

            // A Maokly bounces off the boss mirrored in y, at 60%. Because the full displacement
            // from spawn is used, not a unit vector, a shot at (1, 6) from its spawn gets a
            // velocity of (0.6, -3.6).
            if (TheType == WeaponType.Maokly) {
                Vector2 Returned = Vector2.zero;
                Vector3 DirMaokly = transform.position - StartPos;
                Returned = Vector2.Reflect(DirMaokly, Vector2.down);                
                FireRig.velocity = Returned * 0.6f;
            }


            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        } else {
            // Any other solid object stops the shot, and the collider stays off for 0.1 s. The ray
            // looks along the velocity from before the stop.
            Collider.enabled = false;
            // The ray has no length limit and follows the velocity before the stop. The loop keeps
            // the first point in the array that does not belong to the shot itself.
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, FireRig.velocity);
            FireRig.velocity = Vector2.zero;
            Vector2 TheHitPoint = Vector2.zero;
            if (hits.Length > 0) {
                TheHitPoint = Vector2.zero;
                for (int i = 0; i < hits.Length; i++) {
                    if (TheHitPoint == Vector2.zero) {
                        if (hits[i].collider.gameObject != gameObject) {
                            TheHitPoint = hits[i].point;
                        }
                    }
                }
                Debug.Log("Point of contact: "+ TheHitPoint);
            }
            // If the ray found nothing, TheHitPoint stays at zero, so this direction is measured
            // from the world origin. It is rescaled to the entry speed and used for the dirt
            // debris.
            Vector2 NormalReturnedDir = (Vector2)transform.position - TheHitPoint;
            NormalReturnedDir = NormalReturnedDir.normalized;
            NormalReturnedDir *= OldSpeed;
            if (TheType == WeaponType.Maokly&& other.tag=="Wall") {
                Vector2 Returned = Vector2.zero;
                if (transform.position.x < 0) {
                    Vector3 DirMaokly = transform.position - StartPos;
                    Returned = Vector2.Reflect(DirMaokly, Vector2.right);                   
                } else {
                    Vector3 DirMaokly = transform.position - StartPos;
                    Returned = Vector2.Reflect(DirMaokly, Vector2.left);                    
                }
                FireRig.velocity = Returned*0.6f;
            }
            CameraMovement.Shake(1);
            GameObject Explo = Instantiate(Explossion2, transform.position, Quaternion.identity);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            Destroy(Explo, 2);
            // Objects tagged "Fire" get the explosion but no dirt debris.
            if (other.gameObject.tag != "Fire") {
                GameObject Destroyed = Instantiate(DrtSktermaPrf, transform.position, Quaternion.identity);
                Skterma TheDrt = Destroyed.GetComponent<Skterma>();
                TheDrt.Set(NormalReturnedDir);
            }
            Invoke("ReEnable", 0.1f);
        }
    }
    /// <summary>
    /// Resolves a delayed or area hit on HittedEnemy, chosen by its tag. For Khraba, Shootgun and
    /// seaf, the explosion goes at the target with up to 0.5 units of jitter, while other types
    /// explode at the shot. A Khraba explosion prefab must carry LightningBoltShapeSphereScript,
    /// because Trigger is called on it.
    /// </summary>
    void HitEnemy() {
        // Walls reach this method only through reflected bounces, which already play their own
        // bounce sound, so the destroy sound is skipped for them.
        if (HittedEnemy.tag == "Wall") {
            CameraMovement.Shake(1);
            if (TheType != WeaponType.reflected) {
                EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            }
            GameObject Destroyed = Instantiate(DrtSktermaPrf, transform.position, Quaternion.identity);
            OrgDir = transform.position - StartPos;
            OrgDir = OrgDir.normalized * Random.Range(5, 15);
            Skterma TheDrt = Destroyed.GetComponent<Skterma>();
            TheDrt.Set(OrgDir);
        } else if (HittedEnemy.tag == "Boss") {
            Boss=HittedEnemy.gameObject.GetComponent<Boss>();
            Boss.Hited(transform.position);
            BossHitPos = transform.position;
            GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
            Destroy(Explo, 2);
            if (Boss.MyType == Boss.Types.IceBoss) {
                SktermaOpjBoss = Instantiate(BossIceSktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
            } else if (Boss.MyType == Boss.Types.FireBoss) {
                SktermaOpjBoss = Instantiate(EnemySktermaPrf, BossHitPos + Vector3.up, Quaternion.identity);
            }
            OrgDir = transform.position - StartPos;
            OrgDir = OrgDir.normalized * Random.Range(5, 15);
            Skterma SktTheSkter = SktermaOpjBoss.GetComponent<Skterma>();
            SktTheSkter.Set(OrgDir);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
            // A reflected shot ends as soon as a bounce reaches a boss.
            if (TheType == WeaponType.reflected) {
                Destroy(gameObject);
            }
        } else if (HittedEnemy.tag == "Enemy") {
            CameraMovement.Shake(2);
            Enemy TheEnemy = HittedEnemy.gameObject.GetComponent<Enemy>();
            TheEnemy.Lose();
            if (TheType == WeaponType.Khraba || TheType == WeaponType.Shootgun || TheType == WeaponType.seaf) {
                GameObject Explo = Instantiate(Explossion, HittedEnemy.transform.position + Random.insideUnitSphere*0.5f, Quaternion.identity);
                if (TheType == WeaponType.Khraba) {
                    Explo.GetComponent<LightningBoltShapeSphereScript>().Trigger();
                }
                Destroy(Explo, 3);
            } else {
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
            }

            Manger.AddScore(5);
            // Enemy debris always starts at the shot's position, even when the explosion was
            // placed at the target, and it flies at a random integer speed from 5 to 14.
            GameObject Destroyed = Instantiate(EnemySktermaPrf, transform.position, Quaternion.identity);
            OrgDir = transform.position - StartPos;
            OrgDir = OrgDir.normalized * Random.Range(5, 15);
            Skterma TheDrt = Destroyed.GetComponent<Skterma>();
            TheDrt.Set(OrgDir);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        } else if (HittedEnemy.gameObject.tag == "MovingEnemy") {
            CameraMovement.Shake(2);
            if (HittedEnemy.gameObject.GetComponent<MovingEnemy>()) {
                MovingEnemy TheEnemy = HittedEnemy.gameObject.GetComponent<MovingEnemy>();
                TheEnemy.Lose();
            } else {
                Peramed TheEnemy = HittedEnemy.gameObject.GetComponent<Peramed>();
                TheEnemy.Lose();
            }
            // Area weapons place robot debris and the explosion at the target. Other types place
            // them at the shot.
            if (TheType == WeaponType.Khraba || TheType == WeaponType.Shootgun || TheType == WeaponType.seaf) {
                GameObject Destroyed = Instantiate(RobotSktermaPrf, HittedEnemy.transform.position, Quaternion.identity);
                Vector3 RobotDir = transform.position - StartPos;
                RobotDir = RobotDir.normalized * Random.Range(5, 15);
                Skterma DestroyedRobo = Destroyed.GetComponent<Skterma>();
                DestroyedRobo.Set(RobotDir);
                GameObject Explo = Instantiate(Explossion, HittedEnemy.transform.position + Random.insideUnitSphere * 0.5f, Quaternion.identity);
                if (TheType == WeaponType.Khraba) {
                    if (Explo.GetComponent<LightningBoltShapeSphereScript>()) {
                        print("Founded");
                    }
                    Explo.GetComponent<LightningBoltShapeSphereScript>().Trigger();
                }
                Destroy(Explo, 2);
            } else {
                GameObject Destroyed = Instantiate(RobotSktermaPrf, transform.position, Quaternion.identity);
                Vector3 RobotDir = transform.position - StartPos;
                RobotDir = RobotDir.normalized * Random.Range(5, 15);
                Skterma DestroyedRobo = Destroyed.GetComponent<Skterma>();
                DestroyedRobo.Set(RobotDir);
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
            }

            Manger.AddScore(5);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        } else if (HittedEnemy.gameObject.tag == "Lazer") {
            CameraMovement.Shake(2);
            LazerEnemy TheEnemy = HittedEnemy.gameObject.GetComponent<LazerEnemy>();
            TheEnemy.Lose();
            if (TheType == WeaponType.Khraba || TheType == WeaponType.Shootgun || TheType == WeaponType.seaf) {
                GameObject Explo = Instantiate(Explossion, HittedEnemy.transform.position + Random.insideUnitSphere * 0.5f, Quaternion.identity);
                if (TheType == WeaponType.Khraba) {
                    if (Explo.GetComponent<LightningBoltShapeSphereScript>()) {
                        print("Founded");
                    }
                    Explo.GetComponent<LightningBoltShapeSphereScript>().Trigger();
                }
                Destroy(Explo, 2);
            } else {
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
            }
            Manger.AddScore(5);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        }else if (HittedEnemy.gameObject.tag == "Fire") {
            CameraMovement.Shake(2);
            if (TheType == WeaponType.Khraba || TheType == WeaponType.Shootgun || TheType == WeaponType.seaf) {
                GameObject Explo = Instantiate(Explossion2, HittedEnemy.transform.position + Random.insideUnitSphere * 0.5f, Quaternion.identity);
                if (TheType == WeaponType.Khraba) {
                    if (Explo.GetComponent<LightningBoltShapeSphereScript>()) {
                        print("Founded");
                    }
                    Explo.GetComponent<LightningBoltShapeSphereScript>().Trigger();
                }
                Destroy(Explo, 2);
            } else {
                GameObject Explo = Instantiate(Explossion, transform.position, Quaternion.identity);
                Destroy(Explo, 2);
            }
            Manger.AddScore(5);
            EventManager.Instance.PostEvent("GameFx/Destroy1", EventAction.PlaySound, gameObject);
            EventManager.Instance.PostEvent("GameFx/Destroy2", EventAction.PlaySound, gameObject);
        }
    }
}

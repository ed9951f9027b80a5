/*
 * Runs a level boss that moves up with the player, shoots, aims arm lasers, drops mines and
 * power-ups, takes hits and flees when its hit points reach zero. OnEnable resets state, places
 * the boss above the camera and starts the timers and coroutines. EntryAnim lowers the boss into
 * view and schedules ShootFire, NewLazzer and MineIns. NewLazzer leads through Exp back into
 * EntryAnim, so these attacks repeat as a cycle. CalcVelocity samples the player's vertical speed
 * into Speed, and Update moves the boss with it, scaled by SpeedMultiplayer. Hited animates the
 * health bar through HealthLose and, at zero hits, calls StartEscap, which stops everything and
 * runs Escaping until the object deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Boss : MonoBehaviour
{

    #region Public Var  
    public enum Types { FireBoss, IceBoss }
    /// <summary>
    /// Selects the attack in Exp: IceBoss fires KhrabaFire bolts and hides its launchers during the
    /// wind-up in NewLazzer.
    /// </summary>
    public Types MyType;
    private Animator BossAnim;
    public GameObject LazzerBoomPrf;
    private float Speed;
    /// <summary>
    /// Scales the player-following movement in Update: 0.8 while entering, 1 during combat, 1.5
    /// while escaping.
    /// </summary>
    private float SpeedMultiplayer = 1;
    private player PLayer;
    private int OrgHitPoint;
    public GameObject Fire;
    public Rigidbody2D LazzerFire;
    public Transform[] FirePos;
    public Transform RightArm, LeftArm;
    public GameObject BoomAllPower, ShilldPower;

    public Transform RightLazzerBoomPos, LeftLazzerBoomPos;

    /// <summary>
    /// Rest rotations of the arms; LazerFire eases the arms back to them after each shot.
    /// </summary>
    Vector3 OrgRRot, OrgLRot;
    //Boss Health
    public int Level;
    Manger Manger;
    /// <summary>
    /// OnEnable overwrites this before any hit can arrive.
    /// </summary>
    int HitPoint = 5;
    CameraMovement CameraMovement;
    public GameObject Mine;
    public Transform LazzerNishan;
    public Image BossHealth;
    public Text LevelTXT;
    public Color FullBar, MidBar, EmptyBar;

    public GameObject Khraba;
    GameObject KhR, KhL;


    private void Awake()
    {
        // Read here, before any aiming coroutine has rotated the arms.
        OrgRRot = RightArm.eulerAngles;
        OrgLRot = LeftArm.eulerAngles;
    }

    private void OnEnable()
    {
        CameraMovement = Camera.main.gameObject.GetComponent<CameraMovement>();
        // Bar is the parent frame of the health fill; HealthLose and Hited recolor it together
        // with the fill, so it must be set before the first hit.
        Bar = BossHealth.transform.parent.gameObject.GetComponent<Image>();
        BossAnim = GetComponentInChildren<Animator>();
        PLayer = FindObjectOfType<player>();
        Manger = FindObjectOfType<Manger>();
        print("OnEnable");
        LevelTXT.text = Level.ToString();
        Vector3 NewBpos = Camera.main.transform.position + Vector3.up * 14f;
        NewBpos.z = 0;
        transform.position = NewBpos;
        // Example: Level 2 and Manger.Level 1 give 3 + 4 + 1 = 8 hits.
        HitPoint = 3 + Level * 2 + Manger.Level;
        OrgHitPoint = HitPoint;

        TargetColor = FullBar;
        TargetHleath = 1;
        BossHealth.fillAmount = 1;
        BossHealth.color = FullBar;
        Bar.color = FullBar;

        // Shows the health panel again, since Escaping hid it the last time the boss left.
        BossHealth.transform.parent.parent.gameObject.SetActive(true);
        // The object is reused by toggling it active, so timers and coroutines from a previous
        // appearance are cleared before new ones start.
        CancelInvoke();
        StopAllCoroutines();
        Invoke("closeLazzerFx", 0.05f);
        StartCoroutine(CalcVelocity());
        StartCoroutine(EntryAnim());
        StartCoroutine(LazerFire());
        // MakePowerHelper reschedules itself every 5 seconds, so power-ups keep appearing until
        // StartEscap cancels all invokes.
        Invoke("MakePowerHelper", 5);
    }

    void KhrabaFire()
    {
        Fabric.EventManager.Instance.PostEvent("Weapon/Khraba", Fabric.EventAction.PlaySound,gameObject);
        // LazzerPos comes from NewLazzer: 1 fires only the right bolt, 2 both, 3 only the left.
        // Any other value fires both, with the left bolt parented to its launcher's parent instead
        // of the boss.
        switch (LazzerPos)
        {
            case 1:
                KhR = Instantiate(Khraba, RightLazzerBoomPos.parent.parent.position, Quaternion.identity, transform);
                KhR.GetComponent<KhrabaBolt>().Fire(RightLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                RightLazzerBoomPos.parent.gameObject.SetActive(false);
                break;
            case 2:
                KhR = Instantiate(Khraba, RightLazzerBoomPos.parent.parent.position, Quaternion.identity, transform);
                KhR.GetComponent<KhrabaBolt>().Fire(RightLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                RightLazzerBoomPos.parent.gameObject.SetActive(false);
                KhL = Instantiate(Khraba, LeftLazzerBoomPos.parent.parent.position, Quaternion.identity, transform);
                KhL.GetComponent<KhrabaBolt>().Fire(LeftLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                LeftLazzerBoomPos.parent.gameObject.SetActive(false);
                break;
            case 3:
                KhL = Instantiate(Khraba, LeftLazzerBoomPos.parent.parent.position, Quaternion.identity, transform);
                KhL.GetComponent<KhrabaBolt>().Fire(LeftLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                LeftLazzerBoomPos.parent.gameObject.SetActive(false);
                break;
            default:
                KhR = Instantiate(Khraba, RightLazzerBoomPos.parent.parent.position, Quaternion.identity, transform);
                KhR.GetComponent<KhrabaBolt>().Fire(RightLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                RightLazzerBoomPos.parent.gameObject.SetActive(false);
                KhL = Instantiate(Khraba, LeftLazzerBoomPos.parent.parent.position, Quaternion.identity, LeftLazzerBoomPos.parent);
                KhL.GetComponent<KhrabaBolt>().Fire(LeftLazzerBoomPos.parent.parent.position, LazzerNishan.position);
                LeftLazzerBoomPos.parent.gameObject.SetActive(false);
                break;
        }

        // The explosion prefab is also spawned here at the aim marker, so the ice path in Exp
        // produces it too.
        Instantiate(LazzerBoomPrf, LazzerNishan.position, Quaternion.identity);
    }

    void NewLazzer()
    {
        CancelInvoke("ShootFire");
        BossAnim.SetBool("Open", false);

        // Picks the lane from the player's x. For example, x = 0.5 is above -1.2 but not above
        // 1.2, so the middle lane, 2, is used.
        if (PLayer.transform.position.x > 1.2f)
        {
            BossAnim.SetTrigger("LazzerRight");
            LazzerPos = 1;
        }
        else if (PLayer.transform.position.x > -1.2f)
        {
            LazzerPos = 2;
            BossAnim.SetTrigger("LazzerMid");
        }
        else
        {
            LazzerPos = 3;
            BossAnim.SetTrigger("LazzerLeft");
        }
        Fabric.EventManager.Instance.PostEvent("Boss/Antic", Fabric.EventAction.PlaySound);
        if (MyType == Types.IceBoss)
        {
            RightLazzerBoomPos.parent.gameObject.SetActive(false);
            LeftLazzerBoomPos.parent.gameObject.SetActive(false);
        }
        // Exp fires after a wind-up of 2.92 seconds. ShootFire was cancelled above and stays off
        // until EntryAnim schedules it again.
        Invoke("Exp", 2.92f);
    }

    /// <summary>
    /// Spawns a mine on a random side, 1.5 to 3 units from the centre and 5 units above the boss,
    /// then repeats every 6 seconds. EntryAnim cancels and restarts this chain after each laser.
    /// </summary>
    void MineIns()
    {
        //Mine
        if (Random.value > 0.5f)
            Instantiate(Mine, new Vector3(Random.Range(-1.5f, -3f), transform.position.y + 5f, 0), Quaternion.identity);
        else
            Instantiate(Mine, new Vector3(Random.Range(1.5f, 3f), transform.position.y + 5f, 0), Quaternion.identity);
        Invoke("MineIns", 6);
    }
    public void Exp()
    {
        // Size 3 is the strongest preset in CameraMovement.Shake.
        CameraMovement.Shake(3);
        Fabric.EventManager.Instance.PostEvent("Boss/Lazzer", Fabric.EventAction.PlaySound);
        Fabric.EventManager.Instance.PostEvent("GameFx/ExplossinMiss", Fabric.EventAction.PlaySound, gameObject);
        Fabric.EventManager.Instance.PostEvent("GameFx/Destroy2", Fabric.EventAction.PlaySound, gameObject);
        // The ice boss's bolts spawn their own explosion.
        if (MyType == Types.IceBoss)
            KhrabaFire();
        else
            Instantiate(LazzerBoomPrf, LazzerNishan.position, Quaternion.identity);
        closeLazzerFx();
        // Restarting EntryAnim reopens the boss and schedules the next round of ShootFire,
        // NewLazzer and MineIns.
        StartCoroutine(EntryAnim());

    }

    void closeLazzerFx()
    {
        // Hides the grandparents of the launch points, one level above the launcher objects that
        // KhrabaFire and NewLazzer hide.
        RightLazzerBoomPos.parent.parent.gameObject.SetActive(false);
        LeftLazzerBoomPos.parent.parent.gameObject.SetActive(false);
    }
    void MakePowerHelper()
    {
        // Places two power-ups at a random x within 3.1 of the boss, 6 and 3 units above it.
        PowerPos1 = transform.position + Vector3.up * 6 + Vector3.right * Random.Range(-3.1f, 3.1f);
        PowerPos2 = transform.position + Vector3.up * 3 + Vector3.right * Random.Range(-3.1f, 3.1f);
        Instantiate(BoomAllPower, PowerPos1, Quaternion.identity);
        Instantiate(ShilldPower, PowerPos2, Quaternion.identity);
        Invoke("MakePowerHelper", 5);
    }
    void ShootFire()
    {
        // With ints, Random.Range excludes the upper bound, so j is a valid FirePos index. The
        // same index goes to the animator to pick the shooting pose.
        int j = Random.Range(0, FirePos.Length);
        BossAnim.SetInteger("Fire", j);
        BossAnim.SetTrigger("Shoot");
        Instantiate(Fire, FirePos[j].position, Quaternion.identity);
        // The interval shrinks with Level. Level 0 gives 1 second, Level 2 gives 0.8, and Level 5
        // or more gives 0.5, because Mathf.Lerp clamps its factor.
        float Ntime = Mathf.Lerp(1, 0.5f, Level / 5f);
        Invoke("ShootFire", Ntime);
    }


    IEnumerator LazerFire()
    {
        // The arms' muzzle objects stay hidden until the aim phase ends.
        RightArm.GetChild(1).GetChild(0).gameObject.SetActive(false);
        LeftArm.GetChild(1).GetChild(0).gameObject.SetActive(false);
        // The first cycle waits 15.5 seconds; later cycles wait 6.5.
        if (!FirstLazzer)
        {
            FirstLazzer = true;
            yield return new WaitForSeconds(15.5f);

        }
        else
        {
            yield return new WaitForSeconds(6.5f);
        }
        AimTime = 0;
        AimBackTime = 0;

        while (AimTime < 1.5f)  //Aim
        {
            // Vector3.Angle returns an unsigned angle, so the direction of rotation comes from
            // which side of the arm the player lies on in the arm's local space.
            RAngle = Vector3.Angle(RightArm.up, PLayer.transform.position - RightArm.position);
            LAngle = Vector3.Angle(LeftArm.up, PLayer.transform.position - LeftArm.position);
            RDirRelative = RightArm.InverseTransformPoint(PLayer.transform.position);
            LDirRelative = LeftArm.InverseTransformPoint(PLayer.transform.position);
            TheRAngel = Vector3.zero;
            TheLAngel = Vector3.zero;
            if (RDirRelative.x > 0)
            {
                TheRAngel = new Vector3(0, 0, (RightArm.eulerAngles.z - RAngle) + 90);
            }
            else
            {
                TheRAngel = new Vector3(0, 0, (RightArm.eulerAngles.z + RAngle) + 90);
            }
            if (LDirRelative.x > 0)
            {
                TheLAngel = new Vector3(0, 0, (LeftArm.eulerAngles.z - LAngle) - 90);
            }
            else
            {
                TheLAngel = new Vector3(0, 0, (LeftArm.eulerAngles.z + LAngle) - 90);
            }

            AimTime += Time.deltaTime;
            // The blend factor AimTime / 1.5 reaches 1 on the last pass, so the arms end on the
            // computed target angles.
            RightArm.eulerAngles = Vector3.Lerp(RightArm.eulerAngles, TheRAngel, AimTime / 1.5f);
            LeftArm.eulerAngles = Vector3.Lerp(LeftArm.eulerAngles, TheLAngel, AimTime / 1.5f);
            yield return null;
        }

        RightArm.GetChild(1).GetChild(0).gameObject.SetActive(true);
        LeftArm.GetChild(1).GetChild(0).gameObject.SetActive(true);

        // The shots aim 1.7 units above the player. The directions are fixed before the one-second
        // wait, so the shots go where the player was, not where the player is at release.
        LazzerDirRight = (PLayer.transform.position + Vector3.up * 1.7f - RightArm.GetChild(1).position).normalized;
        LazzerDirLeft = (PLayer.transform.position + Vector3.up * 1.7f - LeftArm.GetChild(1).position).normalized;
        yield return new WaitForSeconds(1);
        Rigidbody2D Lazzer1 = Instantiate(LazzerFire, RightArm.GetChild(1).position, Quaternion.identity);
        Rigidbody2D Lazzer2 = Instantiate(LazzerFire, LeftArm.GetChild(1).position, Quaternion.identity);
        // Each projectile gets a single impulse of 25 along its unit direction.
        Lazzer1.AddForce(LazzerDirRight * 25, ForceMode2D.Impulse);
        Lazzer2.AddForce(LazzerDirLeft * 25, ForceMode2D.Impulse);
        RightArm.GetChild(1).GetChild(0).gameObject.SetActive(false);
        LeftArm.GetChild(1).GetChild(0).gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);

        while (AimBackTime < 1f)   //BackAim
        {

            AimBackTime += Time.deltaTime;
            // Uses the same easing as the aim, over 1 second, back to the rotations saved in
            // Awake.
            RightArm.eulerAngles = Vector3.Lerp(RightArm.eulerAngles, OrgRRot, AimBackTime / 1f);
            LeftArm.eulerAngles = Vector3.Lerp(LeftArm.eulerAngles, OrgLRot, AimBackTime / 1f);
            yield return null;
        }
        yield return new WaitForSeconds(1.5f);
        // Starts a fresh instance instead of looping, so StopAllCoroutines in OnEnable or
        // StartEscap ends the cycle.
        StartCoroutine(LazerFire());
    }


    // Update is called once per frame
    void Update()
    {
        // Movement stops while timeScale is at or below 0.5.
        if (Time.timeScale > 0.5f)
        {


            if (Mathf.Abs(Speed) > 0 && SpeedMultiplayer <= 1)
            {
                // Speed is positive when the player moves down, so -Speed moves the boss in the
                // player's direction. At multiplier 0.8 the boss rises only 80% as fast as a
                // rising player, so it sinks lower on screen.
                transform.Translate(Vector3.up * -Speed * SpeedMultiplayer * Time.deltaTime);

            }
            else if (SpeedMultiplayer == 1 && Mathf.Abs(Speed) > 0)
            {
                transform.Translate(Vector3.up * Speed * SpeedMultiplayer * Time.deltaTime);

            }
            else if (SpeedMultiplayer == 1)
            {
                // When the measured speed is zero at multiplier 1, the boss climbs at a fixed 7
                // units per second.
                StartCoroutine(CalcVelocity());
                transform.Translate(Vector3.up * 7 * SpeedMultiplayer * Time.deltaTime);

            }
            else
            {
                // During the escape, the multiplier of 1.5 gives a fixed climb of 10.5 units per
                // second, regardless of the player.
                transform.Translate(Vector3.up * 7 * SpeedMultiplayer * Time.deltaTime);

            }


        }

    }

    #endregion


    #region Get Hit And Health
    float TargetHleath;
    Color TargetColor;
    Image Bar;

    IEnumerator HealthLose()
    {
        // StillHurt stays true while the bar animates, and Hited reads it to decide whether to
        // restart the animation.
        StillHurt = true;
        // Example: 6 of 8 hits left gives 0.75, which is above 0.5, so the color is halfway
        // between MidBar and FullBar. A value of 0.25 gives halfway between EmptyBar and MidBar.
        TargetHleath = HitPoint / (float)OrgHitPoint;
        BossHealth.color = EmptyBar;
        if (TargetHleath > 0.5)
            TargetColor = Color.Lerp(MidBar, FullBar, (TargetHleath - 0.5f) * 2);
        else
            TargetColor = Color.Lerp(EmptyBar, MidBar, TargetHleath * 2);


        // Fill and color ease at rate 7 per second until within 0.02 of the target, then snap to
        // the exact values.
        while (Mathf.Abs(BossHealth.fillAmount - TargetHleath) > 0.02f)
        {
            BossHealth.color = Color.Lerp(BossHealth.color, TargetColor, 7 * Time.deltaTime);
            Bar.color = BossHealth.color;
            BossHealth.fillAmount = Mathf.Lerp(BossHealth.fillAmount, TargetHleath, 7 * Time.deltaTime);
            yield return null;
        }

        BossHealth.color = TargetColor;
        Bar.color = TargetColor;
        BossHealth.fillAmount = TargetHleath;
        StillHurt = false;

    }


    public void Hited(Vector3 Pos)
    {
        HitPoint--;

        if (!StillHurt)
        {
            // Started by name so that StopCoroutine by name can stop it on the next hit.
            StartCoroutine("HealthLose");

        }
        else
        {
            StopCoroutine("HealthLose");
            // Snaps the fill to the previous target, so the restarted animation begins there
            // instead of at a midway value.
            BossHealth.fillAmount = TargetHleath;
            StartCoroutine("HealthLose");
        }

        // StartEscap stops all coroutines, including the HealthLose just started, so the bar is
        // set to its final state here first.
        if (HitPoint == 0)
        {
            BossHealth.color = TargetColor;
            Bar.color = TargetColor;
            BossHealth.fillAmount = TargetHleath;
            StartEscap();
        }

        // A hit at or to the right of the boss centre plays HitLeft; a hit to the left of it plays
        // HitRight.
        if (Pos.x >= transform.position.x)
        {
            BossAnim.SetTrigger("HitLeft");
        }
        else
        {
            BossAnim.SetTrigger("HitRight");
        }
    }


    #endregion
    #region EintryAndExit

    public void StartEscap()
    {
        CancelInvoke();
        StopAllCoroutines();
        Manger.BossEnd();
        StartCoroutine(Escaping());
        // StopAllCoroutines also ended CalcVelocity, and Update still reads Speed, so CalcVelocity
        // is restarted.
        StartCoroutine(CalcVelocity());
    }
    IEnumerator EntryAnim()
    {
        print("EntryAnim");
        // While the boss is above 82% of the viewport height it moves at multiplier 0.8, so a
        // rising player closes in and the boss descends on screen.
        while (transform.position.y > Camera.main.ViewportToWorldPoint(new Vector3(0, 0.82f)).y)
        {
            SpeedMultiplayer = 0.8f;
            yield return null;
        }

        SpeedMultiplayer = 1;
        BossAnim.SetBool("Open", true);

        print("End Entry");
        // EntryAnim runs again after every laser, so existing timers are cancelled first to keep
        // them from stacking.
        CancelInvoke("ShootFire");
        CancelInvoke("NewLazzer");
        CancelInvoke("MineIns");
        Invoke("ShootFire", 3);
        // Delays shrink with Manger.Level. Level 5 gives 8 seconds until the laser and 6.25 until
        // the mine; level 10 or more gives 6 and 5.5.
        Invoke("NewLazzer", Mathf.Lerp(10, 6, Manger.Level / 10f));
        Invoke("MineIns", Mathf.Lerp(7, 5.5f, Manger.Level / 10f));


    }


    public IEnumerator Escaping()
    {
        print("Escaping");
        BossHealth.transform.parent.parent.gameObject.SetActive(false);

        BossAnim.SetBool("Open", false);
        BossAnim.SetTrigger("Escap");

        // Climbs until 130% of the viewport height, above the top edge, then deactivates; OnEnable
        // restores the health panel hidden above.
        while (transform.position.y < Camera.main.ViewportToWorldPoint(new Vector3(0, 1.3f)).y)
        {
            SpeedMultiplayer = 1.5f;
            yield return null;
        }
        SpeedMultiplayer = 1;
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    //Don't Move In This Variable Zone 
    #region Don't Move In This
    int LazzerPos;

    Vector3 PowerPos1, PowerPos2;

    float RAngle, LAngle;
    Vector3 RDirRelative, LDirRelative, TheRAngel, TheLAngel, LazzerDirRight, LazzerDirLeft;
    float AimTime;
    float AimBackTime;
    bool FirstLazzer;
    //Boss Health
    bool StillHurt;

    #endregion

    IEnumerator CalcVelocity()
    {
        while (Application.isPlaying)
        {
            // Samples y before WaitForEndOfFrame and again after it, so the difference covers one
            // frame's motion.
            PlayerOldY = PLayer.transform.position.y;
            yield return new WaitForEndOfFrame();
            if (Time.deltaTime > 0)
            {
                // Example: if the player rises 0.1 in 0.02 seconds, then (y - (y + 0.1)) / 0.02 =
                // -5.
                Speed = (PlayerOldY - PLayer.transform.position.y) / Time.deltaTime;

            }
            else
            {
                // When deltaTime is zero, a fixed 7 is used instead of dividing.
                Speed = 7;

            }


            Debug.Log("TheSpeed " + Speed);
        }
    }

    float PlayerOldY;

    #endregion

}

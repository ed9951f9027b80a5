/*
 * Fires a tank's shots and handles reloading. Fire clears FireReady, spawns one or more
 * projectiles through ShootFire according to the player's double, triple, multi and snap flags,
 * and then schedules Reload after ReloadTime. ShootFire aims each projectile from the tank toward
 * a target point, gives it an impulse, passes any boss hit along its path to its Shoot component,
 * and destroys it after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class weapon : MonoBehaviour {
    public float ReloadTime;
    public GameObject FirePrfb;
    public float FireSpeed;
    player Tank;
    enum   Type
    {
        Normail,Maokly,Lazer,Khraba,Shootgun,seaf,reflected
    }
    public bool FireReady=true;

    public GameObject ReadyFx;
    Manger Manger;
    public Animator FireAnim;
    Vector2 BossHitPoint;
    Vector2 Dir;
    Vector3 TheAngel;
    Quaternion Angle;

    Shoot Shoot;

    void Start()
    {
        Tank = GetComponent<player>();
        Manger = FindObjectOfType<Manger>();
    }


    public void Fire() {
       
        FireReady = false;
        // ReadyFx stays hidden until Reload shows it again.
        ReadyFx.SetActive(false);


        if (Tank.doubleShoot && !Tank.SnapFireOn && !Tank.MultiFireOn)
        {
            // A double shot without snap or multi fires one projectile from DirHelper, aimed at
            // the point three quarters of the way from RightShoot to DirHelper.
            Vector2 MidPoint = Vector2.Lerp(Tank.RightShoot.position, Tank.DirHelper.position,0.75f);
            ShootFire(Tank.DirHelper.position, MidPoint,0.7f, false);

        }
        else {
            if (Tank.TripleShoot)
            {
                // The centre shot passes 0.7 as its third argument with a triple shot and 2
                // otherwise.
                ShootFire(Tank.DirHelper.position,Tank.DirHelper.position,0.7f, Tank.SnapFireOn);
            }
            else
            {
                ShootFire(Tank.DirHelper.position, Tank.DirHelper.position, 2f, Tank.SnapFireOn);
            }
            if (Tank.MultiFireOn)
            {
                // Multi fire adds shots from both side points. With a triple shot it also adds
                // shots from the points halfway between each side and the centre, and those are
                // never snapped.
                ShootFire(Tank.RightShoot.position,Tank.RightShoot.position,0.7f, Tank.SnapFireOn);
                ShootFire(Tank.LeftShoot.position, Tank.LeftShoot.position, 0.7f, Tank.SnapFireOn);

                if (Tank.TripleShoot)
                {
                    Vector2 MidPoint = Vector2.Lerp(Tank.RightShoot.position, Tank.DirHelper.position, 0.5f);
                    ShootFire(MidPoint, MidPoint, 0.7f, false);

                    Vector2 MidPoint2 = Vector2.Lerp(Tank.LeftShoot.position, Tank.DirHelper.position, 0.5f);
                    ShootFire(MidPoint2, MidPoint2, 0.7f, false);
                }
               

            }
        }

      
        Invoke("Reload", ReloadTime);
    }
    public void Reload() {
        // Cancels every pending invoke on this component, so an early call also drops the
        // scheduled Reload.
        CancelInvoke();
        FireReady = true;
        ReadyFx.SetActive(true);
    }

    void ShootFire(Vector3 InstPos,Vector3 Target,float BallRadius,bool Snap)
    {
        if (FireAnim)
        {
            FireAnim.SetTrigger("Hit");
        }
        // Dir runs from the tank's own position to Target, not from InstPos, so a side shot whose
        // Target equals its spawn point heads outward from the tank.
        Dir = Target - this.transform.position;
        // The projectile's rotation uses only the z angle of Aim.
        TheAngel = new Vector3(0, 0, Tank.Aim.eulerAngles.z);
        Angle = Quaternion.Euler(TheAngel);
        GameObject BulletFire = Instantiate(FirePrfb, InstPos, Angle);
        Rigidbody2D BullF = BulletFire.GetComponent<Rigidbody2D>();

        // test boss hitPoint
        if (Manger.TheBoss.activeSelf || Manger.TheBossIce.activeSelf)
        { 
            // While a boss is active, casts 15 units along Dir from the spawn point, and every hit
            // collider tagged Boss is passed with its hit point to the projectile's Shoot
            // component.
            RaycastHit2D[] hits = Physics2D.RaycastAll(InstPos, Dir, 15);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject.tag == "Boss")
                {
                    print("Boss hit");
                    BossHitPoint = hits[i].point;
                    Shoot = BulletFire.GetComponent<Shoot>();
                    if (Shoot)
                    {
                        Shoot.BossHit(BossHitPoint, hits[i].collider.gameObject);
                    }
                }
            }
        }
        BullF.AddForce(Dir.normalized * FireSpeed, ForceMode2D.Impulse);
        // Snap is set on the Fire component if there is one, otherwise on Shoot.
        if (Snap)
        {
            Fire FireV = BulletFire.GetComponent<Fire>();
            Shoot = BulletFire.GetComponent<Shoot>();
            if (FireV)
            {
                FireV.SnapIt = true;
            }
            else if (Shoot)
            {
                Shoot.SnapIt = true;
            }
        }
        // Each projectile is destroyed 3 s after spawning, whatever it has hit.
        Destroy(BulletFire, 3);
    }
}

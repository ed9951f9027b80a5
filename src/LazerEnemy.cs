/*
 * Controls a laser enemy that sweeps its two beams in turn. Start picks a random side, starts the
 * matching looping coroutine and plays a loop sound. Each coroutine fires the animator triggers
 * and opens and closes the beams through their LazerLight components. Touching the enemy destroys
 * it and makes the player lose. Lose is also public, so projectiles can call it, and it removes
 * the parent object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LazerEnemy : MonoBehaviour {

    public GameObject LeftLazer;
    public GameObject RightLazer;

    public Animator Anim;
    LazerLight RightLight;
    LazerLight LeftLight;
    public GameObject Explossion;
    player Player;
    private Manger Manger;
    // Use this for initialization
    void Start () {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        // Random.Range with integers excludes the upper bound, so D is 0 or 1 with equal chance: 1
        // starts on the right, 0 on the left.
        int D = Random.Range(0, 2);
        if (D == 1) {
            StartCoroutine(LazerLoopR());
        }
        else {
            StartCoroutine(LazerLoopL());
        }
        // The light components are fetched after the coroutine starts. This works because the
        // coroutine waits 0.2 seconds before it first uses them.
        RightLight = RightLazer.GetComponent<LazerLight>();
        LeftLight = LeftLazer.GetComponent<LazerLight>();
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerLoop", Fabric.EventAction.PlaySound, gameObject);
    }

    /// <summary>
    /// One pass opens one side for 1.5 seconds, returns, then opens the other side for 1.5 seconds
    /// and restarts; the waits add up to 3.8 seconds per pass. CLose makes a beam shrink and then
    /// switch itself off, while SetActive(false) hides a beam at once.
    /// </summary>
    IEnumerator LazerLoopR() {
        Anim.SetTrigger("Right");
        yield return new WaitForSeconds(0.2f);
        RightLazer.SetActive(true);
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerOpen", Fabric.EventAction.PlaySound, gameObject);
        LeftLight.CLose();
        yield return new WaitForSeconds(1.5f);
        Anim.SetTrigger("Return");
        yield return new WaitForSeconds(0.1f);
        RightLight.CLose();
        LeftLazer.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        Anim.SetTrigger("Left");
        yield return new WaitForSeconds(0.2f);
        RightLazer.SetActive(false);
        LeftLazer.SetActive(true);
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerOpen", Fabric.EventAction.PlaySound, gameObject);
        yield return new WaitForSeconds(1.5f);
        Anim.SetTrigger("Return");
        yield return new WaitForSeconds(0.1f);
        RightLazer.SetActive(false);
        LeftLight.CLose();
        yield return new WaitForSeconds(0.1f);
        // Starts a fresh copy of the same sequence rather than looping inside this one.
        StartCoroutine(LazerLoopR());
    }

    IEnumerator LazerLoopL() {
      

        Anim.SetTrigger("Left");
        yield return new WaitForSeconds(0.2f);
        LeftLazer.SetActive(true);
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerOpen", Fabric.EventAction.PlaySound, gameObject);
        RightLight.CLose();
        yield return new WaitForSeconds(1.5f);
        Anim.SetTrigger("Return");
        yield return new WaitForSeconds(0.1f);
        LeftLight.CLose();
        RightLazer.SetActive(false);

        yield return new WaitForSeconds(0.1f);
        Anim.SetTrigger("Right");
        yield return new WaitForSeconds(0.2f);
        LeftLazer.SetActive(false);
        RightLazer.SetActive(true);
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerOpen", Fabric.EventAction.PlaySound, gameObject);
        yield return new WaitForSeconds(1.5f);
        Anim.SetTrigger("Return");
        yield return new WaitForSeconds(0.1f);
        LeftLazer.SetActive(false);
        RightLight.CLose();
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(LazerLoopL());
    }


    bool Boomed;
    void OnTriggerStay2D(Collider2D other) {
        // Stay fires on every frame of contact; Boomed makes the explosion and both Lose calls
        // happen once.
        if (other.gameObject != null && other.gameObject.tag == "Player" && !Boomed) {
            Boomed = true;
            Instantiate(Explossion, transform.position, Quaternion.identity);
            Lose();
            Player = other.gameObject.GetComponent<player>();
            Player.Lose(transform.position);
        }
    }

    /// <summary>
    /// Spawns the robot-lose prefab, closes both beams, shows the score popup at this position and
    /// stops the loop sound.
    /// </summary>
    public void Lose() {
        Instantiate(Manger.RobotLosePrfb, transform.position, Quaternion.identity);
        RightLight.CLose();
        LeftLight.CLose();
        Manger.EnemyScoreUI(transform.position);
        // Removal targets the parent, so this component must sit under a parent object.
        Destroy(transform.parent.gameObject, 0.025f);
        Fabric.EventManager.Instance.PostEvent("GameFx/LazerLoop", Fabric.EventAction.StopSound, gameObject);
    }
}

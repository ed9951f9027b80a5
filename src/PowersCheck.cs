/*
 * Gathers every descendant whose name contains PowerHolder, counting them first to size the array
 * and then filling it. If the Manger has a power ready, it places one unlocked power-up at a
 * random holder and clears PowerReady, or places nothing when no powers are unlocked. Otherwise it
 * spawns as many point pickups as there are holders, each at a randomly drawn holder.
 */
using UnityEngine;

public class PowersCheck : MonoBehaviour
{
    private Manger Manger;
    public Transform[] AllHolders;

    void Start()
    {
        Manger = GameObject.Find("Manger").GetComponent<Manger>();

        Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>();
        int CountPowers = 0;
        for (int i = 0; i < allChildren.Length; i++)
        {
            if (allChildren[i].name.Contains("PowerHolder"))
            {
                CountPowers++;
            }
        }
        AllHolders = new Transform[CountPowers];

        int PowerIndex = 0;
        for (int i = 0; i < allChildren.Length; i++)
        {
            if (allChildren[i].name.Contains("PowerHolder"))
            {
                AllHolders[PowerIndex] = allChildren[i];
                PowerIndex++;
            }
        }

        if (Manger.PowerReady)
        {
            if (Manger.PowersUnlock == 0)
            {
                return;
            }
            if (AllHolders.Length > 1)
            {
                // PowerReady is cleared on the first pass, so only one power-up is spawned however
                // many holders exist.
                for (int i = 0; i < AllHolders.Length; i++)
                {
                    if (Manger.PowerReady)
                    {
                        int RandomPos = Random.Range(0, AllHolders.Length);
                        Instantiate(Manger.PowersPrfbs[Random.Range(0, Manger.PowersUnlock)], AllHolders[RandomPos].transform.position, Quaternion.identity);
                        Manger.PowerReady = false;
                    }
                }
            }
            else
            {
                if (Manger.PowerReady)
                {
                    Instantiate(Manger.PowersPrfbs[Random.Range(0, Manger.PowersUnlock)], AllHolders[0].transform.position, Quaternion.identity);
                    Manger.PowerReady = false;
                }
            }
        }
        else
        {
            if (AllHolders.Length > 1)
            {
                for (int i = 0; i < AllHolders.Length; i++)
                {
                    // Holders are drawn with repetition, so one holder can receive several points
                    // while another gets none.
                    int RandomPos = Random.Range(0, AllHolders.Length);
                    Instantiate(Manger.PointPrfb, AllHolders[RandomPos].transform.position, Quaternion.identity);
                }
            }
            else
            {
                Instantiate(Manger.PointPrfb, AllHolders[0].transform.position, Quaternion.identity);
            }
        }
    }
}

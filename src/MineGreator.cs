/*
 * Builds one row of seven evenly spaced columns from StartPos. Two adjacent columns become pickup
 * slots and the other five become mine slots. MinesNum mines go into distinct random mine slots as
 * children of this object. Then, if the shared Manger has a power ready and at least one power
 * unlocked, a single power-up is placed and PowerReady is cleared. Otherwise every pickup slot
 * gets a point pickup.
 */
using System.Collections.Generic;
using UnityEngine;

public class MineGreator : MonoBehaviour
{
    public GameObject MinePrfb;
    public float StartPos = 0f;
    public float Margen;
    public int MinesNum;
    private Manger Manger;
    private List<Vector3> AvailablePosList = new List<Vector3>();
    private List<Vector3> AvailablePowerPosList = new List<Vector3>();

    // Start is called before the first frame update
    void Start()
    {
        float TheStart = StartPos;
        // Integer Range excludes the max, so TheHole is 1–6 and TheHole+1 is at most 7. Both
        // therefore fall inside the loop, giving exactly two pickup slots and five mine slots.
        int TheHole = Random.Range(1, 7);
        for (int i = 1; i < 8; i++)
        {
            if (i == TheHole || i == TheHole + 1)
            {
                // WhichWay sets the vertical offset, and half its size bounds the horizontal
                // scatter. For example, WhichWay 1.6 puts the slot 1.6 above the row and up to 0.8
                // either side of the column.
                float WhichWay = Random.Range(-2f, 2f);
                Vector3 PowerPos = new Vector3(TheStart + Random.Range(-WhichWay * 0.5f, WhichWay * 0.5f), transform.position.y + WhichWay, 0f);
                // Clamps pickup x to ±3.7 so scatter near the edge columns cannot push it farther
                // out.
                if (PowerPos.x > 3.7f)
                {
                    PowerPos.x = 3.7f;
                }
                else if (PowerPos.x < -3.7f)
                {
                    PowerPos.x = -3.7f;
                }
                AvailablePowerPosList.Add(PowerPos);
            }
            else
            {
                Vector3 TheNewPos = new Vector3(TheStart, transform.position.y + Random.Range(-0.25f, 0.25f), 0f);
                AvailablePosList.Add(TheNewPos);
            }
            // Example: StartPos -3 and Margen 1 give columns at x = -3, -2, …, 3.
            TheStart += Margen;
        }

        // Only five mine slots exist, so MinesNum above five would index an empty list.
        for (int i = 0; i < MinesNum; i++)
        {
            int RandomPos = Random.Range(0, AvailablePosList.Count);
            GameObject TheMine = Instantiate(MinePrfb, AvailablePosList[RandomPos], Quaternion.identity);
            // Removing the used slot keeps two mines from sharing a column.
            AvailablePosList.Remove(AvailablePosList[RandomPos]);
            TheMine.transform.SetParent(gameObject.transform);
        }

        Manger = GameObject.Find("Manger").GetComponent<Manger>();
        if (Manger.PowerReady && Manger.PowersUnlock != 0)
        {
            if (AvailablePowerPosList.Count > 1)
            {
                // The list shrinks inside the loop while i grows, so with two slots only one
                // power-up is placed here.
                for (int i = 0; i < AvailablePowerPosList.Count; i++)
                {
                    if (Manger.PowerReady)
                    {
                        int RandomPos = Random.Range(0, AvailablePowerPosList.Count);
                        // Only the first PowersUnlock prefabs can be chosen.
                        Instantiate(Manger.PowersPrfbs[Random.Range(0, Manger.PowersUnlock)], AvailablePowerPosList[RandomPos], Quaternion.identity);
                        AvailablePowerPosList.Remove(AvailablePowerPosList[RandomPos]);
                        Manger.PowerReady = false;
                    }
                }
            }
            else
            {
                if (Manger.PowerReady)
                {
                    Instantiate(Manger.PowersPrfbs[Random.Range(0, Manger.PowersUnlock)], AvailablePowerPosList[0], Quaternion.identity);
                    Manger.PowerReady = false;
                }
            }
        }
        else
        {
            if (AvailablePowerPosList.Count > 1)
            {
                // Runs once per slot and removes one slot each pass, so every pickup slot receives
                // a point.
                for (int i = AvailablePowerPosList.Count; i > 0; i--)
                {
                    int RandomPos = Random.Range(0, AvailablePowerPosList.Count);
                    Instantiate(Manger.PointPrfb, AvailablePowerPosList[RandomPos], Quaternion.identity);
                    AvailablePowerPosList.Remove(AvailablePowerPosList[RandomPos]);
                }
            }
            else
            {
                Instantiate(Manger.PointPrfb, AvailablePowerPosList[0], Quaternion.identity);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

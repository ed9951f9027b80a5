/*
 * Runs the daily reward panel. Start reads the saved day index and next-claim time, and if that
 * time has passed according to UnbiasedTime it lays out each day's tile as past, current or
 * future; otherwise it deactivates its grandparent object. Collect adds the current day's prize to
 * "Points", advances "Day" and sets the next claim 18 hours ahead, while GetDoubleCoins adds the
 * same prize once more after a rewarded video. AskDouble polls once a second until a video is
 * cached and then enables the X2 button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class DailyPrize : MonoBehaviour
{
    public GameObject[] Days;
    public int[] Prizes;
    Transform TheLight;
    Transform TheCoin;
    GameObject TheX2Icon;
    int TheDay;
	DateTime  NextTime;

    HomeManger HomeManger;
    public GameObject CoinsFx;
    public Button X2;
    AdsManger AdsManger;
    public Color HideColor;

    Text PrizeTxt;
    GameObject Light;
    GameObject CoinIcon;
    GameObject DoneIcon;
    public GameObject[] CloseAndOpen;
    public bool StartReward;
    void Start()
    {
        AdsManger = FindObjectOfType<AdsManger>();
        HomeManger= FindObjectOfType<HomeManger>();
        if (!(SaveLoad.GetBool("FirstLog")))
        {

            // On the first run a time in the past is stored, so the reward is available at once.
            SaveLoad.SetString("NextTime", "05/05/2005");
            SaveLoad.SetBool("FirstLog", true);
            
        }
        NextTime = Convert.ToDateTime(SaveLoad.GetString("NextTime"));
        // Day wraps to 0 once it equals Days.Length: with 7 tiles, a saved 7 becomes 0 and the
        // cycle starts again.
        if (SaveLoad.GetInt("Day") == Days.Length)
        {
            SaveLoad.SetInt("Day", 0);
        }
        TheDay = SaveLoad.GetInt("Day");
        if (NextTime < UnbiasedTime.Instance.Now() )
        {
            AskDouble();

            // The CloseAndOpen objects stay off until Collect turns them on.
            Set(false);
            for (int i = 0; i < Days.Length; i++)
            {
                 // Each tile is read by child order: 0 is the prize text, 1 the light, 2 the coin
                 // icon and 3 the done icon; child 5 is the x2 icon, used only for the current
                 // day.
                 PrizeTxt = Days[i].transform.GetChild(0).GetComponent<Text>();
                 Light    = Days[i].transform.GetChild(1).gameObject;
                 CoinIcon = Days[i].transform.GetChild(2).gameObject;
                 DoneIcon = Days[i].transform.GetChild(3).gameObject;
                
                PrizeTxt.text = Prizes[i].ToString();

                // Tiles after today are unlit and not done. Today's tile is lit, and its light and
                // coin transforms are kept for Update and GetDoubleCoins. Earlier tiles are greyed
                // with HideColor and marked done.
                if (i > TheDay)
                {
                    Light.SetActive(false);
                    DoneIcon.SetActive(false);
                }
                else if (i == TheDay)
                {
                    Light.SetActive(true);
                    TheLight = Light.transform;
                    TheCoin = CoinIcon.transform;
                    CoinsFxF();

                    TheX2Icon = Days[i].transform.GetChild(5).gameObject;
                    DoneIcon.SetActive(false);

                }
                else
                {
                    PrizeTxt.color = HideColor;
                    Light.SetActive(false);
                    CoinIcon.GetComponent<Image>().color = HideColor;
                    DoneIcon.SetActive(true);
                }
            }
        }
        else
        {
            transform.parent.parent.gameObject.SetActive(false);
        }

    }

    void Set(bool V )
    {
        for (int i = 0; i < CloseAndOpen.Length; i++)
        {
            CloseAndOpen[i].SetActive(V);
        }
    }
    void Update()
    {
        if (TheLight)
        {
            // Adds deltaTime to the z angle each frame, so the light turns about one degree per
            // second.
            TheLight.eulerAngles = new Vector3(0, 0, TheLight.eulerAngles.z + Time.deltaTime);
        }
    }
    void CoinsFxF()
    {
        // If the effect is already playing, every pending invoke on this component is cancelled,
        // the effect is closed and this method runs again 0.1 s later, so the sound and the 4.5 s
        // timer start afresh.
        if (!CoinsFx.activeSelf)
        {
            CoinsFx.SetActive(true);
            Fabric.EventManager.Instance.PostEvent("Menu/LevelUpCoins");
            Invoke("CloseFx", 4.5f);
        }
        else {
            CancelInvoke();
            CloseFx();
            Invoke("CoinsFxF",0.1f);
        }

    }
    void AskDouble()
    {
        if (AdsManger.isVideoCached())
        {
            StartReward = false;
            X2.interactable = true;
            AnalyticsService.LogEvent("Daily X2 Cashed");
        }
        else
        {
            // Retries every second until a video is cached, with no limit on attempts.
            Invoke("AskDouble", 1);
        }
    }
    public void ShowAds()
    {
        if (AdsManger.isVideoCached())
        {
            X2.interactable = false;
            // StartReward marks that the video was started from this panel; GetDoubleCoins does
            // not read it itself.
            StartReward = true;
            AdsManger.showRewardedVideo();
            AnalyticsService.LogEvent("Daily X2 Clicked");
        }
        else
        {
            AskDouble();
        }

    }
    public void GetDoubleCoins()
    {
        SaveLoad.SetInt("Points", (SaveLoad.GetInt("Points") + Prizes[TheDay]));
        // Moves the light and the coin 94 units left so the x2 icon can show beside them.
        TheLight.localPosition = new Vector3(-94, 0, 0);
        TheCoin.localPosition = new Vector3(-94, 0, 0);
        TheX2Icon.SetActive(true);
        CoinsFxF();
        HomeManger.SetUI();

    }

    public void FinshReward()
    {



    }

    void CloseFx()
    {
        CoinsFx.SetActive(false);
    }
    public void Collect()
    {
        // The prize uses TheDay as read in Start, not the incremented value: with TheDay 2, Day is
        // saved as 3 and Points gains Prizes[2].
        SaveLoad.SetInt("Day", SaveLoad.GetInt("Day") + 1);
        SaveLoad.SetInt("Points", (SaveLoad.GetInt("Points") + Prizes[TheDay]));
      
        NextTime = UnbiasedTime.Instance.Now().AddHours(18);
        // Stored with ToString and read back in Start by Convert.ToDateTime, both using the
        // current culture.
        SaveLoad.SetString("NextTime", NextTime.ToString());

        HomeManger.SetUI();
        Set(true);

    }
}

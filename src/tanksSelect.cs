/*
 * Drives a skin carousel of three panels that move 1610 units per step. index points into
 * tankList, and the centre panel (targetTankInfo) shows that skin's price and preview. The arrow
 * methods shift every panel, move the one pushed past the far side to the other end, start the
 * slide and fade coroutines, and then refresh the centre panel through setTankInformation.
 * Ownership is read from the "Skin"+index saves, or forced in TestMode. PayTankSkin either refuses
 * for lack of Points, buys the skin, or selects it and starts the game through Manger.
 * SelectRandom shows a rewarded video and starts the game with a random unowned skin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class tanksSelect : MonoBehaviour {
    /// <summary>
    /// Order matches the "Skin"+i save keys and SelectedSkin, and each name must equal the name of
    /// a preview object under a panel's child 0/0.
    /// </summary>
    public List<tankSkin> tankList = new List<tankSkin>();
    public float speedMoving = 4f;
    public int index;
    private float x, y, z;
    private Text nameT, priceT;
    public GameObject targetTankInfo;
    /// <summary>
    /// The arrow methods loop over exactly three panels.
    /// </summary>
    public GameObject[] TankInfoPanel = new GameObject[3];
    public Button rightArrow, leftArrow;
    public GameObject PointIcon;
    GameObject lastTargetTank;
    Manger Manger;
    [System.Serializable]
    public class tankSkin {
        public string name;
        public Sprite imgTank;
        public int priceTank;
        public bool Unlocked;
    }
    HomeManger HomeManger;
   public Font EngFont;
   public Image RewordedTank;
   AdsManger AdsManger;
   public GameObject NeedCoinsPop;
	void Start () {
       
	}

    public void OnEnable() {
        
        // References are looked up only when missing, so later enables reuse them.
        if (!Manger) { Manger = GameObject.Find("Manger").GetComponent<Manger>(); }
        if (!HomeManger)
        {
            HomeManger = FindObjectOfType<HomeManger>();
        }
        if (!AdsManger)
        {
            AdsManger = FindObjectOfType<AdsManger>();
        }
       
        // The first enable grants the first two skins, matching setTankInformation, which forces
        // entries 0 and 1 unlocked.
        if (!SaveLoad.GetBool("Skin0"))
        {
            SaveLoad.SetBool("Skin0", true);
            SaveLoad.SetBool("Skin1", true);
        }

        index = 0;
        // The saved selection decides where the carousel opens; the arrow at the matching end is
        // then hidden.
        index = SaveLoad.GetInt("SelectedSkin");

        print("index " + index + "tankList " + tankList.Count);
        leftArrow.gameObject.SetActive(true);
        rightArrow.gameObject.SetActive(true);
        if (index == 0) {
            leftArrow.gameObject.SetActive(false);
        }
        else if (index == tankList.Count-1) {
            rightArrow.gameObject.SetActive(false);
        }
        // If no panel has been centred yet, the first panel is used.
        if (!targetTankInfo) { targetTankInfo = TankInfoPanel[0]; }

        // Fades the centre panel's picture, price and name from transparent to full alpha.
        StartCoroutine(changeColor(targetTankInfo));
        if (targetTankInfo) {
            this.setTankInformation();
            CancelInvoke("FxTankUI");
            // Fire effects are cleared 0.2 s later, after the new preview has been shown.
            Invoke("FxTankUI", 0.2f);
        }
    }

    public void SelectRandom()
    {
       


        RewordSelected = 0;
        AdsManger.showRewardedVideo();
        List<int> LockedTank = new List<int>();
        for (int i = 0; i < tankList.Count; i++) {
            // Ownership is read from the saves, as setTankInformation does, so a skin bought but not
            // shown this session is not offered.
            if (!Manger.TestMode) tankList[i].Unlocked = SaveLoad.GetBool("Skin" + i);
            // Each skin not owned becomes a candidate for the reward.
            if (!tankList[i].Unlocked)
            {
                LockedTank.Add(i);
                print(i + " Added");
            }
        }
        // With every skin owned, the reward is the skin on show.
        if (LockedTank.Count == 0) LockedTank.Add(index);
        // With int arguments Random.Range excludes the upper bound, so r is always a valid
        // position: with locked skins 3 and 5, r is 0 or 1 and the reward is skin 3 or 5.
        int r = UnityEngine.Random.Range(0, LockedTank.Count);
        SaveLoad.SetInt("AdsCount", 0);
       
        RewordedTank.gameObject.SetActive(true);
        RewordedTank.sprite = tankList[LockedTank[r]].imgTank;
        RewordSelected = LockedTank[r];
        // The delay leaves the rewarded skin's image on screen for 0.7 s before the game starts
        // with it.
        Invoke("ContinueReword", 0.7f);
    }
    int RewordSelected;
    void ContinueReword()
    {
        Manger.StartGame(RewordSelected);
    }
    public void RightArrow() {
        index++;
        lastTargetTank = targetTankInfo;
        if (index >= 1 || index <= 4)
            leftArrow.gameObject.SetActive(true);
        // Stops at the last skin; index goes back to it and no panel moves.
        if (index == tankList.Count) {
            rightArrow.gameObject.SetActive(false);
            index = tankList.Count - 1;
        }
        else {
            if (index == tankList.Count - 1)
                rightArrow.gameObject.SetActive(false);
            else
                rightArrow.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++) {
                // Every panel moves 1610 to the left. A panel that would pass -3000 (one at -1610
                // reaches -3220) jumps to 1610 without animating, so the three stay at -1610, 0
                // and 1610.
                x = TankInfoPanel[i].transform.localPosition.x - 1610;
                y = TankInfoPanel[i].transform.localPosition.y;
                z = TankInfoPanel[i].transform.localPosition.z;

                if (x < -3000) {
                    x = 1610;
                    TankInfoPanel[i].transform.localPosition = new Vector3(x, y, z);
                }
                else if (x <= 1 && x >= -1) {
                    targetTankInfo = TankInfoPanel[i];
                    StartCoroutine(translateTargetFunc(new Vector3(x, y, z), TankInfoPanel[i]));


                }
                else {
                    StartCoroutine(translateFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                  
                }
                
            }
            // Runs after the loop so it fills the newly chosen centre panel.
            setTankInformation();
            CancelInvoke("FxTankUI");
            Invoke("FxTankUI", 0.2f);
        }
    }
    public void LeftArrow() {
        index--;
        lastTargetTank = targetTankInfo;
        if (index >= 0 || index < 4)
            rightArrow.gameObject.SetActive(true);
        // Mirrors RightArrow: below 0, index is set back to 0 and no panel moves.
        if (index < 0) {
            leftArrow.gameObject.SetActive(false);
            index = 0;
        }
        else {
            if (index == 0)
                leftArrow.gameObject.SetActive(false);
            else
                leftArrow.gameObject.SetActive(true);
            for (int i = 0; i < 3; i++) {
                float x = TankInfoPanel[i].transform.localPosition.x + 1610;
                float y = TankInfoPanel[i].transform.localPosition.y;
                float z = TankInfoPanel[i].transform.localPosition.z;

                // A panel that would pass 3000 jumps to -1610, keeping the three panels one step
                // apart.
                if (x > 3000) {
                    x = -1610;
                    TankInfoPanel[i].transform.localPosition = new Vector3(x, y, z);
                }
                else if (x <= 1 && x >= -1) {
                    
                    targetTankInfo = TankInfoPanel[i];
                    StartCoroutine(translateTargetFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                   

                }
                else {
                    StartCoroutine(translateFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                    
                }
            }
            setTankInformation();
            CancelInvoke("FxTankUI");
            Invoke("FxTankUI", 0.2f);
        }
    }
    void FxTankUI()
    {
        // Destroys every object tagged Fire in the scene, which removes shots left by the
        // previews.
        GameObject[] allfires = GameObject.FindGameObjectsWithTag("Fire");
        for (int i = 0; i < allfires.Length; i++)
        {
            Destroy(allfires[i]);
        }
        for (int i = 0; i < TankInfoPanel.Length; i++) {

            for (int j = 0; j < TankInfoPanel[i].transform.GetChild(0).GetChild(0).childCount; j++) {
                // Once the game has started, every preview on every panel is hidden and its
                // pending invokes cancelled; before that, only previews on panels other than the
                // centre are.
                if (Manger.StartTheGame) {
                    Transform skin = TankInfoPanel[i].transform.GetChild(0).GetChild(0).GetChild(j);
                    SkinUi ui  = skin.gameObject.GetComponent<SkinUi>();
                    ui.CancelInvoke();
                    skin.gameObject.SetActive(false);

                }
                else if (TankInfoPanel[i]!= targetTankInfo) {

                    Transform skin = TankInfoPanel[i].transform.GetChild(0).GetChild(0).GetChild(j);
                    SkinUi ui = skin.gameObject.GetComponent<SkinUi>();
                    ui.CancelInvoke();
                    skin.gameObject.SetActive(false);
                }

            }
        }
    }
   public void setTankInformation() {
        tankList[0].Unlocked = true;
        tankList[1].Unlocked = true;
        priceT = targetTankInfo.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
            // Only the preview whose object name equals tankList[index].name is shown, and it
            // calls Shoot after 0.6 s; all other previews on the centre panel are hidden.
            for (int i = 0; i < targetTankInfo.transform.GetChild(0).GetChild(0).childCount; i++) {
            Transform b = targetTankInfo.transform.GetChild(0).GetChild(0).GetChild(i);
            if (tankList[index].name == b.gameObject.name) {
                b.gameObject.SetActive(true);
               SkinUi ui = b.gameObject.GetComponent<SkinUi>();
                ui.Invoke("Shoot", 0.6f);
            }
            else {
                b.gameObject.SetActive(false);
            }
        }
        nameT = targetTankInfo.transform.GetChild(2).gameObject.GetComponent<Text>();
        priceT.text = tankList[index].priceTank.ToString();

        if (Manger.TestMode) {
            tankList[index].Unlocked = true;
        }
        else {
            tankList[index].Unlocked = SaveLoad.GetBool("Skin" + index);
        }

        // An owned skin has its price cleared, the pay object (child 1/1) hidden and the paid
        // object (child 1/2) shown; a locked skin shows the reverse.
        if (tankList[index].Unlocked) {
            priceT.text = string.Empty;
            GameObject Pay = targetTankInfo.transform.GetChild(1).GetChild(1).gameObject;
            GameObject Paid = targetTankInfo.transform.GetChild(1).GetChild(2).gameObject;
            Pay.SetActive(false);
            Paid.SetActive(true);
        }
        else {
            GameObject Pay = targetTankInfo.transform.GetChild(1).GetChild(1).gameObject;
            GameObject Paid = targetTankInfo.transform.GetChild(1).GetChild(2).gameObject;
            Pay.SetActive(true);
            Paid.SetActive(false);
        }
    }

    IEnumerator translateTargetFunc(Vector3 targetPos, GameObject tankPanel) {

        Image picture1 = tankPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        Text price1 = tankPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        Text namee1 = tankPanel.transform.GetChild(2).gameObject.GetComponent<Text>();

        float progress = 0.0f;
        // progress grows by deltaTime*speedMoving and is also the Lerp factor from the current
        // position, so the slide eases out and lands once progress reaches 1: at speedMoving 4 and
        // 60 fps that is about 15 frames.
        while (Mathf.Abs(tankPanel.transform.localPosition.x - targetPos.x) > 0.01f) {
            progress += Time.deltaTime * speedMoving;
            tankPanel.transform.localPosition = Vector3.Lerp(tankPanel.transform.localPosition, targetPos, progress);

            // alphaImgChange writes the alpha onto the image before returning it, so both ends of
            // the Lerp keep the image's current RGB and only alpha goes from 0 to 1.
            picture1.color = Color.Lerp(alphaImgChange(picture1, 0f), alphaImgChange(picture1, 1f), progress);
            price1.color = Color.Lerp(alphaChange(price1, 0f), alphaChange(price1, 1f), progress);
            namee1.color = Color.Lerp(alphaChange(namee1, 0f), alphaChange(namee1, 1f), progress);
            // The arrows stay disabled while any panel is moving; the first coroutine to finish
            // enables them again.
            rightArrow.GetComponent<Button>().interactable = false;
            leftArrow.GetComponent<Button>().interactable = false;
            yield return null;
        }
        // After the loop the position and the full alpha are set exactly.
        tankPanel.transform.localPosition = targetPos;
        picture1.color = alphaImgChange(picture1, 1f);
        price1.color = alphaChange(price1, 1f);
        namee1.color = alphaChange(namee1, 1f);

        rightArrow.GetComponent<Button>().interactable = true;
        leftArrow.GetComponent<Button>().interactable = true;
    }
    IEnumerator translateFunc(Vector3 targetPos, GameObject tankLastPanel) {

        
        Image picture2 = tankLastPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        Text price2 = tankLastPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        Text namee2 = tankLastPanel.transform.GetChild(2).gameObject.GetComponent<Text>();

        float progress = 0.0f;
        // Same easing as translateTargetFunc, but the panel fades from alpha 1 to 0.
        while (Mathf.Abs(tankLastPanel.transform.localPosition.x - targetPos.x) > 0.01f) {
            progress += Time.deltaTime * speedMoving;
            tankLastPanel.transform.localPosition = Vector3.Lerp(tankLastPanel.transform.localPosition, targetPos, progress);

            picture2.color = Color.Lerp(alphaImgChange(picture2, 1f), alphaImgChange(picture2, 0f), progress);
            price2.color = Color.Lerp(alphaChange(price2, 1f), alphaChange(price2, 0f), progress);
            namee2.color = Color.Lerp(alphaChange(namee2, 1f), alphaChange(namee2, 0f), progress);
            rightArrow.GetComponent<Button>().interactable = false;
            leftArrow.GetComponent<Button>().interactable = false;
            yield return null;
        }
        tankLastPanel.transform.localPosition = targetPos;
        picture2.color = alphaImgChange(picture2, 0f);
        price2.color = alphaChange(price2, 0f);
        namee2.color = alphaChange(namee2, 0f);

        rightArrow.GetComponent<Button>().interactable = true;
        leftArrow.GetComponent<Button>().interactable = true;
    }
    IEnumerator changeColor(GameObject tankPanel) {
        Image picture = tankPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        Text price = tankPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        Text namee = tankPanel.transform.GetChild(2).gameObject.GetComponent<Text>();
        float progress = 0.0f;
        float target = 1;
        // Ends when the price text's alpha is within 0.01 of 1; Color.Lerp clamps progress above
        // 1.
        while (Mathf.Abs(price.color.a - target) > 0.01f) {
            progress += Time.deltaTime * speedMoving;
            picture.color = Color.Lerp(alphaImgChange(picture, 0f), alphaImgChange(picture, 1f), progress);
            price.color = Color.Lerp(alphaChange(price, 0f), alphaChange(price, 1f), progress);
            namee.color = Color.Lerp(alphaChange(namee, 0f), alphaChange(namee, 1f), progress);
            yield return null;
        }
        picture.color = alphaImgChange(picture, 1f);
        price.color = alphaChange(price, 1f);
        namee.color = alphaChange(namee, 1f);
    }

    public void PayTankSkin() {

        if (Manger.TestMode) {
            CancelInvoke("FxTankUI");
            Invoke("FxTankUI", 0.1f);
            Manger.StartGame(index);
        } else {

            // A locked skin the player can't afford opens NeedCoinsPop and returns before
            // HomeManger.SetUI.
            if (SaveLoad.GetInt("Points") < tankList[index].priceTank && !tankList[index].Unlocked)
            {
                NeedCoinsPop.SetActive(true);
                print("Need More Points");
                return;
            }
            else if (!tankList[index].Unlocked) {
                AnalyticsService.LogEvent("Unlock_Skin_" + index.ToString());
                SaveLoad.SetBool("Skin" + index, true);
                SaveLoad.SetInt("Points", SaveLoad.GetInt("Points") - tankList[index].priceTank);
                Fabric.EventManager.Instance.PostEvent("Menu/Click");
                setTankInformation();
            }
            else {
                // An owned skin is saved as SelectedSkin and the game starts with it.
                string name = "Skin_Selected_" + index.ToString();
                 AnalyticsService.LogEvent(name);
                Fabric.EventManager.Instance.PostEvent("Menu/PopBack");
                SaveLoad.SetInt("SelectedSkin", index);
                CancelInvoke("FxTankUI");
                Invoke("FxTankUI", 0.1f);
                Manger.StartGame(index);

            }
     }

        HomeManger.SetUI();
    }
    Color alphaChange(Text t, float a) {
        // Sets the text's alpha in place and returns the resulting colour with its RGB unchanged.
        Color c = t.color;
        c.a = a;
        t.color = c;
        return t.color;
    }
    Color alphaImgChange(Image i, float a) {
        Color c = i.color;
        c.a = a;
        i.color = c;
        return i.color;
    }

}

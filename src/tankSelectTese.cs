using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class tankSelectTese : MonoBehaviour
{
    [System.Serializable]
    public class tankSkin
    {
        // naming and pricing for all tanks
        public string nameTank;
        /// <summary>
        /// Shown on the centred panel's child 0.
        /// </summary>
        public Sprite imgTank;
        /// <summary>
        /// Shown as plain digits on the price Text.
        /// </summary>
        public int priceTank;
    }
    // list of tanks
    public List<tankSkin> tankList;
    // speed of moving
    public float speedMoving;
    // tank index for naming and pricing
    private int index, count;
    // easing translation variables
    private float x, y, z;
    // naming and pricing for showing in game
    private Text nameT, priceT;
    // picture of tank for showing in game
    private Image pictureI;
    // target TankInfoPanel in after translate 
    public GameObject targetTankInfo;
    // all TankInfoPanels
    public GameObject[] TankInfoPanel;
    // all TankImgs
    public GameObject[] TankImg;
    // right and left arrow 
    public Button rightArrow, leftArrow;

    void Start()
    {
        // first of all, we made target TankInfoPanel for showing it in begin
        // and information of tank
        count = tankList.Count;
        index = 0;
        // The first tank is shown, so there is nothing to the left.
        leftArrow.gameObject.SetActive(false);
        // Panel 0 is treated as the centred one, so it should start at x 0 with the others at
        // ±1610.
        targetTankInfo = TankInfoPanel[0];
        StartCoroutine(changeColor(targetTankInfo)); //Corutine for translate color
        setTankInformation();
    }
    public void RightArrow()
    {
        // for change the index value
        index++;
        // for showing a leftArrow
        if (index >= 1 || index <= 4)
        {
            leftArrow.gameObject.SetActive(true); //Set left button on the screen
        }
        // for index be in the list of tanks
        if (index == tankList.Count)
        {
            // Stepping past the end moves no panel and sets no tank data; index stays on the last tank.
            rightArrow.gameObject.SetActive(false); //Disable the right button 
            index = tankList.Count - 1;
        }
        else
        {
            // for hiding the rightArrow
            if (index == tankList.Count - 1)
            {
                // On the last tank the right arrow hides.
                rightArrow.gameObject.SetActive(false);
            }
            else
            {
                rightArrow.gameObject.SetActive(true);
            }

            // for change the TankInfoPanel
            for (int i = 0; i < 3; i++)
            {
                // changing the x,y,z values of TankInfoPanel
                x = TankInfoPanel[i].transform.localPosition.x - 1610f;
                y = TankInfoPanel[i].transform.localPosition.y;
                z = TankInfoPanel[i].transform.localPosition.z;

                // checking for original position
                if (x < -3000)
                {
                    // A panel pushed past -3000 (-1610 - 1610 = -3220) jumps straight to 1610 with
                    // no animation, so the three panels, 1610 apart, keep cycling.
                    x = 1610f;
                    TankInfoPanel[i].transform.localPosition = new Vector3(x, y, z);
                }
                // checking for target position
                else if (x <= 1 && x >= -1)
                {
                    // define targetTankInfo in game
                    targetTankInfo = TankInfoPanel[i];
                    //Corutine for translate 
                    StartCoroutine(translateTargetFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                }
                // for easing translation
                else
                {

                    // Panels not arriving at the centre slide and fade out.
                    StartCoroutine(translateFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                }


            }
            // set tank information (picture, price, name) based new index
            setTankInformation();
        }
    }
    public void LeftArrow()
    {
        // for change the index value
        index--;
        // for showing a rightArrow
        if (index >= 0 || index < 4)
        {
            rightArrow.gameObject.SetActive(true);
        }

        // for index be in the list of tanks
        if (index < 0)
        {
            // Stepping below 0 is undone and no panel moves.
            leftArrow.gameObject.SetActive(false);
            index = 0;
        }
        else
        {
            // for hiding the leftArrow
            if (index == 0)
            {
                // On the first tank the left arrow hides.
                leftArrow.gameObject.SetActive(false);
            }
            else
            {
                leftArrow.gameObject.SetActive(true);
            }

            // for change the TankInfoPanel
            for (int i = 0; i < 3; i++)
            {
                // changing the x,y,z values of TankInfoPanel
                float x = TankInfoPanel[i].transform.localPosition.x + 1610f;
                float y = TankInfoPanel[i].transform.localPosition.y;
                float z = TankInfoPanel[i].transform.localPosition.z;

                // checking for original position
                if (x > 3000)
                {
                    // Mirror of the right-arrow wrap: 1610 + 1610 = 3220 passes 3000, so this
                    // panel jumps to -1610 without animating.
                    x = -1610f;
                    TankInfoPanel[i].transform.localPosition = new Vector3(x, y, z);
                }
                // checking for target position
                else if (x <= 1 && x >= -1)
                {
                    // define targetTankInfo in game
                    targetTankInfo = TankInfoPanel[i];
                    //Corutine for translate 
                    StartCoroutine(translateTargetFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                }
                // for easing translation
                else
                {

                    StartCoroutine(translateFunc(new Vector3(x, y, z), TankInfoPanel[i]));
                }
            }
            // set tank information (picture, price, name) based new index
            setTankInformation();
        }

    }
    private void setTankInformation()
    {
        //setting information
        pictureI = targetTankInfo.transform.GetChild(0).gameObject.GetComponent<Image>();
        // Every panel must keep this child order: 0 picture Image, 1 price Text on itself or a
        // descendant, 2 name Text.
        priceT = targetTankInfo.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        nameT = targetTankInfo.transform.GetChild(2).gameObject.GetComponent<Text>();
        // overrideSprite changes the shown picture but leaves the Image's own sprite. Index must
        // be within 0..Count-1 here.
        pictureI.overrideSprite = tankList[index].imgTank;
        priceT.text = ((tankList[index].priceTank).ToString());
        nameT.text = tankList[index].nameTank;

    }

    // moves the new target panel into place while fading it in
    IEnumerator translateTargetFunc(Vector3 targetPos, GameObject tankPanel)
    {
        // information of new targetTankInfo 
        var picture1 = tankPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        var price1 = tankPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        var namee1 = tankPanel.transform.GetChild(2).gameObject.GetComponent<Text>();

        float progress = 0;
        // Progress grows each frame, so the panel reaches the target when progress hits 1, after
        // 1/speedMoving seconds (speedMoving 2 gives half a second). With speedMoving at zero or
        // below the loop never ends and the arrows stay non-interactable.
        while (Mathf.Abs(tankPanel.transform.localPosition.x - targetPos.x) > .01f)
        {
            // move by time
            progress += Time.deltaTime * speedMoving;
            // translate
            tankPanel.transform.localPosition = Vector3.Lerp(tankPanel.transform.localPosition, targetPos, progress);
            // translate (movement) to color of target tankInfo UI element
            picture1.color = Color.Lerp(alphaImgChange(picture1, 0), alphaImgChange(picture1, 1), progress);
            // The alpha helpers write into the component before returning, so the lerped value
            // assigned here is what shows. The alpha follows progress, clamped to 0..1.
            price1.color = Color.Lerp(alphaChange(price1, 0), alphaChange(price1, 1), progress);
            namee1.color = Color.Lerp(alphaChange(namee1, 0), alphaChange(namee1, 1), progress);
            // disable the rightArrow and leftArrow 
            rightArrow.GetComponent<Button>().interactable = false;
            // Arrows stay locked while any panel moves and are unlocked when a move coroutine
            // ends.
            leftArrow.GetComponent<Button>().interactable = false;

            // Continue this function at the next frame
            yield return null;
        }
        // assing target position
        tankPanel.transform.localPosition = targetPos;
        // Position and alpha are forced exactly, so the next move starts from a multiple of 1610
        // and the ±1 centre check still matches.
        picture1.color = alphaImgChange(picture1, 1);
        price1.color = alphaChange(price1, 1);
        namee1.color = alphaChange(namee1, 1);
        rightArrow.GetComponent<Button>().interactable = true;
        leftArrow.GetComponent<Button>().interactable = true;
    }
    // moves a panel that is not the target while fading it out
    IEnumerator translateFunc(Vector3 targetPos, GameObject tankLastPanel)
    {
        // information of the panel that is not the target
        var picture2 = tankLastPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        var price2 = tankLastPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        var namee2 = tankLastPanel.transform.GetChild(2).gameObject.GetComponent<Text>();

        float progress = 0;
        while (Mathf.Abs(tankLastPanel.transform.localPosition.x - targetPos.x) > .01f)
        {
            // move by time
            progress += Time.deltaTime * speedMoving;
            // translate
            tankLastPanel.transform.localPosition = Vector3.Lerp(tankLastPanel.transform.localPosition, targetPos, progress);
            // translate (movement) to color of last target tankInfo UI element
            picture2.color = Color.Lerp(alphaImgChange(picture2, 1), alphaImgChange(picture2, 0), progress);
            price2.color = Color.Lerp(alphaChange(price2, 1), alphaChange(price2, 0), progress);
            namee2.color = Color.Lerp(alphaChange(namee2, 1), alphaChange(namee2, 0), progress);
            // disable the rightArrow and leftArrow 
            rightArrow.GetComponent<Button>().interactable = false;
            leftArrow.GetComponent<Button>().interactable = false;
            // Continue this function at the next frame
            yield return null;
        }
        // assing target position
        tankLastPanel.transform.localPosition = targetPos;
        picture2.color = alphaImgChange(picture2, 0);
        price2.color = alphaChange(price2, 0);
        namee2.color = alphaChange(namee2, 0);
        rightArrow.GetComponent<Button>().interactable = true;
        leftArrow.GetComponent<Button>().interactable = true;
    }
    /// <summary>
    /// Fades a panel's picture, price and name in from alpha 0 to 1 without moving it. Start uses
    /// it for the first panel.
    /// </summary>
    IEnumerator changeColor(GameObject tankPanel)
    {
        // information of target TankInfo UI element
        var picture = tankPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        var price = tankPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        var namee = tankPanel.transform.GetChild(2).gameObject.GetComponent<Text>();
        float progress = 0;
        float target = 1;
        // Only the price alpha is tested, since all three parts fade together.
        while (Mathf.Abs(price.color.a - target) > .01f)
        {
            // move by time
            progress += Time.deltaTime * speedMoving;
            // translate (movement) to color of target tankInfo UI element
            picture.color = Color.Lerp(alphaImgChange(picture, 0), alphaImgChange(picture, 1), progress);
            price.color = Color.Lerp(alphaChange(price, 0), alphaChange(price, 1), progress);
            namee.color = Color.Lerp(alphaChange(namee, 0), alphaChange(namee, 1), progress);

            // Continue this function at the next frame
            yield return null;
        }
        // assing new colors
        picture.color = alphaImgChange(picture, 1);
        price.color = alphaChange(price, 1);
        namee.color = alphaChange(namee, 1);
    }
    /// <summary>
    /// Fades a panel's picture, price and name out from 1 to 0 without moving it.
    /// </summary>
    IEnumerator changeNoColor(GameObject tankPanel)
    {
        // information of NEW target TankInfo UI element
        var picture = tankPanel.transform.GetChild(0).gameObject.GetComponent<Image>();
        var price = tankPanel.transform.GetChild(1).gameObject.GetComponentInChildren<Text>();
        var namee = tankPanel.transform.GetChild(2).gameObject.GetComponent<Text>();
        float progress = 0;
        float target = 0;
        while (Mathf.Abs(price.color.a - target) > .01f)
        {
            // move by time
            progress += Time.deltaTime * speedMoving;
            // translate (movement) to color of target tankInfo UI element
            picture.color = Color.Lerp(alphaImgChange(picture, 1), alphaImgChange(picture, 0), progress);
            price.color = Color.Lerp(alphaChange(price, 1), alphaChange(price, 0), progress);
            namee.color = Color.Lerp(alphaChange(namee, 1), alphaChange(namee, 0), progress);

            // Continue this function at the next frame
            yield return null;
        }
        // assing new colors
        picture.color = alphaImgChange(picture, 0);
        price.color = alphaChange(price, 0);
        namee.color = alphaChange(namee, 0);
    }
    // sets the alpha of a Text component and returns its new color
    Color alphaChange(Text t, float a)
    {
        // same color, new alpha
        var light = t.color;
        // Only alpha changes. The colour is written back to the Text as well as returned.
        light.a = a;
        t.color = light;
        return t.color;
    }
    // sets the alpha of an Image component and returns its new color
    Color alphaImgChange(Image i, float a)
    {
        // same color, new alpha
        var light = i.color;
        // Only alpha changes. The colour is written back to the Image as well as returned.
        light.a = a;
        i.color = light;
        return i.color;
    }
}

/*
 * Handles a one-time redeem code. A text field stores the input through CodeString, ExcudeCode
 * submits it, and FinshEnterCode compares it, ignoring case, against the configured list. A match
 * adds that entry's prize to the saved Points and refreshes the home UI. It then shows the success
 * panel, plays a coin effect and saves a Redeem flag that blocks any later attempt.
 */
using System.Collections.Generic;
using UnityEngine;
using Fabric;
using UnityEngine.UI;

public class RedeemSystem : MonoBehaviour
{

    public GameObject Success , Failed , EneterCode;
    public List<RedeemCode> Redeem = new List<RedeemCode>();

    HomeManger HomeManger;

    public Button GetCodeButton;
    public Button RedeemCodeButton;

    public GameObject CoinsFx;

    public string TheCode;

    // Use this for initialization
    void Start ()
    {
        // HomeManger is looked up only here, so Start must run before a matching code is
        // processed.
        HomeManger = FindObjectOfType<HomeManger>();
    }
	
	public void FinshEnterCode (string Code)
    {

        // Once the saved Redeem flag is set, both buttons are disabled and the panel closes
        // without checking the code.
        if(SaveLoad.GetBool("Redeem"))
        {
            GetCodeButton.interactable = false;
            RedeemCodeButton.interactable = false;

            gameObject.SetActive(false);
            return;
        }
        bool FinshCode = false;
        int CodeId = -1;
        // The first entry that matches when case is ignored wins; for example, the input "abc"
        // matches an entry "ABC".
        for (int i = 0; i < Redeem.Count; i++)
        {
            if (Redeem[i].Code.ToLower() == Code.ToLower())
            {
                FinshCode = true;
                CodeId = i;
                break;
            }
        }
        if (FinshCode)
        {
            SaveLoad.SetInt("Points" , SaveLoad.GetInt("Points") + Redeem[CodeId].Prize);
            HomeManger.SetUI();

            EneterCode.SetActive(false);
            Failed.SetActive(false);

            GetCodeButton.interactable = false;
            RedeemCodeButton.interactable = false;

            Success.SetActive(true);

            CoinsFxF();

            SaveLoad.SetBool("Redeem", true);

            gameObject.SetActive(false);
        }
        else if (!FinshCode)
        {
            print("Wrong");
            EneterCode.SetActive(false);
            Failed.SetActive(true);
        }
    }
    void CoinsFxF()
    {
        if (!CoinsFx.activeSelf)
        {
            CoinsFx.SetActive(true);
            EventManager.Instance.PostEvent("Menu/LevelUpCoins", EventAction.PlaySound);
            Invoke("CloseFx", 3.5f);

        }
        else
        {
            // If the effect is already showing, pending invokes are cancelled and it is hidden. It
            // restarts 0.1 seconds later, so the sound and the 3.5-second close timer begin
            // afresh.
            CancelInvoke();
            CloseFx();
            Invoke("CoinsFxF", 0.1f);
        }
    }

    public void CodeString(string cd)
    {
        TheCode = cd;
    }

    void CloseFx()
    {
        CoinsFx.SetActive(false);
    }

    [System.Serializable]
    public class RedeemCode
    {
        public string Code;
        public int Prize;
    }

    public void ExcudeCode()
    {
        FinshEnterCode(TheCode);
    }
}

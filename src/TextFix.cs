/*
 * Reshapes UI text with ArabicFix, once on start for this object's Text if it has one, and on
 * demand through Fix for any given Text.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using ArabicSupport.Extra.FaExtended;


public class TextFix : MonoBehaviour {


	Text ArabicText;
	// Use this for initialization
	void Start () {
		
		ArabicText = gameObject.GetComponent<Text>();		
		
		if(ArabicText != null)
		{
			ArabicText.text=ArabicFix.Fix(ArabicText.text);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void Fix (Text t) {

		// Logs the text before and after reshaping.
		print ("texttt out" + t.text);
		if (t.text != null) {


			t.text = ArabicFix.Fix (t.text);
			print ("text in"+t.text);


		}
	}
		
	}

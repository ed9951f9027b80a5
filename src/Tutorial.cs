/*
 * Runs once on Awake: shows DailyPrizePlane if the saved next-prize time is earlier than
 * UnbiasedTime's current time, then destroys its own object.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public GameObject TutGrop;

	public GameObject Home;

	System.DateTime NextTime;

	public GameObject DailyPrizePlane;
	// Use this for initialization
	void Awake () {

		

		if ( ! SaveLoad.GetBool ("FirstLog")){
			
			// Seeded on first launch so the parse below has a saved string to read.
			SaveLoad.SetString ("NextTime" , "05/05/2005");


			SaveLoad.SetBool ("FirstLog" , true);

		}
		
		
		NextTime = System.Convert.ToDateTime (SaveLoad.GetString ("NextTime"));
		
		if (NextTime < UnbiasedTime.Instance.Now ()) {

			DailyPrizePlane.SetActive (true);
			

			
		}else {
			

			print ("ComeBack Tomoro!");
		}

		Destroy (gameObject);

	}
	





}

/*
 * Startup flow. New users, with FirstStartup unset, get the language picker. Returning users see a
 * random hint and the name panel, then Game1 loads after 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
    public GameObject LanguagePop;
    public GameObject NamePop;
    public GameObject Hint1;
    public GameObject Hint2;
	// Use this for initialization
	void Start () {
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        if(!SaveLoad.GetBool("FirstStartup")) {// New user
            LanguagePop.SetActive(true);
            SaveLoad.SetBool("ShowControl", true);
        }
        else {
            // Random.value lies between 0 and 1, so each hint shows about half the time.
            if (Random.value > 0.5f) {
                Hint1.SetActive(true);
            }
            else {
                Hint2.SetActive(true);
            }
            NamePop.SetActive(true);
            Invoke("GoGame", 0.2f);

        }
	}
    void GoGame() {
        SceneManager.LoadScene("Game1");
    }
    public void SelectLanguge(bool Ar) {
        // Stores English as the opposite of the Arabic choice and marks first startup done, so the
        // picker is skipped next time. Game1 then loads after 0.5 seconds.
        SaveLoad.SetBool("Eng", !Ar);
        if (Ar) { AnalyticsService.LogEvent("Languge Ar"); }
        else { AnalyticsService.LogEvent("Languge Eng"); }
        SaveLoad.SetBool("FirstStartup", true);
        NamePop.SetActive(true);
        Invoke("GoGame", 0.5f);
    }
}

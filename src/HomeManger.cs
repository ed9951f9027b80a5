/*
 * Runs the home screen. Awake shows the banner ad, finds the scene's Manger, enables the
 * Android-only redeem button and applies the saved mute flags. Start fills the level, points and
 * high score labels from saved values. Public methods serve the buttons: start the Game1 scene,
 * open a store page, quit, share a screenshot with the high score, and fill the game-over labels.
 * SaveLoad keys are the state shared with the rest of the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class HomeManger : MonoBehaviour {
    public Image MyPic;
    public Text highScore;
    public Text PlayerName;
    public Text level;
    public Text point;
    public RectTransform LevelFiller;
    public Text HScoreGO;
    public Text scoreGO;
    public Text pointGO;
    public Text levelProgressGO;

    Texture2D texture;
    Sprite SpritePic;

    AdsManger AdsManger;
    Manger Manger;

    public Button Redeem;
    public NativeShare NativeShare;
    void Awake() {

        AdsManger = FindObjectOfType<AdsManger>();
        AdsManger.showBanner();
        Manger = GameObject.Find("Manger").GetComponent<Manger>();

        if (Application.platform == RuntimePlatform.Android) {
            Redeem.gameObject.SetActive(true);
            // The button stays visible but becomes non-interactable once the saved "Redeem" flag
            // is true.
            Redeem.interactable = !SaveLoad.GetBool("Redeem");
        }
        // Mute choices are reapplied each time this screen wakes, by posting the audio volume
        // events for sound and for music.
        if (SaveLoad.GetBool("SoundMute"))
            Fabric.EventManager.Instance.PostEvent("GameFx/Mute", Fabric.EventAction.SetVolume);
        if (SaveLoad.GetBool("MusicMute"))
            Fabric.EventManager.Instance.PostEvent("Music/Mute", Fabric.EventAction.SetVolume);

    }

    public void SoundStart(string Name) {
        Fabric.EventManager.Instance.PostEvent(Name);
    }
    void Start () {
       SetUI();
       Invoke("SetProfile", 0.1f);
    }
    public void Play() {
        SceneManager.LoadScene("Game1");
    }
    void SetProfile() {
    }
    public void SetUI() {
        // In TestMode the labels keep whatever text they were given in the scene.
        if (!Manger.TestMode) {
            level.text = "x " + (SaveLoad.GetInt("Level"));
            point.text = SaveLoad.GetInt("Points").ToString();
            highScore.text = SaveLoad.GetInt("HighScore").ToString();
            // The width is 25 plus 341 per whole level of progress. Example: LevelProgress 0.5 gives
            // 25 + 170.5 = 195.5.
            LevelFiller.sizeDelta = new Vector2(25 + SaveLoad.GetFloat("LevelProgress") * 341, LevelFiller.sizeDelta.y);
        }
    }
    void SetThePic() {
        
    }

    string MoreGameLink = string.Empty;
    public void MoreGames() {
        // iOS and macOS players get the first store page; every other platform gets the second.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            MoreGameLink = "https://apps.example/developer/sample-studio";
        } else {
            MoreGameLink = "https://store.example/developer?id=Sample%20Studio&hl=en";
        }
        Application.OpenURL(MoreGameLink);
    }

    public void GameOver() {
        if (!Manger.TestMode) {
            // The comparison uses >=, so the saved high score is raised before the labels are
            // filled. The point and progress labels show values saved elsewhere under "pointPlus"
            // and "levelProgressPlus".
            if (SaveLoad.GetInt("Score") >= SaveLoad.GetInt("HighScore")) {
                SaveLoad.SetInt("HighScore", SaveLoad.GetInt("Score"));
            }
            HScoreGO.text = SaveLoad.GetInt("HighScore").ToString();
            scoreGO.text = SaveLoad.GetInt("Score").ToString();
            pointGO.text = SaveLoad.GetInt("pointPlus").ToString();
            levelProgressGO.text = SaveLoad.GetInt("levelProgressPlus").ToString();
        }
    }
    public void QuitGame() {
        Application.Quit();
    }

    string message;
    public void ShareIt() {// Language:English/Arabic
        // A false "Eng" flag selects the non-English message; both versions include the saved high
        // score.
        if (!SaveLoad.GetBool("Eng")) {
            message = "حصلت على " + SaveLoad.GetInt("HighScore") + " في #KingOfTanks \n https://share.example/kingoftanks";
        } else {
            message = "I've Scored " + SaveLoad.GetInt("HighScore") + " in #KingOfTanks \n https://share.example/kingoftanks";
        }
        NativeShare.ShareScreenshotWithText(message);
    }
}

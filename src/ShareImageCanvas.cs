/*
 * Shares a screenshot with a high-score message. ButtonShare builds the message from the saved
 * HighScore in one of two languages, chosen by the Eng flag. It then starts ShareScreenshot unless
 * one is already running. The coroutine waits for the end of the frame and captures the screen as
 * a PNG. It writes the PNG to persistent storage under a timestamped name and, on an Android
 * device, sends it through a share intent.
 */
using System.IO;
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShareImageCanvas : MonoBehaviour
{

    /// <summary>
    /// Set for the whole coroutine and cleared at its end, so repeated taps don't start overlapping
    /// captures.
    /// </summary>
    bool isProcessing;

    public GameObject[] Hide;

    string message;

    public GameObject TheBest;
    public Text BestScore;

    public void ButtonShare()
    {
        if (!SaveLoad.GetBool("Eng"))
        {
            message = "\u062D\u0635\u0644\u062A \u0639\u0644\u0649 " + SaveLoad.GetInt("HighScore") + " \u0641\u064A  #KingOfTanks";
        }
        else
        {
            message = "I've Scored " + SaveLoad.GetInt("HighScore") + " in #KingOfTanks";
        }
        // The message is rebuilt even while a share is in progress, so a running coroutine picks
        // up the newest text when it builds the intent.
        if (!isProcessing)
        {
            StartCoroutine(ShareScreenshot());
        }
    }

    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;

        

        // ReadPixels must run after rendering has finished, so the coroutine waits for the end of
        // the frame before reading the screen.
        yield return new WaitForEndOfFrame();

        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        Destroy(screenTexture);

        // The name is precise only to the second, so two captures within the same second write to
        // the same file.
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);
        if (!Application.isEditor && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), string.Empty + message);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
            // This second setType replaces the text/plain type set above, so the intent goes out
            // as image/png.
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
            AnalyticsService.LogEvent("Share On Twitter");
        }
        isProcessing = false;
    }
}

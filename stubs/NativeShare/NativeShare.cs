// Stand-in for the NativeShare share sheet: saves the screenshot PNG under persistentDataPath and logs
// the text; the share sheet itself is the device's.
using System.IO;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
        var shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        string path = Path.Combine(Application.persistentDataPath, "Screenshot.png");
        File.WriteAllBytes(path, shot.EncodeToPNG());
        Debug.Log("Share " + path + " with text: " + text);
    }
}

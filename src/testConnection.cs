/*
 * At start, makes a blocking web request and stores in "Loged" whether the reply looks valid. An
 * empty reply, from a failed request or a non-2xx status, gives false. A reply whose first
 * characters lack the expected marker also gives false, and any other reply gives true.
 */
using UnityEngine;
using System.Net;
using System.IO;

public class testConnection : MonoBehaviour {

	// Use this for initialization
	void Start () {
        string Html = GetHtmlFromUri("http://google.com");
        if (Html == string.Empty)
        {
            // bad internet
            SaveLoad.SetBool("Loged", false);
            print("No Connection");
        }
        else if (!Html.Contains("schema.org/WebPage"))
        {
            // router problem
            SaveLoad.SetBool("Loged", false);
            print("Slow Connection");
        }
        else
        {
            // good
            SaveLoad.SetBool("Loged", true);
            print("Good Connection");
        }
      

	}
    /// <summary>
    /// Returns up to the first 80 characters of a 2xx response body, or an empty string on any
    /// other status or any exception. The request runs synchronously, so Start waits for it.
    /// </summary>
    public static string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Statuses 200 through 298 count as success.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        // All 80 slots are appended even if Read filled fewer, so a short body
                        // leaves trailing '\0' characters.
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return "";
        }
        return html;
    }   
  
}

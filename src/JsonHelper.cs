using UnityEngine;

public class JsonHelper : MonoBehaviour {
    /// <summary>
    /// Gets the json array.
    /// fix json format to be readable by JsonUtility and mix it up in one json array
    /// </summary>
    /// <returns>The json array.</returns>
    /// <param name="json">Json.</param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
    public static T[] getJsonArray<T>(string json) {
        // JsonUtility cannot parse a top-level array, so the array is wrapped under the field name
        // "array". Example: "[1,2]" becomes { "array": [1,2]}.
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [System.Serializable]
    private class Wrapper<T> {
        public T[] array;
    }

}

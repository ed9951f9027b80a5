using UnityEngine;

/// <summary>
/// Switches the screen groups: of its children, only the one named after the current scene is shown.
/// </summary>
public class SetTheScene : MonoBehaviour {

    public string SceneName = "Home";

    void Awake () {
        changeScene(SceneName);
    }

    public void changeScene(string Name) {
        SceneName = Name;
        foreach (Transform Group in transform) {
            Group.gameObject.SetActive(Group.name == Name);
        }
    }
}

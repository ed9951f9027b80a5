using UnityEngine;

/// <summary>
/// The track's side walls. While enabled they follow the camera's height. Child group i holds edge
/// style i: 0 normal, 1 fire boss, 2 ice boss.
/// </summary>
public class EdgeMovment : MonoBehaviour {

    public GameObject[] Edges;
    Transform TheCamera;

    void Awake () {
        TheCamera = Camera.main.transform;
    }

    void Update () {
        transform.position = new Vector3(transform.position.x, TheCamera.position.y, transform.position.z);
    }

    public void StartChanging(int Style) {
        for (int i = 0; i < Edges.Length; i++) {
            Edges[i].SetActive(i == Style);
        }
    }

    public void Reset() {
        StartChanging(0);
    }
}

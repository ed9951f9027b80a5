/*
 * Moves the bolt's start and target transforms to the given points, then triggers the lightning
 * between them.
 */
using DigitalRuby.ThunderAndLightning;
using UnityEngine;

public class KhrabaBolt : MonoBehaviour {
    public LightningBoltPrefabScript Bolt;
    public Transform StartOpj;
    public Transform TargetOpj;

    public void Fire(Vector3 StartPos,Vector3 TargetPos) {
        StartOpj.position = StartPos;
        TargetOpj.position = TargetPos;
        Bolt.Trigger();
    }
}

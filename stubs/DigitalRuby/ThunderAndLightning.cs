// Stand-in for the DigitalRuby ThunderAndLightning renderer: a triggered bolt is only logged.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScript : MonoBehaviour
    {
        public void Trigger() => Debug.Log("Lightning bolt from " + name);
    }

    public class LightningBoltShapeSphereScript : MonoBehaviour
    {
        public void Trigger() => Debug.Log("Lightning sphere at " + transform.position);
    }
}

namespace DigitalRuby.Tween { }

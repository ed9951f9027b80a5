// Stand-in for the Standard Assets camera image effects: components to switch on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class CameraMotionBlur : MonoBehaviour { }
    public class MotionBlur : MonoBehaviour { }
}

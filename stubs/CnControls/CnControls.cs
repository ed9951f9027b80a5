// Stand-in for the CnControls on-screen joystick: while the pointer is held, the joystick's axis is
// the drag from the press point over MovementRange, clamped to -1..1; released, it is 0.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        public float MovementRange = 50f;
        public bool Hidden;
        Vector3 pressPoint;
        int pressFrame = -1;

        internal float Horizontal()
        {
            if (Input.GetMouseButtonDown(0) && pressFrame != Time.frameCount)
            {
                pressFrame = Time.frameCount;
                pressPoint = Input.mousePosition;
            }
            if (!Input.GetMouseButton(0)) return 0f;
            return Mathf.Clamp((Input.mousePosition.x - pressPoint.x) / MovementRange, -1f, 1f);
        }

        void Update() { Horizontal(); }
    }

    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            SimpleJoystick joystick = Object.FindObjectOfType<SimpleJoystick>();
            return axisName == "Horizontal" && joystick ? joystick.Horizontal() : 0f;
        }
    }
}

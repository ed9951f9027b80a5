/*
 * Sets up an on-screen joystick when enabled, choosing one of two layouts from the saved
 * "ShowControl" flag. When shown, the joystick is visible with a movement range of 300, the
 * control is 522 high and every child image takes ShowColor; when hidden, the range is 250, the
 * height 1400 and the images take HideColor.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;
public class Control : MonoBehaviour {
    bool Hide;
    RectTransform Cont;
    Image[] AllImages;
    public Color HideColor;
    public Color ShowColor;
    SimpleJoystick Joystick;
    void OnEnable () {
        // Hide is the inverse of the saved flag, so a false ShowControl value gives the hidden
        // layout.
        Hide = !SaveLoad.GetBool("ShowControl");
        Joystick = GetComponent<SimpleJoystick>();
       Cont= GetComponent<RectTransform>();
        AllImages = GetComponentsInChildren<Image>();
        if (!Hide)
        {
            Joystick.Hidden = false;
            Joystick.MovementRange = 300;
            // Only the height is set; the width already on the RectTransform is kept.
            Cont.sizeDelta = new Vector2(Cont.sizeDelta.x, 522);

            for (int i = 0; i < AllImages.Length; i++)
            {
                AllImages[i].color = ShowColor;
            }
        }
        else
        {
            Joystick.Hidden = true;
            Joystick.MovementRange = 250;
            Cont.sizeDelta = new Vector2(Cont.sizeDelta.x, 1400);
            for (int i = 0; i < AllImages.Length; i++)
            {
                AllImages[i].color = HideColor;
            }
        }
       
	
	}
	

}

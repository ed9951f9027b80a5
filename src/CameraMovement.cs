/*
 * Moves the camera to follow a target vertically, holding x at 0 and z at -10, and adds a decaying
 * shake. Update does nothing until StartCameraMovement sets a target and enables movement. Shake
 * sets intensity and decay presets, and Update uses them up frame by frame.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{

    public Transform target;
    public float RangeX;
    public float dampTime = 0.15f;
    private Vector3 velocity = Vector3.zero;
    Vector3 originPosition;
    Quaternion originRotation;
    public float shake_decay;
    public float shake_intensity;

    bool Movment;
    player ThePlayer;
    Vector3 delta;
    float VFloat;
    /// <summary>
    /// The viewport height at which the target is held; the normal follow uses 0.25.
    /// </summary>
    float Increazing = 0.2f;
    public void StartCameraMovement(Transform Target)
    {
        target = Target;
        Movment = true;
        ThePlayer = Target.gameObject.GetComponent<player>();
    }
    // Update is called once per frame
    void Update()
    {
        if (target && Movment)
        {
            // While the player's speed power is on, the hold point eases up toward 40% of the
            // screen height. Afterwards it eases back toward 0.25 at a faster rate.
            if (ThePlayer.SpeedPowerOn)
            {
                Increazing = Mathf.Lerp(Increazing, 0.4f, Time.deltaTime * 0.5f);

                // delta is the world offset from the hold point to the target. Adding it to the
                // camera position moves that point onto the target.
                delta = target.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, Increazing, 0));
            }
            else if (Increazing > 0.2f)
            {
                Increazing = Mathf.Lerp(Increazing, 0.25f, Time.deltaTime * 2);
                delta = target.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, Increazing, 0));
            }
            else
            {
                delta = target.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.25f, 0));
            }

            if (shake_intensity > 0)
            {
                Vector3 NewPos = transform.position + delta;
                NewPos.z = -10;
                NewPos.x = 0;
                originPosition = Vector3.SmoothDamp(transform.position, NewPos, ref velocity, dampTime);
                // The shake offsets the position randomly within shake_intensity and jitters the
                // rotation components around the rotation saved in Shake.
                Vector3 P = originPosition + Random.insideUnitSphere * shake_intensity;
                P.z = -10;
                transform.position = P;
                transform.rotation = new Quaternion(
            originRotation.x + Random.Range(-shake_intensity, shake_intensity) * .2f,
            originRotation.y + Random.Range(-shake_intensity, shake_intensity) * .2f,
            originRotation.z + Random.Range(-shake_intensity, shake_intensity) * .2f,
            originRotation.w + Random.Range(-shake_intensity, shake_intensity) * .2f);
                // Decay happens per frame. Size 3 lasts 20 frames (0.06 reduced by 0.003 each
                // frame); size 0 lasts three frames.
                shake_intensity -= shake_decay;
            }
            else
            {
                Vector3 NewPos = transform.position + delta;
                NewPos.z = -10;
                NewPos.x = 0;
                if (transform.eulerAngles != Vector3.zero)
                {
                    // Clears any rotation left over from the shake.
                    transform.eulerAngles = new Vector3(0, 0, 0);                   
                }
                transform.position = Vector3.SmoothDamp(transform.position, NewPos, ref velocity, dampTime);
            }
        }
    }
    public void Shake(int Size)
    {
        originRotation = transform.rotation;

        // Sizes other than 0 to 3 leave the current intensity and decay unchanged.
        switch (Size)
        {
            case 0:
                shake_intensity = 0.015f;
                shake_decay = 0.006f;
                break;
            case 1:
                shake_intensity = 0.025f;
                shake_decay = 0.0032f;
                break;
            case 2:
                shake_intensity = 0.04f;
                shake_decay = 0.0031f;
                break;
            case 3:
                shake_intensity = 0.06f;
                shake_decay = 0.003f;
                break;
            default:
                break;
        }
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Easy camera shaker. Just attach this component to a camera that you want to be able to shake,
/// then call Shake() whenever you want to set it shaking.
/// </summary>
public class EzShakeCamera : MonoBehaviour
{
    float w;
    Vector3 originalPosition;
    float PositionShake = 2;

    static EzShakeCamera CameraShake;
    static EzShakeCamera UICameraShake;

    void Awake()
    {
        // The NGUI camera registers as the UI shaker and any other camera as the world shaker. The
        // last one to wake wins each static slot.
        if (GetComponent<UICamera>() != null)
        {
            UICameraShake = this;
        }
        else
        {
            CameraShake = this;
        }
    }

    public static void ShakeCamera(float scale)
    {
        if (CameraShake != null)
        {
            // World camera shakes are damped to 30 % of the requested scale.
            CameraShake.Shake(scale * 0.3f);
        }
    }

    public static void ShakeUICamera(float scale)
    {

        if (UICameraShake != null)
        {
            UICameraShake.Shake(scale);
        }
    }

    public void Shake(float scale)
    {

        // The rest position is captured only when no shake is running, so calling again mid-shake
        // keeps the rest it had.
        if (w <= 0)
            originalPosition = transform.localPosition;

        w = 1;

        // Every call starts a new coroutine. Overlapping calls share w and run side by side until
        // w reaches 0.
        StartCoroutine(Shaking(scale));
    }
    public void Shake7()
    {
        Shake(7);
    }


    IEnumerator Shaking(float scale)
    {

        Vector3 noise;
        noise.z = 0;

        while (w > 0)
        {
            noise.x = Random.Range(-1.0f, 1.0f) * w;
            noise.y = Random.Range(-1.0f, 1.0f) * w;
            transform.localPosition = originalPosition + new Vector3(noise.x, noise.y, 0.0f) * scale * PositionShake;
            yield return null;
            w -= Time.unscaledDeltaTime;
            // Depth changes made by other code during the shake are kept in the restored position.
            originalPosition.z = transform.localPosition.z;
        }

        transform.localPosition = originalPosition;

    }
}

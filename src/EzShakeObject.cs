using System.Collections;
using UnityEngine;

public class EzShakeObject : MonoBehaviour
{
    public float ShakeScale;

    Vector3 originalPosition;
    int shakes;

    public void Shake()
    {
        // The rest position is captured only when no shake is running, so a shake started
        // mid-shake keeps the rest it had.
        if (shakes++ == 0)
            originalPosition = transform.localPosition;
        StartCoroutine(Shaking());
    }

    IEnumerator Shaking()
    {
        Vector3 noise;
        noise.z = 0f;

        // The amplitude starts at 0.3 and drops by unscaled time, so the shake lasts about 0.3
        // real seconds even when paused. The peak offset is 0.6 × ShakeScale per axis.
        float w = .3f;
        while (w > 0f)
        {
            noise.x = Random.Range(-1f, 1f) * w;
            noise.y = Random.Range(-1f, 1f) * w;

            transform.localPosition = originalPosition + new Vector3(noise.x, noise.y, 0) * ShakeScale * 2f;

            yield return null;

            w -= Time.unscaledDeltaTime;
            // Follows z so any z movement made elsewhere is kept on restore.
            originalPosition.z = transform.localPosition.z;
        }

        transform.localPosition = originalPosition;
        shakes--;
    }
}

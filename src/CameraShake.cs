using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // シェイクの強さと持続時間
    public void Shake(float duration, float magnitude)
    {
        StartCoroutine(DoShake(duration, magnitude));
    }

    private IEnumerator DoShake(float duration, float magnitude)
    {
        // Offsets are taken from the starting position each frame, so the shake never drifts and
        // ends exactly where it began.
        Vector3 originalPosition = transform.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float offsetX = originalPosition.x + Random.Range(-1f, 1f) * magnitude;
            float offsetY = originalPosition.y + Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(offsetX, offsetY, originalPosition.z);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Overlapping Shake calls each capture the current, possibly shaken, position as their
        // origin.
        transform.localPosition = originalPosition;
    }
}

using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    int shakes;
    Vector3 originalPosition;

    // シェイクの強さと持続時間
    public void Shake(float duration, float magnitude)
    {
        StartCoroutine(DoShake(duration, magnitude));
    }

    private IEnumerator DoShake(float duration, float magnitude)
    {
        // Offsets are taken from the starting position each frame, so the shake never drifts and
        // ends exactly where it began; a shake started during another keeps the first one's start.
        if (shakes++ == 0) originalPosition = transform.localPosition;
        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float offsetX = originalPosition.x + Random.Range(-1f, 1f) * magnitude;
            float offsetY = originalPosition.y + Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(offsetX, offsetY, originalPosition.z);

            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localPosition = originalPosition;
        shakes--;
    }
}

/*
 * Shakes this transform in a coroutine for a given time, using random offsets that shrink as the
 * shake ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public void Shake(float duration, float magnitude)
    {
        StartCoroutine(CamShake(duration, magnitude));
    }

    /// <summary>
    /// Shakes camera
    /// </summary>
    private IEnumerator CamShake(float duration, float magnitude)
    {
        Vector3 originalPos = transform.localPosition;
        float elapsed = 0f;
        float currentMagnitude = magnitude;

        while (elapsed < duration)
        {
            // Each offset lies in [-m/2, m/2] around the local origin, not around the starting
            // position, and z keeps its starting value.
            float x = (Random.value - 0.5f) * currentMagnitude;
            float y = (Random.value - 0.5f) * currentMagnitude;

            transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;
            // Magnitude falls with the square of the remaining fraction, so at half the duration
            // it is a quarter of the starting value.
            currentMagnitude = magnitude * ((1 - (elapsed / duration)) * (1 - (elapsed / duration)));

            yield return null;
        }

        transform.localPosition = Vector3.zero;
    }
}

/*
 * Fades an AudioSource out over 0.2 seconds along a cubic curve in a coroutine, then stops it.
 * StopVolumeFadeOut cancels every fade this component is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioFadeOut : MonoBehaviour
{
    public void FadeOutVolume(AudioSource audioSource)
    {
        StartCoroutine(VolumeFade(audioSource, 0f, .2f));
    }

    public void StopVolumeFadeOut()
    {
        StopAllCoroutines();
    }

    private IEnumerator VolumeFade(AudioSource audioSource, float EndVolume, float FadeLength)
    {
        float StartTime = Time.time - Time.deltaTime;
        while (Time.time < StartTime + FadeLength)
        {
            // t is the remaining fraction of the fade, cubed; halfway through, the volume is
            // 0.125.
            float t = (StartTime + FadeLength - Time.time) / FadeLength;
            t = t * t * t;
            audioSource.volume = t + EndVolume * (1f - t);
            yield return null;
        }
        audioSource.Stop();
    }
}

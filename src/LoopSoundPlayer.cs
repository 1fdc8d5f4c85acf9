/*
 * Plays the laser loop at full volume while this object is enabled and hands it to the parent's
 * AudioFadeOut when disabled.
 */
using UnityEngine;

public class LoopSoundPlayer : MonoBehaviour
{
    private AudioFadeOut FadeOut;
    public AudioSource LaserSound;

    private void OnEnable()
    {
        if (FadeOut == null)
        {
            FadeOut = transform.parent.GetComponent<AudioFadeOut>();
        }
        if (LaserSound != null)
        {
            FadeOut.StopVolumeFadeOut();
            LaserSound.Play();
            LaserSound.volume = 1;
        }


    }

    private void OnDisable()
    {
        // The fade runs as a coroutine on the parent, so it keeps going after this object is
        // disabled.
        FadeOut.FadeOutVolume(LaserSound);
    }
}

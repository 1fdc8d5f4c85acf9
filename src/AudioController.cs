/*
 * Plays the game's sounds through a single instance that maps each Sounds value to an AudioSource
 * by its array position. Awake builds that map, then starts either the main music loop or the menu
 * intro followed by its loop, depending on the active scene. Other scripts call PlaySound and
 * StopSound through Instance. These calls also set two music flags, which Update reads each frame
 * to restart a music loop that has stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class AudioController : MonoBehaviour
{
    public AudioMixerGroup SFXGroup;
    [SerializeField]
    private AudioSource[] AllSounds;
    public AudioClip[] LoopSounds;
    /// <summary>
    /// Key i is the enum value cast from i, so AllSounds must be ordered like the Sounds enum.
    /// Looking up a value with no entry throws.
    /// </summary>
    private readonly Dictionary<Sounds, AudioSource> SoundList = new Dictionary<Sounds, AudioSource>();
    private bool MainMusicActive;
    private bool MenuMusicActive;
    public static AudioController Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            FormatSoundList();
            PlayStartingSong();
        }
        else
        {
            // A second copy destroys itself, so Instance keeps the first one and its map.
            Destroy(gameObject);
        }
    }
    private void FormatSoundList()
    {
        for (int i = 0; i < AllSounds.Length; i++)
        {
            SoundList.Add((Sounds)i, AllSounds[i]);
        }
    }
    private void PlayStartingSong()
    {
        if (SceneManager.GetActiveScene().name == "GameScene")
        {
            PlaySound(Sounds.MusicMainRepeat);
        }
        else
        {
            PlayMenuSong();
        }
    }

    public void PlayMenuSong()
    {
        AudioSource MenuIntro = SoundList[Sounds.MusicMenuIntro];

        MenuIntro.Play();

        // The loop is scheduled to begin as the intro ends. The flag is raised only after that
        // delay, so Update does not start the loop early.
        SoundList[Sounds.MusicMenuRepeat].PlayDelayed(MenuIntro.clip.length);
        StartCoroutine(SetMusicMenuActiveTrue(MenuIntro.clip.length));
    }

    private IEnumerator SetMusicMenuActiveTrue(float time)
    {
        yield return new WaitForSeconds(time);
        MenuMusicActive = true;
    }
    public void PlayFunnySound()
    {
        PlaySound(Sounds.GetPowerup);
    }
    public AudioSource PlaySound(Sounds soundName)
    {
        SoundList[soundName].Play();
        if (soundName == Sounds.MusicMenuRepeat)
        {
            MenuMusicActive = true;
        }
        else if (soundName == Sounds.MusicMainRepeat)
        {
            MainMusicActive = true;
        }
        return SoundList[soundName];
    }
    public AudioSource StopSound(Sounds soundName)
    {
        SoundList[soundName].Stop();
        if (soundName == Sounds.MusicMenuRepeat)
        {
            // Stopping all coroutines also cancels a pending SetMusicMenuActiveTrue, which would
            // otherwise turn the menu flag back on.
            StopAllCoroutines();
            MenuMusicActive = false;
        }
        else if (soundName == Sounds.MusicMainRepeat)
        {
            MainMusicActive = false;
        }
        return SoundList[soundName];
    }
    public bool IsPlaying(Sounds soundName)
    {
        return SoundList[soundName].isPlaying;
    }

    /// <summary>
    /// While a flag is set, a stopped loop restarts on the next frame. Main music is checked first,
    /// so the menu loop is restarted only when the main flag is off or the main loop is already
    /// playing.
    /// </summary>
    private void Update()
    {
        if (MainMusicActive && !IsPlaying(Sounds.MusicMainRepeat))
        {
            SoundList[Sounds.MusicMainRepeat].Play();
        }
        else if (MenuMusicActive && !IsPlaying(Sounds.MusicMenuRepeat))
        {
            SoundList[Sounds.MusicMenuRepeat].Play();
        }
    }
}

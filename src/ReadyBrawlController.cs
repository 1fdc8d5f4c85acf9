/*
 * Plays the "Ready" animation and sound, waits one second, then plays "Brawl" and switches all
 * players on through the PlayerLoader. The PlayerLoader must be assigned through its property
 * before that second ends. Only this class can read the property.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReadyBrawlController : MonoBehaviour
{
    private PlayerLoader playerLoader;
    [SerializeField] private Animator ReadyAnimator;
    [SerializeField] private Animator BrawlAnimator;

    private const string ReadyAnimation = "StartAnimation";
    private const string BrawlAnimation = "BrawlAnimation";

    public static ReadyBrawlController Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void StartSequence()
    {
        StartCoroutine("StartSequenceCoroutine");
    }

    IEnumerator StartSequenceCoroutine()
    {
        ReadyAnimator.Play(ReadyAnimation);
        AudioController.Instance.PlaySound(Sounds.Ready);
        // The wait runs on scaled time, so it lasts longer whenever Time.timeScale is below 1.
        yield return new WaitForSeconds(1);

        BrawlAnimator.Play(BrawlAnimation);
        AudioController.Instance.PlaySound(Sounds.Brawl);
        playerLoader.SetAllPlayersActive(true);
    }

    public PlayerLoader PlayerLoader
    {
        private get { return playerLoader; }
        set { playerLoader = value; }
    }
}

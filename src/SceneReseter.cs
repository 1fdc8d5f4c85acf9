/*
 * Ends rounds after player deaths. Each death triggers an end-of-frame count of active players:
 * one survivor earns a win, and none leaves a draw. In both cases ResetBoardSoon slows time and
 * shows the score cards, then restores time and has PlayerLoader reset the board. Instance is set
 * in Start, and AllPlayers is the PlayerLoader list on the same object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneReseter : MonoBehaviour
{
    private readonly WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    List<GameObject> AllPlayers;
    PlayerLoader playerLoader;

    public static SceneReseter Instance { get; private set; }

    private void Start()
    {
        Instance = this;
        playerLoader = GetComponent<PlayerLoader>();
        AllPlayers = playerLoader.AllPlayers;
    }

    public void CheckIfOnlyOnePlayerIsLeft(GameObject player)
    {
        // Stopping before starting means several deaths in one frame lead to a single check.
        StopCoroutine("DelayedOnePlayerRemainingCheck");
        StartCoroutine("DelayedOnePlayerRemainingCheck");
        SetPowerupTimeToZero(player);
    }

    IEnumerator DelayedOnePlayerRemainingCheck()
    {
        //there might be 2 players at the end of the frame as laser might have exactly the same time as contact with rectangle.
        //But if the lasers were 10ms apart, it should be fine
        yield return waitForEndOfFrame;
        // Where is lazy, so each Count() and First() re-evaluates which players are active.
        IEnumerable<GameObject> playersAlive = AllPlayers.Where(player => player.activeInHierarchy);
        if (playersAlive.Count() == 1)
        {
            AudioController.Instance.PlaySound(Sounds.PlayerWin);
            IncreaseWins(playersAlive.First());
            StopCoroutine("ResetBoardSoon");
            StartCoroutine("ResetBoardSoon", playersAlive.First());
        }
        if (playersAlive.Count() == 0)
        {
            AudioController.Instance.PlaySound(Sounds.PlayerWin);
            StopCoroutine("ResetBoardSoon");
            StartCoroutine(ResetBoardSoon());
        }
    }

    void IncreaseWins(GameObject activePlayer)
    {
        // The winner is identified by its primary laser's color, which must equal an entry in
        // ScoreCardController.PlayerColors.
        Color PlayerIdentifier = activePlayer.transform.GetChild(1).GetComponent<ShootLaser>().color;
        ScoreCardController.Instance.IncreaseWins(PlayerIdentifier);

    }

    IEnumerator ResetBoardSoon(GameObject activePlayer = null)
    {
        Camera.main.orthographicSize = 6;
        Time.timeScale = 0.3f;
        ScoreCardController.Instance.SetScoreCardsActive(true);
        int SecondsWhileSlow = Mathf.Clamp(ScoreCardController.Instance.PlayerColors.Count, 2, 5);
        // WaitForSeconds runs on scaled time, so SecondsWhileSlow * 0.3 at timeScale 0.3 lasts
        // SecondsWhileSlow real seconds. The clamp keeps that between 2 and 5: four players wait
        // 1.2 scaled seconds, which is 4 real seconds.
        yield return new WaitForSeconds(SecondsWhileSlow * Time.timeScale);
        Camera.main.orthographicSize = 5;
        Time.timeScale = 1;
        ScoreCardController.Instance.SetScoreCardsActive(false);
        if (activePlayer != null)
            SetPowerupTimeToZero(activePlayer);
        ParticleController.Instance.StopAllParticles();

        playerLoader.ResetBoard();
    }
    void SetPowerupTimeToZero(GameObject player)
    {
        Transform ParentPlayer = player.transform;
        ShootLaser SLPrimary = ParentPlayer.GetChild(1).GetComponent<ShootLaser>(); 
        SLPrimary.ShieldActiveUntil = 0;
        SLPrimary.StopLaser();
        ParentPlayer.GetChild(2).GetComponent<ShootLaser>().StopLaser();

        PlayerImageController playerImageController = ParentPlayer.GetChild(0).GetComponent<PlayerImageController>();
        // Zero deadlines count as expired, so PlayerImageController.Update shows the plain sprite
        // and hides the second laser.
        playerImageController.ShieldActiveUntil = 0;
        playerImageController.DoubleLaserActiveUntil = 0;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        playerImageController.StopPlayerParticle();
    }
}

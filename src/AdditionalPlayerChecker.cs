/*
 * Kills any other player whose collider enters or stays in this laser detector trigger and credits
 * the kill to PlayerColor; LaserBeam sets both public fields when it builds a detector.
 */
using UnityEngine;

public class AdditionalPlayerChecker : MonoBehaviour
{
    public GameObject ParentObject; 
    public Color PlayerColor;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        KillPlayer(collision);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        KillPlayer(collision);
    }

    void KillPlayer(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && collision.gameObject != ParentObject)
        {
            // A kill is only scored when KillThisPlayer returns true and a score card exists.
            if (collision.GetComponent<PlayerMove>().shootLaser.KillThisPlayer())
            {
                if (ScoreCardController.Instance != null)
                {
                    ScoreCardController.Instance.IncreaseKills(PlayerColor);
                }
            }
        }
    }
}

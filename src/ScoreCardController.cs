/*
 * Fills per-player score cards with names and colors, and updates kill and win counts by finding
 * each player's card by color. Names and colors come from GlobalDataSingleton when it exists,
 * otherwise from a two-player default. Card i always pairs with entry i of both lists, so
 * ScoreCards needs at least as many entries as there are players.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreCardController : MonoBehaviour
{
    public ScoreCard[] ScoreCards;

    List<string> PlayerNames;
    public List<Color> PlayerColors;

    public static ScoreCardController Instance { get; private set; }

    private void Awake()
    {
        Instance = this;

        if (GlobalDataSingleton.Instance != null)
        {
            PlayerNames = GlobalDataSingleton.Instance.PlayerNames;
            // These are the singleton's own list objects, not copies.
            PlayerColors = GlobalDataSingleton.Instance.PlayerColors;
        }
        else
        {
            PlayerNames = new List<string> { "P1", "P2" };
            PlayerColors = new List<Color> { Color.red, Color.white };
        }

        SetInitialScoreCardState();
    }

    void SetInitialScoreCardState()
    {
        for (int i = 0; i < PlayerNames.Count; i++)
        {
            ScoreCards[i].Image.color = PlayerColors[i];
            ScoreCards[i].NameField.text = PlayerNames[i];
        }

        // Cards beyond the player count stay hidden, and SetScoreCardsActive only touches the
        // cards in use.
        for (int i = PlayerNames.Count; i < ScoreCards.Length; i++)
        {
            ScoreCards[i].gameObject.SetActive(false);
        }
    }

    public void SetScoreCardsActive(bool Bool)
    {
        for (int i = 0; i < PlayerNames.Count; i++)
        {
            ScoreCards[i].gameObject.SetActive(Bool);
        }
    }

    public void IncreaseKills(Color ColorIdentifier)
    {
        // IndexOf needs an exact color match. An unknown color gives -1, and indexing ScoreCards
        // with -1 throws.
        int index = PlayerColors.IndexOf(ColorIdentifier);
        ScoreCards[index].NumberOfKills++;
        ScoreCards[index].KillField.text = $"Kills: {ScoreCards[index].NumberOfKills}";
    }

    public void IncreaseWins(Color ColorIdentifier)
    {
        int index = PlayerColors.IndexOf(ColorIdentifier);
        ScoreCards[index].NumberOfWins++;
        ScoreCards[index].WinField.text = $"Wins: {ScoreCards[index].NumberOfWins}";
    }
}

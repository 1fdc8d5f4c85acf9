/*
 * Holds one player's score card UI elements and its kill and win counts.
 */
using TMPro;
using UnityEngine.UI;

public class ScoreCard : UnityEngine.MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI NameField;
    public TextMeshProUGUI KillField;
    public TextMeshProUGUI WinField;
    public int NumberOfKills;

    public int NumberOfWins;
}

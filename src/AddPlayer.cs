/*
 * Grows or shrinks a horizontal row of player-select buttons between 2 and 10 entries, and
 * rescales a canvas so the row fits a fixed width. AddOrRemovePlayer changes the count and spawns
 * or destroys the last button. It then calls MoveButtons to recentre the row and applies the new
 * scale. AllPlayerButtons must be filled before Awake, because its count seeds the player count
 * and adding reads its last entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddPlayer : MonoBehaviour
{
    public List<RectTransform> AllPlayerButtons = new List<RectTransform>();
    public int ButtonDistance = 250;
    [SerializeField] float WidthOfPlayers = 1000;
    [SerializeField] int MinSize = 3;
    public RectTransform StretchCanvas;

    int CurrentNumberOfPlayers;
    float CurrentCanvasScaleFactor;

    private void Awake()
    {
        CurrentNumberOfPlayers = AllPlayerButtons.Count;
        // The scale is WidthOfPlayers divided by 250 for each player, counting at least MinSize
        // players. With 1000 and MinSize 3, two players give 1000/750 ≈ 1.33 and five players give
        // 1000/1250 = 0.8.
        CurrentCanvasScaleFactor = WidthOfPlayers / (250 * (MinSize >= CurrentNumberOfPlayers ? MinSize : CurrentNumberOfPlayers));
        StretchCanvas.localScale = new Vector2(CurrentCanvasScaleFactor, CurrentCanvasScaleFactor);
    }

    public void AddOrRemovePlayer(bool Add)
    {
        // Adding stops at 10 players and removing stops at 2.
        if (CurrentNumberOfPlayers < 10 || !Add)
        {
            if (CurrentNumberOfPlayers > 2 || Add)
            {
                if (Add)
                {
                    CurrentNumberOfPlayers++;
                    CurrentCanvasScaleFactor = WidthOfPlayers / (250 * (MinSize >= CurrentNumberOfPlayers ? MinSize : CurrentNumberOfPlayers));
                    GameObject SpawnedPrefab = Instantiate(Resources.Load("Prefabs/PlayerSelect") as GameObject);
                    SpawnedPrefab.name = $"PlayerSelect ({CurrentNumberOfPlayers})";
                    SpawnedPrefab.transform.SetParent(gameObject.transform);
                    RectTransform rect = SpawnedPrefab.GetComponent<RectTransform>();
                    // The new button goes ButtonDistance to the right of the current last one, and
                    // MoveButtons then shifts every button left by half of that to keep the row
                    // centred.
                    rect.anchoredPosition = new Vector2(AllPlayerButtons[AllPlayerButtons.Count - 1].anchoredPosition.x + ButtonDistance, AllPlayerButtons[AllPlayerButtons.Count - 1].anchoredPosition.y);
                    rect.localScale = Vector2.one;
                    AllPlayerButtons.Add(rect);

                    MoveButtons(Add);
                }
                else
                {
                    CurrentNumberOfPlayers--;
                    CurrentCanvasScaleFactor = WidthOfPlayers / (250 * (MinSize >= CurrentNumberOfPlayers ? MinSize : CurrentNumberOfPlayers));
                    GameObject gameObjectToRemove = AllPlayerButtons[AllPlayerButtons.Count - 1].gameObject;
                    // The button's ColorChecker is notified before the object is removed from the
                    // list and destroyed.
                    gameObjectToRemove.GetComponentInChildren<ColorChecker>().ButtonRemoved();
                    AllPlayerButtons.RemoveAt(AllPlayerButtons.Count - 1);
                    Destroy(gameObjectToRemove);

                    MoveButtons(Add);
                }
                StretchCanvas.localScale = new Vector2(CurrentCanvasScaleFactor, CurrentCanvasScaleFactor);
            }
        }
    }

    void MoveButtons(bool add)
    {
        foreach (RectTransform rectTransform in AllPlayerButtons)
        {
            // ButtonDistance / 2 is integer division, so 250 gives 125. Buttons at -125 and 125,
            // plus a new one at 375, end up at -250, 0 and 250.
            if (add) rectTransform.anchoredPosition -= new Vector2(ButtonDistance / 2, 0);
            else rectTransform.anchoredPosition += new Vector2(ButtonDistance / 2, 0);
        }
    }
}

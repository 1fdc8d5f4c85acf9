/*
 * Sets up the match board. Start copies each player's name, key and color onto the player objects
 * and registers this loader with SettingsController, PowerupSpawner and ReadyBrawlController.
 * ResetBoard then places players and mirrors on random free cells of an 8 by 5 grid, hides the
 * powerups, disables input and starts the ready sequence. ResetBoard is public and clears the grid
 * each time, so it can be called again to rebuild the board.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerLoader : MonoBehaviour
{
    public List<GameObject> AllPlayers;

    [SerializeField]
    private List<PlayerInput> AllPlayerInputs;
    [SerializeField]
    private List<GameObject> AllMirrors;

    private List<KeyCode> PlayerKeyCodes = new List<KeyCode>();
    private List<string> PlayerNames = new List<string>();
    private List<Color> PlayerColors = new List<Color>();

    private readonly Vector2Int GridSize = new Vector2Int(8, 5); //The number of gridspaces for x and y
    /// <summary>
    /// True marks an occupied cell; ResetBoard rebuilds the grid empty.
    /// </summary>
    public bool[,] SpawnGrid;

    void Start()
    {
        SetupPlayers();
        ResetBoard();
    }

    public void ResetBoard()
    {
        SpawnGrid = new bool[GridSize.x, GridSize.y];

        GeneratePlayers();
        GenerateMirrors();

        for (int i = 0; i < PowerupSpawner.Instance.transform.childCount; i++)
        {
            PowerupSpawner.Instance.transform.GetChild(i).gameObject.SetActive(false);
        }

        SetAllPlayersActive(false);
        ReadyBrawlController.Instance.StartSequence();
    }
    private void SetupPlayers()
    {
        if(GlobalDataSingleton.Instance != null)
        {
            PlayerKeyCodes = GlobalDataSingleton.Instance.PlayerKeyCodes;
            PlayerNames = GlobalDataSingleton.Instance.PlayerNames;
            PlayerColors = GlobalDataSingleton.Instance.PlayerColors;
        }
        else //Global Data is null, happens when developing in Editor.
        {
            PlayerKeyCodes = new List<KeyCode>() { KeyCode.A, KeyCode.Space};
            PlayerNames = new List<string>() { "P1", "P2"};
            PlayerColors = new List<Color>() { Color.red, Color.white};
        }


        // Player i uses entry i of each list, so AllPlayers, AllPlayerInputs, the keys and the
        // colors each need at least as many entries as there are names.
        for (int i = 0; i < PlayerNames.Count; i++)
        {
            AllPlayers[i].name = PlayerNames[i];
            AllPlayerInputs[i].KeyToMove = PlayerKeyCodes[i];
            AllPlayerInputs[i].ChangeColor(PlayerColors[i]);
        }
        // Player objects beyond the configured count are hidden.
        for (int i = PlayerNames.Count; i < AllPlayers.Count; i++)
        {
            AllPlayers[i].SetActive(false);
        }
        SettingsController.Instance.PL = this;
        PowerupSpawner.Instance.PL = this;
        ReadyBrawlController.Instance.PlayerLoader = this;
    }

    public void SetAllPlayersActive(bool value)
    {
        for (int i = 0; i < PlayerNames.Count; i++)
        {
            AllPlayerInputs[i].enabled = value;
        }
    }


    private void GeneratePlayers()
    {
        for (int i = 0; i < PlayerNames.Count; i++)
        {
            AllPlayers[i].SetActive(true);
            RandomlyRotate(AllPlayers[i], AllPlayerInputs[i]);
            Vector2Int origin = GetRandomEmptyGridPosition();
            SpawnGrid[origin.x, origin.y] = true;
            AllPlayers[i].transform.position = GridToWorld(origin);
        }
    }
    private void RandomlyRotate(GameObject G, PlayerInput PI)
    {
        // Picks one of four right angles. The direction is the rounded cosine and sine, so 90
        // degrees gives (0, 1) and 180 gives (-1, 0).
        float rot = Random.Range(0, 4) * 90 * Mathf.Deg2Rad;
        G.transform.eulerAngles = rot * Mathf.Rad2Deg * Vector3.forward;
        PI.CurrentDirection = new Vector2(Mathf.RoundToInt(Mathf.Cos(rot)), Mathf.RoundToInt(Mathf.Sin(rot)));
    }

    private void GenerateMirrors()
    {
        int mirrorCount = DetermineNumberOfMirrors();
        for (int i = 0; i < mirrorCount; i++)
        {
            AllMirrors[i].SetActive(true);
            Vector2Int gridLocation = GetRandomEmptyGridPosition();
            SpawnGrid[gridLocation.x, gridLocation.y] = true;
            AllMirrors[i].transform.position = GridToWorld(gridLocation) + new Vector2(0,.1f); //mirrors seem down slightly in game!
        }

        for (int i = mirrorCount; i < AllMirrors.Count; i++)
        {
            AllMirrors[i].SetActive(false);
        }
    }

    /// <summary>
    /// Eight coin flips give between 0 and 8 mirrors, about 4 on average, so AllMirrors needs at
    /// least eight entries.
    /// </summary>
    private int DetermineNumberOfMirrors()
    {
        int sum = 0;
        for (int i = 0; i < 8; i++)
        {
            sum += Mathf.RoundToInt(Random.value);
        }

        return sum;
    }

    /// <summary>
    /// Draws cells until a free one comes up, recursing on each occupied hit. It relies on at least
    /// one of the 40 cells being empty.
    /// </summary>
    public Vector2Int GetRandomEmptyGridPosition()
    {
        Vector2Int random = new Vector2Int(Random.Range(0, GridSize.x), Random.Range(0, GridSize.y));
        if (SpawnGrid[random.x, random.y])
        {
            return GetRandomEmptyGridPosition();
        }
        return random;
    }

    public Vector2 GridToWorld(Vector2Int GridPosition)
    {
        // Cell centers are spread evenly around the origin. x runs from -7.78 at column 0 to 7.78
        // at column 7 in steps of about 2.22, and y runs from -4 at row 0 to 4 at row 4 in steps
        // of 2.
        Vector2 HalfBoardSize = new Vector2(8 * 10f / 9f, 5);
        float x = 2 * HalfBoardSize.x * GridPosition.x / GridSize.x - HalfBoardSize.x * (GridSize.x - 1) / GridSize.x;
        float y = 2 * HalfBoardSize.y * GridPosition.y / GridSize.y - HalfBoardSize.y * (GridSize.y - 1) / GridSize.y;
        // ratio is 1 on a 16:9 screen; wider screens spread the columns further apart
        // horizontally.
        float ratio = Screen.width * 9f / (Screen.height * 16f);

        return new Vector2(x * ratio, y);
    }
}

/*
 * Keeps a pool of inactive powerup objects. Every SpawnTime seconds, it activates one of a random
 * type on a random empty grid cell taken from PlayerLoader, as long as fewer than maxPowerups
 * pooled objects are active. Pickups deactivate themselves, which makes them available in the pool
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerupSpawner : MonoBehaviour
{
    [SerializeField] int maxPowerups = 2;
    [SerializeField] float SpawnTime = 5;
    List<GameObject> PowerupsPool = new List<GameObject>();
    WaitForSeconds SpawnDelay;
    public GameObject[] PowerupsToChooseFrom; 
    public PlayerLoader PL;

    public static PowerupSpawner Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        FormatPowerupPool();

        StartCoroutine(WaitAndSpawnPowerup());
    }

    void FormatPowerupPool()
    {
        for (int i = 0; i < maxPowerups; i++)
        {
            for (int a = 0; a < PowerupsToChooseFrom.Length; a++)
            {
                // The pool is filled round by round, so copy r of prefab t sits at r *
                // PowerupsToChooseFrom.Length + t. With two prefabs A and B and maxPowerups 2, the
                // order is A, B, A, B.
                GameObject g = Instantiate(PowerupsToChooseFrom[a], transform);
                PowerupsPool.Add(g);
                g.SetActive(false);
            }
        }
        SpawnDelay = new WaitForSeconds(SpawnTime);
    }

    IEnumerator WaitAndSpawnPowerup()
    {
        yield return SpawnDelay;
        if (PowerupsPool.Where(powerup => powerup.activeInHierarchy).Count() < maxPowerups)
        {
            SpawnPowerup();
        }
        // The coroutine starts itself again after each check, so the wait-and-spawn cycle keeps
        // repeating.
        StartCoroutine(WaitAndSpawnPowerup());
    }

    void SpawnPowerup()
    {
        //Ensure nothing occupies it
        int RandomPowerup = Random.Range(0, PowerupsToChooseFrom.Length);
        Vector2Int GridPosition = PL.GetRandomEmptyGridPosition();
        PL.SpawnGrid[GridPosition.x, GridPosition.y] = true;

        //Available powerup exists
        RandomPowerup = GetFirstAvailableSlotInPool(RandomPowerup);
        PowerupsPool[RandomPowerup].SetActive(true);
        PowerupsPool[RandomPowerup].transform.position = PL.GridToWorld(GridPosition);
    }

    int GetFirstAvailableSlotInPool(int RandomPowerup)
    {
        // Stepping by the prefab count visits only copies of the same type. Fewer than maxPowerups
        // objects are active and each type has maxPowerups copies, so an inactive copy is always
        // reached.
        if (PowerupsPool[RandomPowerup].activeInHierarchy)
        {
            RandomPowerup += PowerupsToChooseFrom.Length;
            return GetFirstAvailableSlotInPool(RandomPowerup);
        }
        else
        {
            return RandomPowerup;
        }
    }
    
}

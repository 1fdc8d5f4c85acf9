/*
 * Holds the pooled effects for a match and plays them on request. On Start it sets Instance and
 * uses ParticleColorer to build one death, shrapnel and speedline object per player color, plus
 * two pickup particles. Spawn methods look up pooled objects by player color, then move and
 * reactivate them. StopAllParticles clears the death and pickup particles and hides the shrapnel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParticleController : MonoBehaviour
{
    private Dictionary<Color, ParticleSystem> deathParticleSystemPool = new Dictionary<Color, ParticleSystem>();
    private Dictionary<Color, Animator> shrapnelAnimatorPool = new Dictionary<Color, Animator>();
    private Queue<ParticleSystem> powerupPickupParticlePool = new Queue<ParticleSystem>();
    private Dictionary<Color, ParticleSystem> speedlineParticleSystemPool = new Dictionary<Color, ParticleSystem>();

    public GameObject DeathParticle;
    public GameObject Shrapnel;
    public GameObject PowerupPickupParticle;
    public GameObject SpeedlineParticle;
    public GameObject[] LaserParticles;

    public static ParticleController Instance { get; private set; }

    private void Start()
    {
        // Instance is set without a check, so a later controller's Start replaces it.
        Instance = this;
        FormatPools();
    }
    private void FormatPools()
    {
        ParticleColorer particleColorerScript = GetComponent<ParticleColorer>();
        // Falls back to red and white when no global data exists, matching PlayerLoader's defaults
        // so the color keys still line up.
        List<Color> colors = (GlobalDataSingleton.Instance != null) ? GlobalDataSingleton.Instance.PlayerColors : new List<Color>() {Color.red, Color.white};//GlobalData will be null if scene is opened in Editor

        for (int i = 0; i < colors.Count; i++)
        {
            ///////// Style Particles

            Color color = colors[i];

            // Because the fields are passed by ref, each iteration clones the object made by the
            // previous iteration.
            particleColorerScript.CreateAndNameParticles(i, ref DeathParticle, ref Shrapnel, ref SpeedlineParticle);
            particleColorerScript.ColorParticlesAndAddToLists(color, DeathParticle, Shrapnel, SpeedlineParticle, deathParticleSystemPool, speedlineParticleSystemPool, shrapnelAnimatorPool);
        }

        // Only two pickup particles exist, so at most two can play at once.
        for (int i = 0; i < 2; i++)
        {
            particleColorerScript.CreatePowerupPickupParticleAndAddToList(i, PowerupPickupParticle, powerupPickupParticlePool);
        }
    }

    public void SpawnDeathParticleAndShrapnel(Vector2 position, Color color)
    {
        // The color must equal a player color exactly, or the indexer throws KeyNotFoundException.
        deathParticleSystemPool[color].transform.position = position;
        deathParticleSystemPool[color].gameObject.SetActive(true);

        shrapnelAnimatorPool[color].transform.parent.position = position;
        shrapnelAnimatorPool[color].transform.parent.eulerAngles = Vector3.forward * Random.Range(0.0f, 360.0f);
        // Turning the animator object off and on again resets it, so a new death replays the
        // shrapnel animation even if the previous one is still showing.
        shrapnelAnimatorPool[color].gameObject.SetActive(false);
        shrapnelAnimatorPool[color].gameObject.SetActive(true);
    }
    public void SpawnSpeedline(Color color)
    {
        speedlineParticleSystemPool[color].gameObject.SetActive(true);
    }

    public void SpawnPowerupPickupParticle(Vector2 position)
    {
        // Works round-robin: the oldest particle is taken, replayed at the new spot and put back
        // at the end. A third pickup within its lifetime therefore restarts the first.
        ParticleSystem newParticleSystem = powerupPickupParticlePool.Dequeue();
        newParticleSystem.transform.position = position;
        newParticleSystem.Play();
        powerupPickupParticlePool.Enqueue(newParticleSystem);
    }

    public void StopAllParticles()
    {
        foreach (ParticleSystem deathParticle in deathParticleSystemPool.Values)
        {
            deathParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        foreach (Animator shrapnelAnim in shrapnelAnimatorPool.Values)
        {
            shrapnelAnim.gameObject.SetActive(false);
        }

        foreach (ParticleSystem powerupParticle in powerupPickupParticlePool)
        {
            powerupParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}

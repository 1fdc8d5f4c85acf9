/*
 * Builds the per-player effect objects for ParticleController. It clones the death, shrapnel and
 * speedline objects under this transform, tints each clone with a player's color, and stores the
 * clones in dictionaries keyed by that color. Pickup particles are cloned in a stopped state into
 * a queue. The caller owns the pools, and this component only fills them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleColorer : MonoBehaviour
{
    public void CreateAndNameParticles(int i, ref GameObject DeathParticle, ref GameObject Shrapnel, ref GameObject SpeedlineParticle) 
    {
        // The ref arguments are overwritten with the clones, so the caller's fields then hold
        // these instances and its next call copies them instead of the originals.
        DeathParticle = Instantiate(DeathParticle, transform);
        Shrapnel = Instantiate(Shrapnel, transform);
        SpeedlineParticle = Instantiate(SpeedlineParticle, transform);
        SpeedlineParticle.SetActive(false);

        DeathParticle.name = $"Death_({i})";
        Shrapnel.name = $"Shrapnel_({i})";
        SpeedlineParticle.name = $"Speedline_({i})";
    }
    public void ColorParticlesAndAddToLists(Color color, GameObject deathParticle, GameObject shrapnel, GameObject speedlineParticle, Dictionary<Color, ParticleSystem> deathParticleSystemPool, Dictionary<Color, ParticleSystem> speedlineParticleSystemPool, Dictionary<Color, Animator> shrapnelAnimatorPool)
    {
        ParticleSystem DeathParticleSystem = ColorDeathParticle(color, deathParticle);
        ParticleSystem SpeedlineParticleSystem = ColorSpeedlineParticle(color, speedlineParticle);
        Animator ShrapnelAnimator = shrapnel.transform.GetChild(0).GetComponent<Animator>();
        // The shrapnel animator object starts inactive and is only switched on when a death is
        // spawned.
        ShrapnelAnimator.gameObject.SetActive(false);
        ColorShrapnel(color, ShrapnelAnimator.gameObject);

        // Dictionary.Add throws on a duplicate key, so two players with the same color cannot both
        // be registered.
        deathParticleSystemPool.Add(color, DeathParticleSystem);
        speedlineParticleSystemPool.Add(color, SpeedlineParticleSystem);
        shrapnelAnimatorPool.Add(color, ShrapnelAnimator);
    }

    private ParticleSystem ColorDeathParticle(Color color, GameObject deathParticle)
    {
        ParticleSystem DeathParticleSystem = deathParticle.GetComponent<ParticleSystem>();
        // MainModule is a struct handle that writes through to the system, so setting startColor
        // on this local changes the particle system.
        ParticleSystem.MainModule DeathParticleMain = DeathParticleSystem.main;

        DeathParticleSystem.Stop();

        DeathParticleMain.startColor = color;

        return DeathParticleSystem;
    }
    private ParticleSystem ColorSpeedlineParticle(Color color, GameObject speedlineParticle)
    {
        ParticleSystem speedlineParticleSystem = speedlineParticle.GetComponent<ParticleSystem>();
        ParticleSystem.ColorOverLifetimeModule speedlineCOL = speedlineParticleSystem.colorOverLifetime;
        Gradient grad = new Gradient();
        // Speedline particles shift from white at birth to the player color at the end of their
        // life.
        grad.colorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(color, 1f) };
        speedlineCOL.color = grad;

        return speedlineParticleSystem;
    }
    private void ColorShrapnel(Color color, GameObject shrapnel)
    {
        // Expects the animator object to have at least four children, each with a SpriteRenderer.
        for (int j = 0; j < 4; j++)
        {
            SpriteRenderer shrapnelRenderer = shrapnel.transform.GetChild(j).GetComponent<SpriteRenderer>();
            // Each renderer gets its own material copy, so the emission color applies only to that
            // renderer. The factor of 1.2 can push channels above 1.
            shrapnelRenderer.material = Instantiate(shrapnelRenderer.material);
            float HDRScale = 1.2f;
            shrapnelRenderer.material.SetColor("_EmissionColor", color * HDRScale);
        }
    }
    public void CreatePowerupPickupParticleAndAddToList(int i, GameObject PowerupPickupParticle, Queue<ParticleSystem> powerupPickupParticlePool)
    {
        GameObject newpowerupPickupParticle = Instantiate(PowerupPickupParticle, transform);
        // Appends the index to the clone's name and stops the clone before queueing it, so it
        // stays idle until played.
        newpowerupPickupParticle.name = newpowerupPickupParticle.name + $"_({i})";
        ParticleSystem newpowerupPickupParticleSystem = newpowerupPickupParticle.GetComponent<ParticleSystem>();
        newpowerupPickupParticleSystem.Stop();
        powerupPickupParticlePool.Enqueue(newpowerupPickupParticleSystem);
    }
}

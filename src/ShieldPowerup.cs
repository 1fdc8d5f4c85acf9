/*
 * Gives a player who touches this pickup six seconds of shield by setting the deadline on both its
 * PlayerImageController, which drives the sprite, and its primary ShootLaser. It then plays a
 * sound and particles and deactivates itself so PowerupSpawner can reuse it.
 */
using UnityEngine;

public class ShieldPowerup : MonoBehaviour
{
    const float PowerupTime = 6;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            AudioController.Instance.PlaySound(Sounds.GetPowerup);

            //Add a shield
            PlayerImageController PIC = collision.transform.GetChild(0).GetComponent<PlayerImageController>();
            PIC.ShieldActiveUntil = Time.time + PowerupTime;
            ShootLaser SL = collision.transform.GetChild(1).GetComponent<ShootLaser>();
            SL.ShieldActiveUntil = Time.time + PowerupTime;

            //Play pickup animation
            ParticleController.Instance.SpawnPowerupPickupParticle(transform.position);

            //Remove the powerup
            gameObject.SetActive(false);
        }
    }
}

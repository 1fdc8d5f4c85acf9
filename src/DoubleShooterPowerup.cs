/*
 * When a Player-tagged collider touches this pickup, it sets that player's double-laser deadline
 * six seconds ahead on the PlayerImageController under child 0. It then plays a sound and
 * particles and deactivates itself so PowerupSpawner can reuse it.
 */
using UnityEngine;

public class DoubleShooterPowerup : MonoBehaviour
{
    const float PowerupTime = 6;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            AudioController.Instance.PlaySound(Sounds.GetPowerup);
            //Add second shooter
            PlayerImageController PIC = collision.transform.GetChild(0).GetComponent<PlayerImageController>();
            PIC.DoubleLaserActiveUntil = Time.time + PowerupTime;

            //Play pickup animation
            ParticleController.Instance.SpawnPowerupPickupParticle(transform.position);
            gameObject.SetActive(false);
        }
    }
}

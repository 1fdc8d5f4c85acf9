/*
 * Drives one player from a single key. Holding the key moves the player along a short acceleration
 * ramp and shoots; releasing it rotates the player, stops shooting and counts a button mash.
 */
using UnityEngine;

public class PlayerInput : PlayerMove
{
    public KeyCode KeyToMove;
    private const float AccelerationTime = .15f;
    private float movementDelay = 0;

    void Update()
    {
        // movementDelay is how long the key has been held. Holding for 0.075 s gives Move a factor
        // of 0.5, which reaches 1 at 0.15 s.
        movementDelay = Input.GetKey(KeyToMove) ? movementDelay + Time.deltaTime : 0;
        if (Input.GetKey(KeyToMove))
        {
            Move(Mathf.Clamp01(movementDelay / AccelerationTime));
            Shoot();
        }
        if (Input.GetKeyUp(KeyToMove))
        {
            Rotate();
            StopShoot();
            SettingsController.Instance.IncrementButtonMashStatistic();
        }
    }

    public void ChangeColor(Color co)
    {
        // Expects the visual child to hold a sprite, a particle system and a light as its first
        // three children.
        Transform VisualChild = transform.GetChild(0);
        VisualChild.GetChild(0).GetComponent<SpriteRenderer>().color = co;
        VisualChild.GetComponent<PlayerImageController>().SetMaterialEmission(co, 2f / 3f);
        ParticleSystem.MainModule PM = VisualChild.GetChild(1).GetComponent<ParticleSystem>().main;
        PM.startColor = co;
        VisualChild.GetChild(2).GetComponent<Light>().color = co;

        shootLaser.color = co;
        secondShootLaser.color = co;
    }

}

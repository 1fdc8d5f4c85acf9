/*
 * Picks the player's sprite and material each frame by comparing two powerup deadlines with
 * Time.time. While a powerup runs, it also shows the second laser, the arrow and a particle
 * effect. Pickups push the deadlines forward and SceneReseter sets them to zero, so these two
 * fields decide what Update shows. SetMaterialEmission gives the player private copies of its four
 * materials, all tinted with one emission color.
 */
using UnityEngine;

public class PlayerImageController : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    GameObject SecondLaser;
    ParticleSystem PlayerParticle;
    GameObject Arrow;

    public Sprite Player;
    public Sprite PlayerShield;
    public Sprite PlayerGun;
    public Sprite PlayerShieldGun;

    public Material MaterialPlayer;
    public Material MaterialPlayerShield;
    public Material MaterialPlayerGun;
    public Material MaterialPlayerShieldGun;

    public float ShieldActiveUntil;
    public float DoubleLaserActiveUntil;
    private void Awake()
    {
        spriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        // The second laser is the parent's child 2, the same object PlayerMove holds as its second
        // ShootLaser. Toggling it here decides whether PlayerMove.Shoot and StopShoot reach it.
        SecondLaser = transform.parent.GetChild(2).gameObject;
        PlayerParticle = transform.GetChild(1).GetComponent<ParticleSystem>();
        Arrow = transform.GetChild(3).gameObject;
    }

    private void Update()
    {
        bool ShieldPowerupActive = Time.time < ShieldActiveUntil;
        bool DoubleLaserPowerupActive = Time.time < DoubleLaserActiveUntil;
        if (ShieldPowerupActive)
        {
            if (DoubleLaserPowerupActive)
            {
                spriteRenderer.sprite = PlayerShieldGun;
                spriteRenderer.material = MaterialPlayerShieldGun;
            }
            else
            {
                spriteRenderer.sprite = PlayerShield;
                spriteRenderer.material = MaterialPlayerShield;
            }
        }
        else if (DoubleLaserPowerupActive)
        {
            spriteRenderer.sprite = PlayerGun;
            spriteRenderer.material = MaterialPlayerGun;

        }
        else
        {
            spriteRenderer.sprite = Player;
            spriteRenderer.material = MaterialPlayer;
        }

        // The deadlines are absolute times, and Time.time is never negative, so a deadline of 0
        // always reads as expired.
        SecondLaser.SetActive(DoubleLaserPowerupActive);
        Arrow.SetActive(DoubleLaserPowerupActive);

        if (ShieldPowerupActive || DoubleLaserPowerupActive)
        {
            PlayerParticle.Play();
        }
        else
        {
            PlayerParticle.Stop();
        }
    }

    public void SetMaterialEmission(Color color, float intensity = 0.66666666666f)
    {
        // Multiplying scales every channel including alpha, so red at the default 2/3 becomes
        // (0.67, 0, 0, 0.67).
        color *= intensity;
        // Copies are made before tinting so that the shared material assets keep their emission.
        MaterialPlayer = Instantiate(MaterialPlayer);
        MaterialPlayerShield = Instantiate(MaterialPlayerShield);
        MaterialPlayerShieldGun = Instantiate(MaterialPlayerShieldGun);
        MaterialPlayerGun = Instantiate(MaterialPlayerGun);

        MaterialPlayer.SetColor("_EmissionColor", color);
        MaterialPlayerShield.SetColor("_EmissionColor", color);
        MaterialPlayerShieldGun.SetColor("_EmissionColor", color);
        MaterialPlayerGun.SetColor("_EmissionColor", color);
    }

    public void StopPlayerParticle()
    {
        PlayerParticle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}

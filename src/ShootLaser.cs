/*
 * Drives one player's laser and its death check. UpdateLaser builds a LaserBeam on first use from
 * this object's position and its -right direction, shows the first segment and recasts it; when
 * the first killer collider is off, it keeps every killer collider off and schedules
 * LateEnableColliders after 0.15 s. StopLaser hides segments, disables colliders and particles and
 * cancels that pending enable; OnDisable calls it too. KillThisPlayer decides a hit: after
 * ShieldActiveUntil it kills the parent player, otherwise it plays the shield sound on a short
 * timer.
 */
using UnityEngine;

public enum Sounds
{
    MusicMenuIntro,
    MusicMenuRepeat,
    MusicMainRepeat,
    Hover,
    Click,
    GetPowerup,
    PlayerDeath,
    PlayerWin,
    ShieldUsed,
    Ready,
    Brawl,
}

public class ShootLaser : MonoBehaviour {
	public Material material;
	public Color color;
	public float Width;
	LaserBeam beam;
	CameraShake cameraShake;
	GameObject LaserContainer;
	/// <summary>
	/// Compared with Time.time, so it holds a game time in seconds.
	/// </summary>
	public float ShieldActiveUntil;
	const float ShootDelayTime = 0.15f;
	public bool IsSecondLaser;
	const string DelayedEnable = "LateEnableColliders";
	const string stopShieldBlockSound = "StopShieldBlockSound";

	void Awake() {
		cameraShake = Camera.main.GetComponent<CameraShake>();
		LaserContainer = GameObject.FindGameObjectWithTag("LaserContainer");
	}

	public void UpdateLaser() {
		if (beam == null) {
			beam = new LaserBeam(gameObject.transform.position, -gameObject.transform.right, material, Width, color, transform.parent.gameObject, this, LaserContainer, IsSecondLaser);
		}
		beam.PlayerKiller[0].SetActive(true);
		beam.LaserObj[0].SetActive(true);
		beam.RecastRay(gameObject.transform.position, -gameObject.transform.right);
		// The IsInvoking guard stops repeated calls from restarting the delay, so colliders come
		// on 0.15 s after the first call that found them off.
		if(!beam.PlayerKillerCollider[0].enabled && !IsInvoking(DelayedEnable)) {
			Invoke(DelayedEnable, ShootDelayTime);
			if (beam != null) {
				for (int i = 0; i < beam.PlayerKillerCollider.Length; i++) {
					if (beam.PlayerKiller[i] != null) {
						beam.PlayerKillerCollider[i].enabled = false;
					}
				}
			}
		}
	}

	public void StopLaser() {
		if(beam != null) {
			for (int i = 0; i < beam.LaserObj.Length; i++) {
				if (beam.LaserObj[i] != null) {
					beam.LaserObj[i].SetActive(false);
					beam.PlayerKillerCollider[i].enabled = false;
					beam.PlayerKiller[i].SetActive(false);
					beam.DisableAllParticles();
				}
			}
		}
		if (IsInvoking(DelayedEnable)) {
			CancelInvoke(DelayedEnable);
		}
	}

	void LateEnableColliders() {
		if (beam != null) {
			for (int i = 0; i < beam.PlayerKillerCollider.Length; i++) {
				if (beam.PlayerKiller[i] != null) {
					beam.PlayerKillerCollider[i].enabled = true;
				}
			}
		}
	}



	public bool KillThisPlayer() {
		// A hit kills only once Time.time is strictly past ShieldActiveUntil: at exactly
		// ShieldActiveUntil it is still blocked.
		if (Time.time > ShieldActiveUntil) {
			if (cameraShake != null) {
				cameraShake.Shake(0.5f, 5.0f);
			}			
			StopLaser();
			AudioController.Instance.PlaySound(Sounds.PlayerDeath);
			if (SceneReseter.Instance != null) {
				SceneReseter.Instance.CheckIfOnlyOnePlayerIsLeft(transform.parent.gameObject);
			}
			transform.parent.gameObject.SetActive(false);
			ParticleController.Instance.SpawnDeathParticleAndShrapnel(transform.position, color);
			ParticleController.Instance.SpawnSpeedline(color);
			return true;
		} else {
			if (!AudioController.Instance.IsPlaying(Sounds.ShieldUsed)) {
				AudioController.Instance.PlaySound(Sounds.ShieldUsed);
			}
			// Cancelling before re-invoking stops the sound 0.2 s after the last blocked hit; hits
			// at 1.0 s and 1.1 s stop it at 1.3 s.
			CancelInvoke(stopShieldBlockSound);
			Invoke(stopShieldBlockSound, 0.2f);
			return false;
		}
	}

	void StopShieldBlockSound() {
		AudioController.Instance.StopSound(Sounds.ShieldUsed);
	}

	void OnDisable() {
		// Any exception from StopLaser is discarded, so disabling goes on.
		try {
			StopLaser();
		} catch {
		}
	
	}
}

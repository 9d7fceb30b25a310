/*
 * Drives an enemy's single reusable bullet. FireWeapon shows it, Update moves it each frame, and
 * once it is more than 10 units away it is hidden and sent back to the position Start recorded.
 */
using UnityEngine;

public class Enemy3D : MonoBehaviour {
	public GameObject playButton;
	public bool fire = true;
	public GameObject bullet;
	public Vector3 bulletStart;

	/// <summary>
	/// Set only by FireWeapon; while it is true, Update advances the bullet.
	/// </summary>
	private bool firedWeapon = false;

	public AudioClip[] exclaimPainSounds;
	public AudioClip[] killSound;
	public AudioClip bulletSound;

	public bool sandBox = false;

	public virtual void Start() {
		if (bullet != null) {
			bulletStart = bullet.transform.localPosition;
		}
	}

	public virtual void Update () {
		if (firedWeapon) {
			// Moves 6 units per second along the enemy's current forward direction, so turning the
			// enemy also steers a bullet already in flight.
			bullet.transform.Translate(transform.forward * Time.deltaTime * 6.0f, Space.World);
		}

		if (bullet != null && Vector3.Distance(bullet.transform.localPosition, transform.localPosition) > 10f) {
			ResetBullet();
		}
	}
	public void PlayPainSound() {
		if (exclaimPainSounds != null && exclaimPainSounds.Length > 0) {
			int index = Random.Range(0, exclaimPainSounds.Length);
			AudioManager.PlayImmediateOneShot(exclaimPainSounds[index], AudioManager.Channel.EnemyVO);
		}
	}

	public void ResetBullet() {
		firedWeapon = false;
		bullet.GetComponent<MeshRenderer>().enabled = false;
		bullet.collider.enabled = false;
		bullet.transform.localPosition = bulletStart;
	}

	public virtual void ActivateActions(GameObject pB) {
		playButton = pB;
	}

	public virtual void StopActions() {
		firedWeapon = false;
		// Unlike ResetBullet, this leaves the bullet's collider enabled.
		bullet.GetComponent<MeshRenderer>().enabled = false;
		bullet.transform.localPosition = bulletStart;

		Transform center = transform.FindChild("CenterOfSpin");
		if (center) {
			center.gameObject.SetActive(false);
		}
	}

	public void FireWeapon() {
		// Does nothing in sandbox mode or when fire is off.
		if (fire && !sandBox) {
			AudioManager.PlayOneShot(bulletSound);
			bullet.GetComponent<MeshRenderer>().enabled = true;
			bullet.collider.enabled = true;
			firedWeapon = true;
		}
	}
}

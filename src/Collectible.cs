/*
 * A pickup that reacts when the player or its body touches it, unless the DalekControl found on or
 * above the touching object is dying. It then plays its animation and sound, disables its
 * collider, raises the shared Dalek_CollectibleCounter.collected and destroys itself after one
 * second. On Start each instance raises totalArtron, then hides itself if its pre/post junction
 * flags don't match TransitionController.completedJunction.
 */
using UnityEngine;

public class Collectible : MonoBehaviour {
	

    public AudioClip collectSound;
    public bool preJunction;
    public bool postJunction;

	void OnTriggerEnter2D(Collider2D other) {

		if (other.gameObject.CompareTag ("Player") || other.gameObject.CompareTag("PlayerBody"))
		{
			if (CanCollect(other.gameObject))
			{
                Animator animator = GetComponent<Animator>();
                animator.enabled = true;

				// Turning the collider off stops a second trigger during the one-second delay
				// before destruction.
				collider2D.enabled = false;
                AudioManager.PlayOneShot(collectSound);
                Object.Destroy(this.gameObject, 1.0f);

				Dalek_CollectibleCounter counter = Object.FindObjectOfType<Dalek_CollectibleCounter>();
				counter.collected++;
			}
		}
        
	}

	void Start()
	{
		Dalek_CollectibleCounter counter = Object.FindObjectOfType<Dalek_CollectibleCounter>();
		// This count happens before the junction check, so collectibles deactivated just below
		// still add to the total.
		counter.totalArtron++;

        if (TransitionController.completedJunction)
        {
            if (preJunction)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (postJunction)
            {
                gameObject.SetActive(false);
            }
        }
	}

	bool CanCollect(GameObject _game_object)
	{
		DalekControl dalek = FindDalekControl (_game_object);
		if (dalek != null && dalek.IsDying ())
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// Walks up the parent chain from the touching object and returns the first DalekControl it
	/// finds, or null at the root.
	/// </summary>
	DalekControl FindDalekControl(GameObject _game_object)
	{
		while (_game_object != null)
		{
			DalekControl control = _game_object.GetComponent<DalekControl>();
			if (control != null)
			{
				return control;
			}

			Transform parent = _game_object.transform.parent;
			if (parent != null)
			{
				_game_object = parent.gameObject;
			}
			else
			{
				return null;
			}
		}

		return null;
	}
}

/*
 * At Start, shows the sprite if the collected Artron is at least requiredArtron and hides it
 * otherwise; equal amounts show it.
 */
using UnityEngine;

public class UI_ArtronBasedObject : MonoBehaviour
{
	public int requiredArtron;

	void Start ()
	{
		float total = PRIROZA.GC_Data.TotalArtronCollected ();

		if (total >= requiredArtron) {
			GetComponent<UISprite> ().alpha = 1;
		} else {
			GetComponent<UISprite> ().alpha = 0;
		}
	}
	
	void Update ()
	{
	
	}
}

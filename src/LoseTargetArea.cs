/*
 * Broadcasts LOSE_TARGET each time a collider tagged PlayerBody enters this trigger, whether or
 * not anything listens.
 */
using UnityEngine;

public class LoseTargetArea : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D _other)
	{
		GameObject other = _other.gameObject;
		if (other.CompareTag("PlayerBody")) {
			Messenger.Broadcast("LOSE_TARGET",MessengerMode.DONT_REQUIRE_LISTENER);
        }
	}
}

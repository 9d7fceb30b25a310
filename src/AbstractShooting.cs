/*
 * Exposes a public shooting flag, hidden from the Inspector, that starts false.
 */
using UnityEngine;

public class AbstractShooting : MonoBehaviour {

	[HideInInspector]public bool shooting = false;
}

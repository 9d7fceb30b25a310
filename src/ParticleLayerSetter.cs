/*
 * At start, puts this object's particle renderer on the Background sorting layer at order -6.
 */
using UnityEngine;

public class ParticleLayerSetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
        particleSystem.renderer.sortingLayerName = "Background";
        particleSystem.renderer.sortingOrder = -6;
	}
}

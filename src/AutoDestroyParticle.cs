/*
 * Destroys its own game object five seconds after Start, using a delayed Invoke by method name.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour {

	public void Start()
	{
		this.Invoke("DestroyParticles", 5.0f);
	}

	private void DestroyParticles()
	{
		Object.Destroy(this.gameObject);
	}
}

/*
 * Each time the object is enabled, gives it a random spin of 100 to 299 degrees per second.
 */
using UnityEngine;

public class StarbaneObjectForExplosion : MonoBehaviour
{	
	void OnEnable()
	{
		rigidbody2D.angularVelocity = Random.Range(100,300) ;
	}
}

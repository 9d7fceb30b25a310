/*
 * Copies the base rigidbody's rotation onto this object's rigidbody on each physics step, so the
 * body keeps the base's angle.
 */
using UnityEngine;

public class DalekBodyAngleSetter : MonoBehaviour
{
	public Rigidbody2D baseRigidBody;

	void FixedUpdate()
	{
		rigidbody2D.rotation = baseRigidBody.rotation;
	}
}

/*
 * While a collider tagged Player is inside this trigger, the assigned body's rotation is locked,
 * and it is zeroed on entry.
 */
using UnityEngine;

public class FixedAngleArea : MonoBehaviour {

	public Rigidbody2D playerRigidBody;
	
	void OnTriggerEnter2D (Collider2D other){
		if(other.gameObject.CompareTag("Player")){
			playerRigidBody.fixedAngle = true;
			playerRigidBody.rotation = 0;
		}
	}
	
	void OnTriggerExit2D (Collider2D other){
		if(other.gameObject.CompareTag("Player")){
			playerRigidBody.fixedAngle = false;
		}
	}
	
}

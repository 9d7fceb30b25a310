/*
 * Reports whether the way beside the robot is free of a door. A one-unit ray from mid-height,
 * forward by default or behind, left or right per the parameter, gives false only when it hits an
 * object tagged "Door"; NOT inverts the answer.
 */
using UnityEngine;

public class OpenDoor : Condition {

	public string face;
	private bool openDoor;	
		
	public override void ParamChanged(string param)
	{
	face = param.ToLower ();
	}
	
	public override bool GetAnswer(GameObject g)
	{
		face = Parameter;
		Vector3 fwd = g.transform.TransformDirection(Vector3.forward);
		Vector3 newposition = new Vector3(g.transform.position.x, g.transform.position.y + g.collider.bounds.size.y/2, g.transform.position.z);
		RaycastHit hit;
		GameObject hitObject = null;
		string colorName = string.Empty;
		
		int layer = g.layer;
		g.layer = 2;
		
		if(face.ToLower() == "behind"){
		fwd = g.transform.TransformDirection(-Vector3.forward);
		}
		if(face.ToLower() == "to left"){
		fwd = g.transform.TransformDirection(Vector3.left);
		}
		if(face.ToLower() == "to right"){
		fwd = g.transform.TransformDirection(Vector3.right);
		}
		
		if(Physics.Raycast(newposition,fwd, out hit,1))
		{
			hitObject = hit.collider.gameObject;
			// Only the Door tag, matched case-sensitively, blocks, so any other hit such as a wall
			// still yields true.
			if(hitObject.gameObject.tag == "Door")
			{
				openDoor = false;
			}
			else{
				openDoor = true;
			}
		}
		else{
			openDoor = true;
		}
		g.layer = layer;
		
		if(conditionType == Condition.ConditionType.NOT)
			openDoor = !openDoor;
		
		return openDoor;
	}
}

/*
 * Reports whether there is ground beside the robot. For "in front", "behind", "to left" or "to
 * right" it casts down from one unit off the robot's pivot in that direction, and any hit within
 * 5000 units counts as floor; NOT inverts the answer.
 */
using UnityEngine;

public class Floor : Condition 
{
	
	public string face;
	private bool floor;
	
	public override void ParamChanged(string param)
	{
		face = param.ToLower ();
	}
	
	public override bool GetAnswer(GameObject g)
	{
		face = Parameter;
		Vector3 fwd = g.transform.TransformDirection(Vector3.forward);
		Vector3 newposition = g.transform.position;
		int layer = g.layer;
		g.layer = 2;
		
		// Any other parameter leaves the ray pointing forward from the pivot, so the answer
		// becomes whether anything lies ahead. TransformDirection ignores scale, so each offset is
		// exactly one unit.
		if(face.ToLower() == "in front"){
		newposition = newposition + fwd;
		fwd = g.transform.TransformDirection(Vector3.down);
		}
		if(face.ToLower() == "behind"){
		newposition = newposition - fwd;
		fwd = g.transform.TransformDirection(Vector3.down);
		}
		if(face.ToLower() == "to left"){
		newposition = newposition + g.transform.TransformDirection(Vector3.left);
		fwd = g.transform.TransformDirection(Vector3.down);
		}
		
		if(face.ToLower() == "to right"){
		newposition = newposition + g.transform.TransformDirection(Vector3.right);
		fwd = g.transform.TransformDirection(Vector3.down);
		}
		
		RaycastHit hit;
		GameObject hitObject = null;
		
		if(Physics.Raycast(newposition,fwd, out hit,5000))
		{
			hitObject = hit.collider.gameObject;
		}
		
		g.layer = layer;
		
		if (hitObject != null)
		{
			floor=true;
		}
		
		else {
			floor=false;
		}
		
		if(conditionType == Condition.ConditionType.NOT)
			floor = !floor;
		
		return floor;
	}
}

/*
 * Tests what the robot faces by casting one ray from its mid-height point, forward by default, or
 * straight down from one unit ahead when the parameter is "edge". The result comes from comparing
 * the hit object's tag, or an EnemyDalek's color, with the parameter, and NOT inverts it.
 */
using UnityEngine;

public class Facing : Condition 
{
	
	public string face;
	private bool facing;
	private string colorName = string.Empty;
	
	public override void ParamChanged(string param)
	{
		face = param.ToLower ();
		
	}
	
	public override bool GetAnswer(GameObject g)
	{
		// Parameter keeps its original case, so the tag test lowercases both sides but the
		// EnemyDalek color match below is case-sensitive.
		face = Parameter;
		Vector3 fwd = g.transform.TransformDirection(Vector3.forward);
		Vector3 newposition = new Vector3(g.transform.position.x, g.transform.position.y + g.collider.bounds.size.y/2, g.transform.position.z);
		int layer = g.layer;
		g.layer = 2;
		colorName = string.Empty;
		
		
		if(face.ToLower() == "edge")
		{
		newposition = newposition + fwd ;
		fwd = g.transform.TransformDirection(Vector3.down);
		}
		
		RaycastHit hit;
		GameObject hitObject = null;
		if(Physics.Raycast(newposition,fwd, out hit,5000))
		{
			hitObject = hit.collider.gameObject;
		}
		
		g.layer = layer;
		
		// For "edge", a hit below the probe point means there is floor ahead and gives false
		// unless that object is itself tagged "edge"; no hit means a drop, so true.
		if (hitObject != null && hitObject.tag.ToLower()==face.ToLower())
		{
			facing=true;
		}
		
		else if (hitObject == null && face.ToLower() == "edge")
		{
		facing = true;
		}
		
		else if (hitObject != null && hitObject.name == "EnemyDalek")
		{
			Dalek3DEnemy de = hitObject.GetComponent<Dalek3DEnemy> ();
			colorName = de.color;
			if (colorName == face){
				facing=true;
				}
			else{
				facing=false;
			}
		}
		else {
			facing=false;
		}
		
		if(conditionType == Condition.ConditionType.NOT)
			facing = !facing;
		
		return facing;
	}
}

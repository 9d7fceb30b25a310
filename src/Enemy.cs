/*
 * Answers whether the first collider within 5000 units straight ahead of the robot's mid-height
 * point has an Enemy3D component whose runtime type name, lowercased, equals the chosen parameter;
 * NOT inverts the answer.
 */
using UnityEngine;

public class Enemy : Condition 
{
	
	public string enemyName;
	private bool enemy;
	
	public override void ParamChanged(string param)
	{
		enemyName = param.ToLower ();
	}
	
	public override bool GetAnswer(GameObject g)
	{
		Vector3 fwd = g.transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		GameObject hitObject = null;
		int layer = g.layer;
		// Layer 2 is Unity's Ignore Raycast layer, so the ray skips the robot's own collider; the
		// original layer is restored right after the cast.
		g.layer = 2;
		
		if (Physics.Raycast(new Vector3(g.transform.position.x, g.transform.position.y + g.collider.bounds.size.y/2, g.transform.position.z),fwd,out hit,5000))
		{
			hitObject = hit.collider.gameObject;
		}
		
		g.layer = layer;
		
		Enemy3D enemy3D = hitObject != null ? hitObject.GetComponent<Enemy3D>() : null;
		if (enemy3D != null && enemy3D.GetType().ToString().ToLower() == enemyName)
		{
			enemy=true;
		} 
		else
		{
			enemy=false;
		}
		if(conditionType == Condition.ConditionType.NOT)
			enemy = !enemy;
		
		return enemy;
		
	}
}

using UnityEngine;

public class Threat : Condition 
{
	public bool threatBool = true;
	/// <summary>
	/// Any parameter other than "true", in any case, inverts the result.
	/// </summary>
	public override void ParamChanged(string param)
	{
		threatBool = (param.ToLower() == "true");
	}
	
	public override bool GetAnswer(GameObject g)
	{
		Vector3 fwd = g.transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		GameObject hitObject = null;
		// The robot is moved to layer 2 during the cast so the ray does not hit its own collider,
		// then returned to its own layer.
		int layer = g.layer;
		g.layer = 2;
		
		// The ray starts half the collider height up and reaches 500 units ahead.
		if (Physics.Raycast(new Vector3(g.transform.position.x, g.transform.position.y + g.collider.bounds.size.y/2, g.transform.position.z),fwd,out hit,500))
		{
			hitObject = hit.collider.gameObject;
		}
		
		g.layer = layer;
		
		bool ret_val = false;
		if (hitObject != null && hitObject.tag == "Enemy")
		{
			ret_val = true;
		} 
		if(!threatBool)
		{
			ret_val=!ret_val;
		}
		if(conditionType == Condition.ConditionType.NOT)
		{
			ret_val = !ret_val;
		}
		return ret_val;
		
	}
}

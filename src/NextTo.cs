/*
 * Checks whether an EnemyDalek of the chosen color is within one unit of the robot's mid-height
 * point. RayOut reads the shared forward and pos fields and probes world forward, left, right and
 * back in that order, stopping once a match sets foundDalek.
 */
using UnityEngine;

public class NextTo : Condition
{
	
	public string face;
	private bool dalek = false;
	private bool foundDalek = false;
	private RaycastHit hit;
	private GameObject temp;
	private Vector3 forward;
	private Vector3 pos;
	private string colorName = string.Empty;
	
	
	public override void ParamChanged(string param)
	{
		face = param.ToLower();
	}
	
	public override bool GetAnswer(GameObject g)
	{
		face = Parameter;
		// foundDalek is a field, so it is cleared on each call; otherwise an earlier match would
		// skip every probe.
		foundDalek = false;
		
		// Rotation is reset to identity so the four probes use fixed axes; the real rotation is
		// restored afterwards.
		Quaternion realRot = g.transform.localRotation;
		g.transform.localRotation = Quaternion.identity;
		
		forward = g.transform.TransformDirection(Vector3.forward);
		pos = new Vector3(g.transform.position.x, g.transform.position.y + g.collider.bounds.size.y/2, g.transform.position.z);
		
		temp = null;
		colorName = string.Empty;
		
		RayOut ();
		
		
		if(!foundDalek)
		{
		forward = g.transform.TransformDirection(-Vector3.right);
		RayOut();
		}
		if(!foundDalek)
		{
		forward = g.transform.TransformDirection(Vector3.right);
		RayOut();
		}
		if(!foundDalek)
		{
		forward = g.transform.TransformDirection(-Vector3.forward);
		RayOut();
		}
		
		g.transform.localRotation = realRot;
		
		// colorName changes only when a probe hits an EnemyDalek and equals face only when the
		// probes stopped on a match, so this test carries that outcome.
		if (colorName == face)
		{
			dalek = true;
		}
		
		else 
		{
			dalek = false;
		}
		
		if(conditionType == Condition.ConditionType.NOT)
		{
			dalek = !dalek;
		}
		return dalek;
	}
	
	private void RayOut()
	{
		// Rays are one unit long, so only adjacent objects count.
		if(Physics.Raycast(pos, forward, out hit, 1))
		{
			temp = hit.collider.gameObject;
			if (temp.name == "EnemyDalek")
			{
				Dalek3DEnemy de = temp.GetComponent<Dalek3DEnemy> ();
				colorName = de.color;
				if (colorName == face){
					foundDalek=true;
				}
			}
		}
	}
	
}

using UnityEngine;

//Purpose of class: the Dalek fires one shot straight ahead
public class ShootAction : Action
{
	public override void CompleteAction(GameObject target)
	{
		target.GetComponent<Dalek>().Shoot();
	}
}

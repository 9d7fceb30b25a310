using UnityEngine;

//Purpose of class: keeps the Dalek still for one second per step, as many seconds as Parameter says
public class WaitAction : Action
{
	public override void CompleteAction(GameObject target)
	{
		if (TakeUnit())
			target.GetComponent<Dalek>().Wait();
	}
}

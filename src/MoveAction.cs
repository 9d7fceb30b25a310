using UnityEngine;

//Purpose of class: moves the Dalek forward one tile per step, as many tiles as Parameter says
public class MoveAction : Action
{
	public override void CompleteAction(GameObject target)
	{
		if (TakeUnit())
			target.GetComponent<Dalek>().Move();
	}
}

using UnityEngine;

//Purpose of class: turns the Dalek about its vertical axis; -90 is a left turn, 90 a right turn
public class TurnAction : Action
{
	public int degrees;

	public TurnAction()
	{
	}

	public TurnAction(int degrees)
	{
		this.degrees = degrees;
	}

	public override void CompleteAction(GameObject target)
	{
		target.GetComponent<Dalek>().Turn(degrees);
	}
}

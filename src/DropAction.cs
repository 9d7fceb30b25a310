using UnityEngine;

//Purpose of class: a hovering Dalek comes back down one level and its hover effect goes off
public class DropAction : Action
{
	private GameObject effect;

	public DropAction()
	{
	}

	public DropAction(GameObject effect)
	{
		this.effect = effect;
	}

	public override void CompleteAction(GameObject target)
	{
		target.GetComponent<Dalek>().Drop(effect);
	}
}

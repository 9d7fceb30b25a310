using UnityEngine;

//Purpose of class: the Dalek rises one level and hovers, with its hover effect on
public class HoverAction : Action
{
	private GameObject effect;

	public HoverAction()
	{
	}

	public HoverAction(GameObject effect)
	{
		this.effect = effect;
	}

	public override void CompleteAction(GameObject target)
	{
		target.GetComponent<Dalek>().Hover(effect);
	}
}

using UnityEngine;

//Purpose of class: a "My Command" block; its body is the program saved under its name, shown and run in its place
//when the run reaches it
public class FunctionCommand : ScopeBlock
{
	private PlayButton playButton;

	public FunctionCommand()
	{
	}

	public FunctionCommand(PlayButton playButton)
	{
		this.playButton = playButton;
	}

	// On the timeline the block is one cell; its body is laid over the blocks it hides while it runs.
	public override int getWidthInCellsRecursive()
	{
		return 1;
	}

	public override int getHeightInCellsRecursive()
	{
		return 1;
	}

	// Blocks dropped on a function go beside it; the body only ever comes from the saved program.
	public override void insertAtStart(SyntaxElement elementToInsert)
	{
		prepend(elementToInsert);
	}

	public override void insertAtEnd(SyntaxElement elementToInsert)
	{
		append(elementToInsert);
	}

	public override SyntaxElement GetFirstSteppable()
	{
		return this;
	}

	public override void CompleteAction(GameObject target)
	{
		ShowBody(true);
	}

	/// <summary>
	/// The first block of the body; PlayButton asks this twice per step, so finding it changes nothing. An
	/// empty body ends the call at once.
	/// </summary>
	public override SyntaxElement GetNextSteppable(GameObject target)
	{
		SyntaxElement first = base.GetFirstSteppable();
		if (first != null)
			return first;
		return GetNextSteppableStepOut(target);
	}

	/// <summary>
	/// The body has run: it is hidden again and PlayButton shows the blocks it hid.
	/// </summary>
	public override SyntaxElement GetNextSteppableStepOut(GameObject target)
	{
		ShowBody(false);
		if (playButton == null)
			playButton = GameObject.Find("PlayButton").GetComponent<PlayButton>();
		playButton.insideFunction = false;
		return base.GetNextSteppableStepOut(target);
	}

	public override void ResetAction()
	{
		ShowBody(false);
	}

	/// <summary>
	/// Shows or hides the body's blocks, with what the Ifs and Repeats in it hold.
	/// </summary>
	void ShowBody(bool on)
	{
		foreach (SyntaxElement element in childElements)
		{
			SyntaxVisuals visuals = (SyntaxVisuals)element.attachedObject;
			if (visuals != null)
			{
				visuals.RunningVisualsReset();
				visuals.gameObject.SetActive(on);
			}
			if (element is IfCommand)
				element.SetIfElementsEnabled(element, on);
			if (element is RepeatCommand)
				element.SetRepeatElementsEnabled(element, on);
		}
	}
}

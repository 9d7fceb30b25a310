using UnityEngine;

//Purpose of class: a drop slot shown while a block is dragged; dropping on it puts the block after or before the
//element it belongs to, or at the start of that element's scope
public class TargetBox : MonoBehaviour
{
	public enum AddType
	{
		After,
		Before,
		StartOfScope
	}

	//the box the dragged block is over, and the one the last drop used
	public static TargetBox currentBox;
	public static TargetBox previousBox;

	[System.NonSerialized]
	public SyntaxElement addTo;
	public AddType addType;

	/// <summary>
	/// Listens for drags from the start and stays hidden until one begins.
	/// </summary>
	void Awake()
	{
		Messenger.AddListener("ENABLE_TARGET_BOXES", Show);
		Messenger.AddListener("DISABLE_TARGET_BOXES", Hide);
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("ENABLE_TARGET_BOXES", Show);
		Messenger.RemoveListener("DISABLE_TARGET_BOXES", Hide);
	}

	void Show()
	{
		gameObject.SetActive(true);
	}

	void Hide()
	{
		if (currentBox == this)
		{
			currentBox = null;
		}
		gameObject.SetActive(false);
	}

	void OnDragOver(GameObject draggedObject)
	{
		currentBox = this;
	}

	void OnDragOut()
	{
		if (currentBox == this)
		{
			currentBox = null;
		}
	}

	/// <summary>
	/// True when a block dropped here would land inside a repeat.
	/// </summary>
	public bool IsInsideRepeat()
	{
		return (addType == AddType.StartOfScope && addTo is RepeatCommand) || addTo.IsInsideRepeatScope();
	}
}

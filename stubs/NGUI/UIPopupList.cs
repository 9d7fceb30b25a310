// Stand-in for NGUI: UIPopupList, a drop-down list of strings. A click opens it (another click, or the selection
// moving to another object, shuts it); there is no drawn list: UICamera.Choose picks an item from an open list,
// which sets the value and shuts it. Setting value (by a pick or by a script) shows it on the list's child
// UILabel and then runs onChange with UIPopupList.current set to the list, even when the value is unchanged.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string selection;

	bool open;
	bool executing;

	static UIPopupList()
	{
		Host.OnReset += () => current = null;
	}

	public string value
	{
		get { return selection; }
		set
		{
			selection = value;
			if (value == null) return;
			UILabel label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = value;
			if (executing) return;
			executing = true;
			UIPopupList old = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = old;
				executing = false;
			}
		}
	}

	public bool isOpen
	{
		get { return open; }
	}

	public void Close()
	{
		open = false;
	}

	void OnClick()
	{
		if (enabled) open = !open;
	}

	void OnSelect(bool isSelected)
	{
		if (!isSelected) Close();
	}

	// A pick from the open list (UICamera.Choose): an item the list does not hold is refused.
	internal void Pick(string item)
	{
		if (!open) return;
		if (items.Count > 0 && !items.Contains(item))
		{
			Debug.LogError("UIPopupList " + name + " has no item " + item);
			return;
		}
		value = item;
		Close();
	}
}

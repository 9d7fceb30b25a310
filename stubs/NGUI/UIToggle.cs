// Stand-in for NGUI: UIToggle, an on/off control. A click flips it. When its value changes it runs onChange with
// UIToggle.current set to it, and at Start it runs onChange once for its starting value (startsActive, or the
// value set before Start), as NGUI does. While one toggle's onChange runs, toggles changed from inside it do not
// run theirs. There is no checkmark to show.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool isActive;
	bool started;

	static UIToggle()
	{
		Host.OnReset += () => current = null;
	}

	public bool value
	{
		get { return started ? isActive : startsActive; }
		set
		{
			if (!started) startsActive = value;
			else Set(value);
		}
	}

	void Start()
	{
		isActive = !startsActive;
		started = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (isActive == state) return;
		isActive = state;
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = null;
			}
		}
	}
}

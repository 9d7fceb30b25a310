// Stand-in for NGUI: UIToggle, an on/off control. A click flips it. When its value changes it runs onChange with
// UIToggle.current set to it, and at Start it runs onChange once for its starting value (startsActive, or the
// value set before Start), as NGUI does. While one toggle's onChange runs, toggles changed from inside it do not
// run theirs. Toggles with the same non-zero group are exclusive: turning one on turns the others off (each of
// those runs its onChange first), and a grouped toggle cannot be turned off by setting false or by a click.
// There is no checkmark to show.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool isActive;
	bool started;

	static UIToggle()
	{
		Host.OnReset += () =>
		{
			current = null;
			list.Clear();
		};
	}

	public bool value
	{
		get { return started ? isActive : startsActive; }
		set
		{
			if (!started) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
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
		if (!started)
		{
			isActive = state;
			startsActive = state;
			return;
		}
		if (isActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != null && other != this && other.group == group) other.Set(false);
			}
		}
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

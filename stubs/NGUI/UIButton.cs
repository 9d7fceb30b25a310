// Stand-in for NGUI: UIButton. A click on its object runs onClick with UIButton.current set to it, unless the
// button is disabled (the component or its collider). Its normal look is kept: defaultColor is applied to the
// widget on its object and normalSprite to the UISprite there; there are no hover or pressed looks, as nothing
// is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] Color normalColor = Color.white;
	[SerializeField] string normalSpriteName;

	static UIButton()
	{
		Host.OnReset += () => current = null;
	}

	public Color defaultColor
	{
		get { return normalColor; }
		set
		{
			normalColor = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	public string normalSprite
	{
		get { return normalSpriteName; }
		set
		{
			normalSpriteName = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(value)) sprite.spriteName = value;
		}
	}

	bool isEnabled
	{
		get { return enabled && (collider == null || collider.enabled); }
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}

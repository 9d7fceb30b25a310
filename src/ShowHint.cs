/*
 * Shows and hides a child "ToolTip" object in response to UI hover, select, press and drag
 * messages. Each frame it also places the tooltip above or below its widget, depending on how far
 * the timeline panel has been pulled. Dragging the widget destroys the tooltip for good, and from
 * then on every handler does nothing.
 */
using UnityEngine;

public class ShowHint : MonoBehaviour {

	[SerializeField]private GameObject hintLabel;

	[SerializeField] private UICamera guiCam;

	[SerializeField]private GameObject timeLine;

	[SerializeField] private Transform pointer;

	[SerializeField] private Transform background;
	// Use this for initialization
	void Start () {
		// Without a "ToolTip" child, hintLabel keeps its inspector value, possibly null, and every
		// handler below skips it.
		if(this.gameObject.transform.FindChild("ToolTip")!=null)
		{
			hintLabel = this.gameObject.transform.FindChild("ToolTip").gameObject;
		}
		timeLine = GameObject.Find("TimelinePanel").gameObject;

		if(hintLabel)
		{
			pointer = hintLabel.transform.FindChild("Pointer");
			background = hintLabel.transform.FindChild("Background");
		}

	}


	void OnHover(bool isOver)
	{
		if (isOver)
		{
			if(hintLabel)
				hintLabel.SetActive(true);
		}
		else
		{
			if(hintLabel)
				hintLabel.SetActive(false);
		}
	} 
	
	void OnSelect(bool isSelected)
	{
		if(!isSelected)
		{
			if(hintLabel)
				hintLabel.SetActive(false);
		}
	}


	void OnPress(bool isPressed)
	{
		if(hintLabel)
			hintLabel.SetActive(true);
	}
	
	
	void OnDragStart()
	{
		if(hintLabel)
		hintLabel.SetActive(false);
	}

	public void DeleteHints()
	{
		if(hintLabel)
		Destroy(hintLabel);
	}


	void OnDrag()
	{
		DeleteHints();
	}

	void Update()
	{
		if(hintLabel)
		{
			// Once the timeline's y reaches its fourth snap position (370 with TimelinePanel's
			// values), the tip moves below the widget with the pointer mirrored; otherwise it sits
			// above.
			if(timeLine.transform.localPosition.y >= timeLine.GetComponent<TimelinePanel>().snapPositions[3])
			{
				// The offset is half the background height plus the pointer height plus half the
				// parent widget height; for example, 40/2 + 10 + 60/2 = 60.
				hintLabel.transform.localPosition = new Vector2(hintLabel.transform.localPosition.x, -(background.GetComponent<UI2DSprite>().height/2) - pointer.GetComponent<UI2DSprite>().height - this.transform.GetComponentInParent<UIWidget>().height/2);


				pointer.localPosition = new Vector2(pointer.localPosition.x, Mathf.Abs(pointer.localPosition.y));
				pointer.localScale = new Vector2(pointer.localScale.x, -1);
			}
			else
			{
				hintLabel.transform.localPosition = new Vector2(hintLabel.transform.localPosition.x, (background.GetComponent<UI2DSprite>().height/2) + pointer.GetComponent<UI2DSprite>().height + this.transform.GetComponentInParent<UIWidget>().height/2);
				
				pointer.localPosition = new Vector2(pointer.transform.localPosition.x, -Mathf.Abs(pointer.localPosition.y));
				pointer.localScale = new Vector2(pointer.localScale.x, 1);
			}
		}
	}

}

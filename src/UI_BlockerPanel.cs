/*
 * Fades this panel out by reversing its TweenAlpha whenever the age gate close message arrives
 * while it is enabled.
 */
using UnityEngine;

public class UI_BlockerPanel : MonoBehaviour
{
	void OnEnable()
	{		
		Messenger.AddListener(UIMessages.UI_CLOSE_AGEGATE, OnAgeGateClose);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener(UIMessages.UI_CLOSE_AGEGATE, OnAgeGateClose);
	}

	void OnAgeGateClose()
	{
		GetComponent<TweenAlpha>().PlayReverse();
	}
}

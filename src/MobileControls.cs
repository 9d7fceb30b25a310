/*
 * Holds on-screen control state for the Dalek. UI events call the Set…Down and Set…Up methods, and
 * gameplay polls the Get… methods. Half a second after enable, the fire and hover buttons are
 * dimmed and disabled if stunning or air control is unavailable.
 */
using UnityEngine;

public class MobileControls : MonoBehaviour
{
	[SerializeField] private UISprite[] m_ButtonList;

	private readonly float[] s_SizeList = { 0.5f, 0.55f, 0.6f, 0.65f };

	private bool m_FirePressed;
	private bool m_HoverPressed;
	private bool m_LeftPressed;
	private bool m_RightPressed;

	private float m_MoveInput;

	private int m_ButtonSizeIndex;

	private void OnEnable()
	{
		// Invoke calls these methods by name, so the strings must match the method names.
		Invoke( "SetFireButtonAvailability", 0.5f );
		Invoke( "SetHoverButtonAvailability", 0.5f );
	}

	public void SetFireButtonAvailability()
	{
		// Slot 0 of m_ButtonList is the fire button and slot 1 the hover button.
		if( !FindObjectOfType<DalekShooting>().CanStun() )
		{
			m_ButtonList[0].gameObject.GetComponent<UIButton>().enabled = false;
			m_ButtonList[0].alpha = 0.5f;
		}
	}

	public void SetHoverButtonAvailability()
	{
		if( FindObjectOfType<DalekControl>().airControlType == DalekControl.AirControlType.None )
		{
			m_ButtonList[1].gameObject.GetComponent<UIButton>().enabled = false;
			m_ButtonList[1].alpha = 0.5f;
		}
	}

	public bool GetFireInput()
	{
		return m_FirePressed;
	}

	public bool GetHoverInput()
	{
		return m_HoverPressed;
	}

	public float GetMoveInput()
	{
		return m_MoveInput;
	}

	public void SetFireDown()
	{
		//Fire Button
		m_FirePressed = true;
	}

	public void SetFireUp()
	{
		m_FirePressed = false;
	}

	public void SetHoverDown()
	{
		//Hover Button
		m_HoverPressed = true;
	}

	public void SetHoverUp()
	{
		m_HoverPressed = false;
	}

	public void SetLeftDown()
	{
		//Move Button Left
		m_LeftPressed = true;
		UpdateButtonMove();
	}

	public void SetLeftUp()
	{
		m_LeftPressed = false;
		UpdateButtonMove();
	}

	public void SetRightDown()
	{
		//Move Button Right
		m_RightPressed = true;
		UpdateButtonMove();
	}

	public void SetRightUp()
	{
		m_RightPressed = false;
		UpdateButtonMove();
	}

	private void UpdateButtonMove()
	{
		//Which direction should Dalek move
		m_MoveInput = m_LeftPressed ? -1 : 0;

		if( m_RightPressed )
		{
			++m_MoveInput;
		}

	}

}

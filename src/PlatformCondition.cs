using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A condition that doors, platforms and enemy awareness poll. On its own it is a trigger volume that holds
/// while the player or a boulder is inside it; subclasses set triggering themselves.
/// </summary>
public class PlatformCondition : MonoBehaviour
{
	protected bool triggering;

	private List<Collider2D> m_Inside = new List<Collider2D>();


	//	Use this for initialization
	protected void Start()
	{
		ClearTriggering();
	}


	public bool IsTriggering()
	{
		return triggering;
	}


	//	Called on reset: nothing counts as inside until it enters again.
	public void ClearTriggering()
	{
		m_Inside.Clear();
		triggering = false;
	}


	private void OnTriggerEnter2D( Collider2D _other )
	{
		if( ( _other.gameObject.CompareTag( "Player" ) || _other.gameObject.CompareTag( "PlayerBody" ) || _other.GetComponent<Boulder>() != null ) && !m_Inside.Contains( _other ) )
		{
			m_Inside.Add( _other );
			triggering = true;
		}
	}


	private void OnTriggerExit2D( Collider2D _other )
	{
		// Only what entered here leaves here, so a subclass's own triggering is left alone.
		if( m_Inside.Remove( _other ) && m_Inside.Count == 0 )
		{
			triggering = false;
		}
	}
}

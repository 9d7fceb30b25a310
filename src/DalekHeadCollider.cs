/*
 * Keeps a list of the "Ground" layer colliders currently in contact with this object. A collider
 * is added on collision enter, never twice, and removed on exit, so IsTouching reports whether any
 * ground contact remains. Start looks up the layer index that both handlers compare against.
 */
using UnityEngine;
using System.Collections.Generic;

public class DalekHeadCollider : MonoBehaviour
{
	int m_GroundLayer;

	List<Collider2D> m_ColliderList = new List<Collider2D>( );

	void Start( )
	{
		m_GroundLayer = LayerMask.NameToLayer( "Ground" );
	}

	void OnCollisionEnter2D( Collision2D _collision )
	{
		Collider2D collider = _collision.collider;

		if ( collider.gameObject.layer == m_GroundLayer && !m_ColliderList.Contains( collider ) )
		{
			m_ColliderList.Add( collider );
		}
	}

	void OnCollisionExit2D( Collision2D _collision )
	{
		Collider2D collider = _collision.collider;

		if ( collider.gameObject.layer == m_GroundLayer && m_ColliderList.Contains( collider ) )
		{
			m_ColliderList.Remove( collider );
		}
	}

	public bool IsTouching( )
	{
		return m_ColliderList.Count > 0;
	}
}

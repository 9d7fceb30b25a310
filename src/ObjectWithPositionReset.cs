using UnityEngine;

/// <summary>
/// An object the player can move about (Boulder) that goes back to where the level placed it, at rest, on
/// every RESET.
/// </summary>
public class ObjectWithPositionReset : MonoBehaviour
{
	private Vector3 m_StartPosition;
	private Quaternion m_StartRotation;

	void Awake()
	{
		m_StartPosition = transform.position;
		m_StartRotation = transform.rotation;

		Messenger.AddListener( "RESET", OnPositionReset );
	}

	void OnDestroy()
	{
		Messenger.RemoveListener( "RESET", OnPositionReset );
	}

	void OnPositionReset()
	{
		transform.position = m_StartPosition;
		transform.rotation = m_StartRotation;

		Rigidbody2D body = rigidbody2D;
		if( body != null )
		{
			body.velocity = Vector2.zero;
			body.angularVelocity = 0.0f;
		}
	}
}

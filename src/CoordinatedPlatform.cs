using UnityEngine;

/// <summary>
/// Ground that moves: it reports how far it moved since the previous frame, so that DalekControl, standing on
/// it, is carried along by the same amount.
/// </summary>
public class CoordinatedPlatform : MonoBehaviour
{
	private Vector3 m_LastPosition;
	private Vector3 m_LastMove;
	private int m_LastFrame = -1;

	void Awake()
	{
		m_LastPosition = transform.position;
	}

	void Update()
	{
		TrackMove();
	}

	public Vector3 GetLastMove()
	{
		TrackMove();
		return m_LastMove;
	}

	private void TrackMove()
	{
		// Measured once a frame, by whichever asks first, so the order of the Updates does not matter.
		if( m_LastFrame == Time.frameCount )
			return;

		m_LastFrame = Time.frameCount;
		m_LastMove = transform.position - m_LastPosition;
		m_LastPosition = transform.position;
	}
}

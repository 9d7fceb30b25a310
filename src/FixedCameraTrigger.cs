/*
 * While the Player-tagged object is inside this 2D trigger, the shared PlatformerCamera uses a
 * fixed view: the set position and zoom if cameraPosition is assigned, otherwise zoom only.
 * Leaving the trigger, or disabling this component while still inside, returns the camera to
 * normal mode.
 */
using UnityEngine;

public class FixedCameraTrigger : MonoBehaviour {
	public GameObject cameraPosition;
	public float zoomLevel;
	/// <summary>
	/// This is set only by this trigger, so OnDisable undoes only its own change.
	/// </summary>
	private bool fixedMode;
 
	void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("Player"))
        {
			fixedMode = true;
        	Camera m_camera = PlatformerCamera.GetCamera();
        	PlatformerCamera m_platformerCamera = m_camera.GetComponent<PlatformerCamera>();

			if (cameraPosition != null)
			{
				m_platformerCamera.SetupFixedCamera(cameraPosition.transform.position, zoomLevel);
			}
			else
			{
				m_platformerCamera.SetupFixedZoom(zoomLevel);
			}
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			fixedMode = false;
			ExitFixedMode();
		}

	}

    void OnDisable()
    {
		if (fixedMode)
		{
			ExitFixedMode();
		}
    }

	private void ExitFixedMode()
	{
		Camera m_camera = PlatformerCamera.GetCamera();
		if (m_camera != null)
		{
			PlatformerCamera m_platformerCamera = m_camera.GetComponent<PlatformerCamera>();
			if (m_platformerCamera != null)
			{
				m_platformerCamera.ExitFixedMode();
			}
		}
	}
}

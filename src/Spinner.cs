using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float rotationSpeed = 30f;
	
	private void Start()
	{
	}
	
	/// <summary>
	/// Turns about Y at 30 degrees per second since level load, wrapped at 360, which is one full
	/// turn every 12 seconds.
	/// </summary>
	private void Update()
	{
		transform.localRotation = Quaternion.Euler(0f, Time.timeSinceLevelLoad * 30f % 360, 0f);	

	}


}

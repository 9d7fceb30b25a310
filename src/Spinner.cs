using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float rotationSpeed = 30f;
	
	private void Start()
	{
	}
	
	/// <summary>
	/// Turns about Y at rotationSpeed degrees per second since level load, wrapped at 360.
	/// </summary>
	private void Update()
	{
		transform.localRotation = Quaternion.Euler(0f, Time.timeSinceLevelLoad * rotationSpeed % 360, 0f);	

	}


}

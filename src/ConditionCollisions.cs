using UnityEngine;

//put on condition blocks
public class ConditionCollisions :  MonoBehaviour 
{
	//variables
	public bool remove = false;
	
	//bool to check when the collider has already been removed
	public static bool alreadyRemoved = false;
	
	/// <summary>
	/// Empty handler; no collision response.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
	}
}

using UnityEngine;


public class StarbaneExplosionObjectsContainer : MonoBehaviour
{	
	public float m_explosionLength = 5;
	
	GameObject[] childList;
	float currentTime;
	int childCount;
	
	void Start()
	{
		//Find out how many children there are
		foreach (Transform childTransform in transform)
		{
			childCount++;
		}
		
		//Create the list and populate it
		int i = 0;
		// Array is sized in a first pass, then filled in a second.
		childList = new GameObject[childCount];
		foreach (Transform childTransform in transform)
		{
			childList[i] = childTransform.gameObject;
			i++;
		}
		
	}//END Start()
	
	void Update()
	{
		if(childCount == 0)
			return;
			
		currentTime += Time.deltaTime;
		
		//Activate the children one after another over the explosion length
		int count = 0;
		foreach(GameObject child in childList)
		{
			// Child n activates at length/count*n; e.g. 5 s and 10 children gives one every 0.5 s,
			// the first at once.
			if(currentTime > m_explosionLength / childCount * count)
			{
				child.SetActive(true);
			}
			count++;
		}//END foreach()
			
	}//END Update()
}

using UnityEngine;

public class GAPI_Init : Singleton<GAPI_Init>
{

	GameObject EvreNexAndGapiCenter;
	public GameObject evreNexAndGapiCenterPrefab;

	protected GAPI_Init()
	{
	}
	void Awake ()
	{
		// The existing EvreNex object is searched by name so scene reloads don't duplicate it.
		if (GameObject.Find ("EvreNex") == null) 
		{
			// Falls back to the Resources prefab when none is assigned.
			EvreNexAndGapiCenter = (GameObject)GameObject.Instantiate (evreNexAndGapiCenterPrefab != null ? evreNexAndGapiCenterPrefab : Resources.Load("Data/GAPI/EvreNexAndGapiCenter",typeof(GameObject)));
			EvreNexAndGapiCenter.name = "EvreNex";
			DontDestroyOnLoad (EvreNexAndGapiCenter);
		}
	}//END Awake()
	void Update () 
	{
	
	}//END Update()
}

/*
 * A platform action that spawns a copy of the configured object at this platform's position once
 * its triggers fire and the delay passes; its warning and stop actions do nothing.
 */
using UnityEngine;

public class PlatformPrefabCreator : PlatformWithAction
{
	public GameObject m_objectToInstantiate;
	
	private void Start()
	{
	}
	
	public override void PerformWarning()
	{
	}
	
	public override void PerformAction()
	{
		// Only the position is set, so the copy keeps the prefab's rotation and has no parent.
		GameObject instance = (GameObject)GameObject.Instantiate(m_objectToInstantiate);
		instance.transform.position = transform.position;
	}
	
	public override void StopAction()
	{
		
	}
}

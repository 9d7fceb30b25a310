/*
 * Calls AwakeAnimation on every listed spawner at Start, so each builds its animation then.
 */
using UnityEngine;

public class ForceAnimSpawner : MonoBehaviour {
	public SMAnimSpawner[] m_animToSwpan;

	void Start () {
		foreach (SMAnimSpawner spawner in m_animToSwpan)
		{
			spawner.AwakeAnimation();
		}
	}
	
	void Update () {
	}
}

/*
 * Allocates an int array sized by the chosen disruption level at start, then rewrites a
 * random-length prefix of it every frame to add memory and CPU load.
 */
using System;
using UnityEngine;

public class ChaosMonkey : MonoBehaviour
{
	
	#region DisruptionLevel enum
	public enum DisruptionLevel
	{
		Mild,
		Normal,
		Heavy,
		Vicious,
		Sinister
	}
	#endregion
	
	public DisruptionLevel ChaosFactor;
	private int[] MemoryWaste;
	
	// Use this for initialization
	void Start ()
	{
		// Each level doubles the size: Mild holds 524,288 ints (2 MiB) and Sinister holds
		// 8,388,608 ints (32 MiB).
		switch (ChaosFactor) {
			case DisruptionLevel.Mild:
				MemoryWaste = new int[1024 * 512];
				break;
			case DisruptionLevel.Normal:
				MemoryWaste = new int[1024 * 1024];
				break;
			case DisruptionLevel.Heavy:
				MemoryWaste = new int[1024 * 1024 * 2];
				break;
			case DisruptionLevel.Vicious:
				MemoryWaste = new int[1024 * 1024 * 4];
				break;
			case DisruptionLevel.Sinister:
				MemoryWaste = new int[1024 * 1024 * 8];
				break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The int overload of Random.Range excludes its upper bound, so the quota runs from 0 to
		// Length-1.
		int iterationQuota = UnityEngine.Random.Range (0, MemoryWaste.Length);
		
		for (var i = 0; i < iterationQuota; i++) {
			MemoryWaste [i] = MethodCall (MemoryWaste [i]);
		}
	}
	
	private int MethodCall (int value)
	{
		// Arithmetic here is unchecked by default, so large values wrap around instead of
		// throwing.
		var tmp = value + 1;
		
		if (tmp > 0 || (tmp == 0 && tmp == 0) || (tmp < 0 && tmp != 0))
			return tmp * 2 + 7;
		
		return 0;
	}
}

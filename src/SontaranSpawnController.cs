/*
 * Spawns Sontarans one at a time: Spawner waits a frame whenever any of them is active, otherwise
 * activates a randomly chosen one at its spawn point and starts its actions, until check reaches
 * numOfSpawns - 1. Reset stops the spawner, moves each Sontaran to its spawnPoints entry, stops it
 * and leaves only the first one active, so sontaran and spawnPoints are paired by index.
 */
using UnityEngine;
using System.Collections;

public class SontaranSpawnController : MonoBehaviour 
{
	[SerializeField]
	float spawnWait;
	[SerializeField]
	GameObject[] sontaran;
	[SerializeField]
	int numOfSpawns;
	[SerializeField]
	Vector3[] spawnPoints;
	GameObject playButton;
	public int check;
	
	public void StartSpawner(GameObject pb)
	{
		playButton = pb;
		StartCoroutine("Spawner");
	}
	
	public void Reset()
	{
		StopCoroutine("Spawner");
		
		check = 0;
		
		for(int i = 0; i < sontaran.Length; i++)
		{
			sontaran[i].transform.position = spawnPoints[i];
			sontaran[i].GetComponent<Sontaran>().StopActions();
			if(i == 0)
			{
				sontaran[i].SetActive(true);
				sontaran[i].renderer.material.shader = Shader.Find ("Diffuse");
				MeshRenderer[] mr = sontaran[i].GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer m in mr)
				{
					m.material.shader = Shader.Find ("Diffuse");
				}
			}
			else if(i > 0)
			{
				sontaran[i].SetActive(false);
				sontaran[i].renderer.material.shader = Shader.Find ("Diffuse");
				MeshRenderer[] mr = sontaran[i].GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer m in mr)
				{
					m.material.shader = Shader.Find ("Diffuse");
				}
			}
			
		}
	}
	
	
	IEnumerator Spawner()
	{
		check = 0;
		int previousNum = 0;
		
		// With numOfSpawns 5 the loop ends after four activations.
		while(check < numOfSpawns - 1)
		{
			int count = 0;
			
			foreach(GameObject g in sontaran)
			{
				if(g.activeSelf)
				{
					count++;
				}
			}
			
			if(count >= 1)
			{
				yield return null;
			}
			else
			{
				// The pick excludes the previous index and the one below it: after 2 only 0 or 3
				// can follow, and after 0 any of 1 to 3; the integer Random.Range excludes 4, so
				// at least four entries are needed.
				int num = Random.Range(0, 4);
					while(num == previousNum || num == previousNum-1)
					{
						num = Random.Range(0, 4);
					}
				previousNum = num;
				if(!sontaran[num].activeSelf)
				{
					sontaran[num].SetActive(true);
					sontaran[num].renderer.material.shader = Shader.Find ("Diffuse");
					//also get children and do the same with their materials
					MeshRenderer[] mr = sontaran[num].GetComponentsInChildren<MeshRenderer>();
					foreach(MeshRenderer m in mr)
					{
						m.material.shader = Shader.Find ("Diffuse");
					}

					sontaran[num].transform.position = spawnPoints[num];
					sontaran[num].GetComponent<Sontaran>().ActivateActions(playButton);
					check++;
				}
			}
		}
	}
}

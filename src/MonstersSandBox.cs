/*
 * Randomly places between three and seven enemies on distinct spawn points in Start and never
 * reports a win. Each pick avoids reusing a position and avoids repeating the previous enemy
 * prefab or rotation index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonstersSandBox : Winning
{

    [SerializeField]
    private Vector3[] spawnPositions;

    [SerializeField]
    private GameObject[] enemies;

    [SerializeField]
    private float[] rotations;
    // Use this for initialization
    void Start()
    {

       
        List<int> previousPos = new List<int>();
        int currentPosIndex = Random.Range(0, spawnPositions.Length);
        int noOfSpawns = Random.Range(3, 8);
        

        int previousPrefab = -1;
        int previousRotation = -1;

      

        for (int i = 0; i < noOfSpawns; i++)
        {

            // Redraws until an unused position comes up, so spawnPositions needs at least as many
            // entries as noOfSpawns for this loop to finish.
            while (previousPos.Exists(x => x == currentPosIndex))
            {   
                currentPosIndex = Random.Range(0, spawnPositions.Length);
            }

            previousPos.Add(currentPosIndex);
            int prefabIndex = Random.Range(0, enemies.Length);

            while ( prefabIndex == previousPrefab) 
            {
                // Steps to a neighbouring index instead of redrawing; with three prefabs and 2
                // used last, a draw of 2 becomes 1.
                if (prefabIndex < enemies.Length - 1) prefabIndex += 1;
                else prefabIndex -= 1;
            }

         
            int ranRotation = Random.Range(0, rotations.Length);

            while (ranRotation == previousRotation)
            {

                if (ranRotation < rotations.Length - 1) ranRotation += 1;
                else ranRotation -= 1;
            }

            //create monster
            GameObject temp = GameObject.Instantiate( enemies[prefabIndex], spawnPositions[currentPosIndex], Quaternion.identity) as GameObject;
            // The chosen value is written straight into the quaternion's y component, not
            // converted from an angle.
            temp.transform.rotation = new Quaternion(temp.transform.rotation.x, rotations[ranRotation], temp.transform.rotation.z, temp.transform.rotation.w);

            previousPrefab = prefabIndex;
            previousRotation = ranRotation;
        }

		// remove the main menu music because the level can be randomised.
		MenuMusic.DestroyMenuMusic();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override bool CheckWinningCondition()
    {
        return false;
    }



}

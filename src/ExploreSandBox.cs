/*
 * Sandbox goal that, on start, moves the target to a random preset position with its paired
 * rotation and stops the menu music; its winning check always returns false.
 */
using UnityEngine;

public class ExploreSandBox : Winning {

    [SerializeField]
    private Vector3[] spawnPositions;

    [SerializeField]
    private float[] rotations;
    // Use this for initialization
	void Start () 
    {
        // Positions and rotations are paired by index, so rotations needs at least as many entries
        // as spawnPositions.
        int i = Random.Range(0, spawnPositions.Length);
        target.transform.localPosition = spawnPositions[i];
        // The raw quaternion y component is taken from rotations; it is not an Euler angle.
        target.transform.FindChild("Dalek_01").transform.rotation = new Quaternion(target.transform.rotation.x, rotations[i], target.transform.rotation.z, target.transform.rotation.w);

        MenuMusic.DestroyMenuMusic();
    }

    void Update()
    {

    }

    public override bool CheckWinningCondition()
    {
        return false;
    }
}

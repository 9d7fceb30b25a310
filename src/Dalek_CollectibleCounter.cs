using UnityEngine;

public class Dalek_CollectibleCounter : MonoBehaviour {

    public int collected;
    public int totalArtron;

	// Use this for initialization
	void Start () 
    {
        // Only the collected count is reset; the total is built up by collectibles in their own
        // Start.
        collected = 0;
	}
}

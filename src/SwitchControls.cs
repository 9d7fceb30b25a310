/*
 * Lowers a bridge by playing its "BridgeDrop" animation forward and disabling its collider, and
 * raises it by playing the clip backward. The down flag stops repeat activations from replaying
 * the drop.
 */
using UnityEngine;

public class SwitchControls : MonoBehaviour {
	[SerializeField] private GameObject objectToChange;
	private bool down;
	public AudioClip bridgeDown;
    
	// Use this for initialization
	void Start () {
	    
	}
	
	public void ActivateSwitch()
	{
		if(objectToChange!=null)
		{
			// Only an object named exactly "Bridge" reacts; Reset restores the "bridge" tag that
			// is cleared here.
			if(objectToChange.name == "Bridge" && !down)
			{
				objectToChange.transform.tag = "Untagged";
				objectToChange.GetComponent<Animation>()["BridgeDrop"].speed = 1;
				objectToChange.GetComponent<Animation>().Play();
				objectToChange.GetComponent<BoxCollider>().enabled = false;
				down = true;
				AudioManager.PlayOneShot(bridgeDown);
			}
		}
	}

	public void Reset()
	{
		if(objectToChange!=null)
		{
			objectToChange.GetComponent<Animation>()["BridgeDrop"].speed = -1;
			objectToChange.GetComponent<Animation>().Play();
			objectToChange.GetComponent<BoxCollider>().enabled = true;
			objectToChange.transform.tag = "bridge";
			down = false;
		}
	}
}

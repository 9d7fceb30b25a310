/*
 * At Start, deactivates this object based on TransitionController.completedJunction: with
 * m_deactivateOnJunctionExit when returning from a junction, with m_deactivateOnStart otherwise.
 */
using UnityEngine;

public class LevelSection : MonoBehaviour {
	public bool m_deactivateOnStart = false;
    public bool m_deactivateOnJunctionExit = false;

	// Use this for initialization
	void Start () {
        if (TransitionController.completedJunction && m_deactivateOnJunctionExit)
        {
            gameObject.SetActive(false);
        }

        if (!TransitionController.completedJunction && m_deactivateOnStart)
        {
            gameObject.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}

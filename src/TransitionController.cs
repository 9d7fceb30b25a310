using UnityEngine;

//Purpose of class: carries the state of a trip from a platformer level into a puzzle junction and back across the
//scene loads, and, in the Transition scene, loads the puzzle the junction asked for
public class TransitionController : MonoBehaviour {

	public static bool completedJunction;
	public static string completedJunctionName;
	public static int artronCollectedInPlatformer;
	public static string puzzleToLoad;
	public static string platformerLevel;

	void Start()
	{
		Application.LoadLevel(puzzleToLoad);
	}
}

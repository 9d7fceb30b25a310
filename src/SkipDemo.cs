/*
 * Skip button for the enemy demo. It hides when no PuzzleMainCamera exists. A press logs a skip
 * with the level's Winning type name, stops the demo animation and hides the button. Update also
 * hides it once the demo stops running.
 */
using UnityEngine;

public class SkipDemo : MonoBehaviour
{
    GameObject demoCamera;

    [SerializeField]
    private CorrectInstructionDemo CID;

    EnemyDemo ED;

    public AudioClip click;

	// Use this for initialization
	void Start ()
    {
        demoCamera = GameObject.Find("PuzzleMainCamera");
        if (demoCamera == null)
            gameObject.SetActive(false);
        else
            ED = demoCamera.GetComponent<EnemyDemo>();
	}

    public void StopDemo()
    {
        AudioManager.PlayOneShot(click);
        GameObject winning = GameObject.Find("Winning");
        if (winning != null) {
            StatLogger.LogEvent("game_click", "skip", "game_level_name", winning.GetComponent<Winning>().GetType().Name);
        }
        // ED is set only when the camera was found; without it the button was already hidden in
        // Start.
        ED.StopEnemyAnimation();
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {
        if (ED != null && !ED.run && gameObject.activeSelf)
            gameObject.SetActive(false);
	}
}

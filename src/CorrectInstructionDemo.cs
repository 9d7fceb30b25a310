using UnityEngine;

//used to show the correct function in the menu for all the levels
public class CorrectInstructionDemo : MonoBehaviour {

	public AudioClip click;

	[SerializeField] GameObject timeLinePanel;
	[SerializeField] PlayButton pb;
	[SerializeField] TweenAlpha bottomSection;
	[SerializeField] RootSyntaxContainer rsc;
	[SerializeField] LoadFunction LF;
	[SerializeField] GameObject[] buttons;
	[SerializeField] GameObject popUp;

	Winning winScript;
	int numOfCommands;

	void Start () {
		// Fits the collider to the widget so the full button area can be clicked.
		GetComponent<UIWidget>().ResizeCollider();
	}
	
	//disble collider for other buttons
	void OnEnable() {
		// While this is shown other buttons cannot be clicked; OnDisable gives them back.
		if (buttons.Length > 0) {
			foreach (GameObject b in buttons) {
				b.collider.enabled = false;
			}
		}
	}
	
	//enable all buttons collider
	void OnDisable() {
		if (buttons.Length > 0) {
			foreach (GameObject b in buttons) {
				b.collider.enabled = true;
			}
		}
	}
	
	//when clicked work with logic that shows correct answer
	void OnClick() {
		
		// The same script is on several buttons; the object name picks the action.
		if (gameObject.name == "NoButton") {
			gameObject.transform.parent.gameObject.SetActive(false);
		}
		else if (gameObject.name != "HintButton") {
			AudioManager.PlayOneShot(click);
			Winning winScript = GameObject.Find("Winning").GetComponent<Winning>();
			// Marks the level as solved for the player so the win logs no command count.
			winScript.userPressedSolve = true;
			StatLogger.LogEvent("game_click","solve", "game_level_name", winScript.GetType().Name);
			// Starts the demo on the parent's instance, which holds the LoadFunction and links.
			gameObject.transform.parent.gameObject.GetComponentInParent<CorrectInstructionDemo>().StartDemo();
		}
	}
	
	//load the correct tyep of answer
	public void StartDemo () {
		if (GetComponent<LoadFunction>() != null) {
			Delete();
			winScript = GameObject.Find("Winning").GetComponent<Winning>();
			// Answer file name is the level's type name plus _FullAnswer.
			GetComponent<LoadFunction>().LoadInFunction("PuzzleJunctionAnswers/" + winScript.GetType().ToString() + "_FullAnswer");
			popUp.SetActive(false);
		}
	}

	//once the answer is loaded, play it
	void Update () {
		// Loading finishes later; the loaded flag is read here and cleared so the demo plays once.
		if (GetComponent<LoadFunction>() != null && GetComponent<LoadFunction>().loaded == true) {
			pb.Reset();
			pb.PlayStart();
			GetComponent<LoadFunction>().loaded = false;
		}
	}
	
	//delete all commands that were shown before
	void Delete () {
		((ScopeBlock)rsc.syntaxElement).childElements.Clear();
		int children = rsc.transform.childCount;
		// Goes backwards and stops before index 0, so the first child is always kept.
		for (int i = children - 1; i > 0; i--) {
			if (rsc.transform.GetChild(i).name != "PanelEnds" && rsc.transform.GetChild(i).name != "LineAnchor") {
				Destroy(rsc.transform.GetChild(i).gameObject);
			}
			else {
				// Panel ends and line anchor are kept and their start/end markers put back in
				// place.
				StartEndVisuals[] startEnd = rsc.transform.GetChild(i).GetComponentsInChildren<StartEndVisuals>();
				foreach(StartEndVisuals visual in startEnd) {
					visual.gameObject.transform.localPosition = visual.startPos;
					visual.Start();
				}
			}
		}
	}
}

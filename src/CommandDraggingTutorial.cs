using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Used for animating tutorial for which command to drag
public class CommandDraggingTutorial : MonoBehaviour {

	//commands to be animated
	[SerializeField] List<CommandList.commands> commandsToUnlock = new List <CommandList.commands>();

	public bool showDrag = false;
	public int currentCommmand = 0;
	public Vector3 endPos;

	List<GameObject> commandObjects = new List<GameObject>();
	List<Vector3> commandStartPos = new List<Vector3>();

	GameObject rootScope, currentHand, commandTray;
	float elapsedTime = 0.0f, timeSinceLastInput = 0.0f;
	Winning win;
	
	float inputCheck = 3.1f, conditionOffset = 10.0f;
	
	//sets up the ability to show animations in game
	public void SetUpDraggingTutorial(){
		rootScope = GameObject.Find("RootScope").gameObject;
		foreach (CommandList.commands c in commandsToUnlock){
			GameObject originalObject = getGameObject(c.ToString());
			// Makes a ghost copy of each command for the hint; it loses its visuals, drag item and
			// colliders so it cannot be picked up.
			GameObject tempObject = Instantiate(originalObject, originalObject.transform.localPosition, Quaternion.identity) as GameObject;
			tempObject.transform.parent = originalObject.transform.parent;
			tempObject.transform.localScale = new Vector3(1, 1, 1);
			tempObject.transform.localPosition = originalObject.transform.localPosition;
			Destroy(tempObject.GetComponent<SyntaxVisuals>());
			Destroy(tempObject.GetComponent<UIDragDropItem>());
			Destroy(tempObject.GetComponent<BoxCollider>());
			if (tempObject.transform.FindChild("DropDownParameters") != null) {
				Destroy(tempObject.transform.FindChild("DropDownParameters").gameObject.collider);
			}

			GameObject hand = GameObject.Find("TutorialHand");
			GameObject newHand = Instantiate(hand, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			newHand.transform.parent = tempObject.transform;
			newHand.transform.localScale = new Vector3(1, 1, 1);
			newHand.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 150));
			newHand.transform.localPosition = new Vector3(200, 240, 0);
			newHand.SetActive(false);
			
			tempObject.GetComponent<UIWidget>().alpha = .5f;
			commandObjects.Add(tempObject);
			// A zero endPos means the target is found at runtime, so the ghost moves under the
			// root scope and stays hidden until then.
			if (endPos == new Vector3(0, 0, 0)) {
				tempObject.transform.parent = rootScope.transform;
				tempObject.GetComponent<UIWidget>().alpha = 0;
			}
			// Stores only x and y, so the lerp runs with z at zero.
			commandStartPos.Add(new Vector3(tempObject.transform.localPosition.x, tempObject.transform.localPosition.y));
		}
		currentCommmand = 0;
		win = FindObjectOfType<Winning>();
	}
	
	//start the animation
	public void StartAnimation(){
		elapsedTime = 0;
		// A hint still running would share elapsedTime with the new one, so it stops first.
		StopCoroutine("RunAnimation");
		StartCoroutine("RunAnimation");
		// The hand clone is moved out from under the ghost so it lerps by itself.
		if (commandObjects[currentCommmand].transform.FindChild("TutorialHand(Clone)") != null) {
			currentHand = commandObjects[currentCommmand].transform.FindChild("TutorialHand(Clone)").gameObject;
			currentHand.SetActive(true);
			currentHand.transform.parent = commandObjects[currentCommmand].transform.parent;
		}
	}
	
	IEnumerator RunAnimation(){
		// Each hint lasts two seconds of game time; lerp goes from 0 to 1 across it.
		while (elapsedTime < 2){
			// A ghost destroyed meanwhile (the timeline cleared under it) ends the animation.
			if (commandObjects[currentCommmand] != null) {
				//lerp the command
				float lerp = elapsedTime/ 2f;
				commandObjects[currentCommmand].transform.localPosition = Vector3.Lerp(commandStartPos[currentCommmand], endPos, lerp);
				//lerp the hand
				if (currentHand != null) {
					// Places the hand 240 right and 220 up from the ghost so it looks like it
					// holds it.
					Vector3 handOffset = new Vector3(240, 220, 0);
					if (currentHand != null && commandTray != null && commandTray.activeSelf) {
						currentHand.GetComponent<UIWidget>().alpha = 1;
					}
					currentHand.transform.transform.localPosition = Vector3.Lerp(commandStartPos[currentCommmand] + handOffset, endPos + handOffset, lerp);
				}
				//add to eplasedTime
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			else {
				yield break;
			}
		}
		commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = 0;
		if (currentHand != null) {
			currentHand.GetComponent<UIWidget>().alpha = 0;
		}
	}

	//show the next animation in the array
	public void NextCommand(Vector3 newEndPos){
		// Hides the current hint and returns its hand to its own ghost before moving to the next
		// one.
		commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = 0;
		if (currentHand != null) {
			currentHand.SetActive(false);
			currentHand.transform.parent = commandObjects[currentCommmand].transform;
		}
		// Assumes another command follows; calling past the last one is out of range.
		currentCommmand ++;
		commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = .5f;
		if (commandObjects[currentCommmand].transform.FindChild("TutorialHand(Clone)") != null) {
			currentHand = commandObjects[currentCommmand].transform.FindChild("TutorialHand(Clone)").gameObject;
			currentHand.SetActive(true);
			currentHand.transform.parent = commandObjects[currentCommmand].transform.parent;
		}
		endPos = newEndPos;
		elapsedTime = 0;
		StopCoroutine("RunAnimation");
		StartCoroutine("RunAnimation");
	}
	
	//close out the rest of the command animations
	public void StopAllCommandDrags(){
		commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = 0;
		if (currentHand != null) {
			currentHand.GetComponent<UIWidget>().alpha = 0;
		}
		StopCoroutine("RunAnimation");
	}
	
	//get the GameObject
	GameObject getGameObject(string s){
		foreach (GameObject g in GameObject.Find("CommandList").GetComponent<CommandUnlocking>().allCommands){
			// Matching ignores case; returns null when no command has that name.
			if (g.name.ToLower() == s.ToLower()){
				return g;
			}
		}
		return null;
	}
	
	void Update(){
		//if there are objects
		if (commandObjects.Count > 0) {
			//This is for junction 5 because in this junction the command has different parents so the coordinates are dynamic
			if (showDrag && endPos == new Vector3(0, 0, 0)) {
				//get new ending position
				Vector3 newPos = rootScope.GetComponentInChildren<IfCommandVisuals>().gameObject.transform.localPosition;
				// Offset by conditionOffset (10) so the ghost lands beside the if block, not on
				// it.
				endPos = new Vector3(newPos.x + conditionOffset, newPos.y);
				//get the condition button
				GameObject condition = GameObject.Find("Condition_Button").gameObject;
				condition.GetComponent<CommandButtonAnimations>().ghostObject = commandObjects[currentCommmand].GetComponent<UIWidget>();
				condition.GetComponent<CommandButtonAnimations>().CDT = this;
			}
	
			//check for inputs
			if (Input.GetMouseButton(0)) {
				// Holding the mouse keeps the idle timer at zero, so the hint only shows after 3.1
				// s with no press.
				timeSinceLastInput = 0;
			}
			else {
				timeSinceLastInput += Time.deltaTime;
			}
			//if the menu is clicked find the command tray
			if (CommandButtonAnimations.conditionClicked && commandTray == null) {
				commandTray = GameObject.Find("Command Tray");
			}
			//if the command tray is there and not active, but the current winning game is junction 7 - go back to inactive command
			if (commandTray != null && !commandTray.activeSelf && win.GetType().ToString().Contains("7")) {
				//shift the tutorial back to start
				if (commandObjects[currentCommmand] != null) {
					commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = 0;
					if (currentHand != null) {
						currentHand.GetComponent<UIWidget>().alpha = 0;
					}
				}
			}
			//if no inputs for a certain amount of time and the tutorial should be shown while the command tray is shown if junction 7
			if (timeSinceLastInput > inputCheck && showDrag && commandObjects[currentCommmand] != null) {
				// For type names with 7 the hint replays only while the tray is open; for all
				// others it replays on any idle.
				if (((commandTray != null && commandTray.activeSelf && win.GetType().ToString().Contains("7")) || !win.GetType().ToString().Contains("7"))) {
					commandObjects[currentCommmand].GetComponent<UIWidget>().alpha = .5f;
					if (currentHand != null) {
						currentHand.GetComponent<UIWidget>().alpha = 1;
					}
					elapsedTime = 0;
					StartAnimation();
					// Reset so the hint repeats every 3.1 s of idle, not every frame.
					timeSinceLastInput = 0;
				}
			}
		}
	}
}

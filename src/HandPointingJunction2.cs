using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//show hand animations for junction 2
public class HandPointingJunction2 : MonoBehaviour {

	public bool showHands = true;
	public bool deactivateChat = true;

	[SerializeField] GameObject doctorChat;
	
	float wait = 3.0f;
	int index = 0;
	bool running, startHands = true;
	NewCommandsGlow NCG;
	GameObject backbutton;
	float timeTillActiveButton;
	bool increaseTime;
	float elapsedTime;
	List<string> messages = new List<string>();
	List<GameObject> handList = new List<GameObject>();
	GameObject commandTrayAction;
	
	//set up the hand lists
	public void ShowHands () {
		doctorChat = GameObject.Find("Tardis");
		// Hidden at setup; AnimateHands turns it back on when messages exist.
		doctorChat.SetActive(false);
		NCG = GameObject.Find("PulseCommand").GetComponent<NewCommandsGlow>();
		// Shares the lists from NewCommandsGlow, so both use the same order: 0 and 1 for the tray
		// buttons, 2 to Count-2 for the motion cycle, the last for actions.
		messages = NCG.doctorChatMessages;
		handList = NCG.hands;
		commandTrayAction = GameObject.Find("PalettePanel").transform.FindChild("ActionPalette").gameObject;
	}
	
	//starts animatiosn
	public void StartHandAnimations () {
		backbutton = GameObject.Find("BackToMenu");
		StartCoroutine("AnimateHands");
		running = true;
	}
	
	void Update () {
		//if should not show animations
		if (!showHands && running) {
			//set ttive all hand objects to false
			foreach (GameObject h in handList) {
				h.SetActive(false);
			}
			//stop animations
			StopCoroutine("AnimateHands");
			//if the chat should be hidden
			if (deactivateChat) {
				doctorChat.GetComponent<TweenAlpha>().PlayReverse();
			}
			//increase time so button cant be clicked instantly
			increaseTime = true;
			running = false;
		}
		//if can increse the time
		if (increaseTime) {
			timeTillActiveButton += Time.deltaTime;
		}
		//set time to -1 after some time so wont increase again
		if (timeTillActiveButton > 1.5f) {
			increaseTime = false;
			timeTillActiveButton = -1;
		}
		//if the command is a motion command or not
		//or if the command that is being shown is the correct one
		if (!CommandButtonAnimations.motion && !CommandButtonAnimations.motionClicked && !CommandButtonAnimations.action 
			|| !CommandButtonAnimations.action && !CommandButtonAnimations.actionClicked && !CommandButtonAnimations.motion) {
			if (!CommandButtonAnimations.animateHand) {
				// Nothing is picked yet, so the wait is cleared and the rest of the frame skipped.
				wait = 0;
				return;
			}
		}
		//if the command isnt condition and start animating hands and enable them
		if (startHands && !CommandButtonAnimations.animateHand) {
			startHands = false;
			// Assumes at least two hands when the list is not empty.
			if (handList.Count > 0) {
				handList[0].SetActive(false);
				handList[1].SetActive(false);
			}
			index = 2;
			wait = 0;
		}
		//if clicked on a button and it is a motion and command tray is open or if a action is clicked and the command tray is off
		else if (CommandButtonAnimations.motion && !commandTrayAction.activeSelf || CommandButtonAnimations.action && commandTrayAction.activeSelf) {
			if (handList.Count > 0 && (handList[0].activeSelf || handList[1].activeSelf)) {
				handList[0].SetActive(false);
				handList[1].SetActive(false);
				index = 2;
			}
		}
	}
	
	//animates the hands
	IEnumerator AnimateHands () {
		// With no messages the coroutine ends at once and shows nothing.
		if (messages.Count > 0) {
			doctorChat.SetActive(true);
			doctorChat.GetComponent<TweenAlpha>().enabled = true;
			doctorChat.GetComponentInChildren<UILabel>().text = messages[index];
			handList[index].SetActive(true);
			wait = 3.0f;
			while (showHands) {
				//if there are buttons clicked
				if (CommandButtonAnimations.motion && !commandTrayAction.activeSelf) { 
					//reset timers and position
					handList[0].SetActive(false);
					handList[1].SetActive(false);
					wait = 3.0f;
					if (doctorChat.GetComponent<UIWidget>().alpha <= 0.5f)
					{
						doctorChat.GetComponent<TweenAlpha>().PlayForward();
					}
					doctorChat.GetComponentInChildren<UILabel>().text = messages[index];
					if (index < 2) {
						index = 2;
					}
					//enableds hands and waits
					handList[index].SetActive(true);
					yield return new WaitForSeconds(wait);
					handList[index].SetActive(false);
					//enable next message
					if (index == handList.Count - 2) {	
						index = 2;
					}
					else {
						index += 1;
					}
				}
				//if clicked ot action and the action tray is open
				else if (CommandButtonAnimations.action && commandTrayAction.activeSelf) {
					handList[0].SetActive(false);
					handList[1].SetActive(false);
					handList[index].SetActive(false);
					if (doctorChat.GetComponent<UIWidget>().alpha <= 0.5f) {
						doctorChat.GetComponent<TweenAlpha>().PlayForward();
					}
					doctorChat.GetComponentInChildren<UILabel>().text = messages[handList.Count - 1];
					handList[handList.Count - 1].SetActive(true);
				}
				//else if they are showing the animations
				else if (CommandButtonAnimations.animateHand && !commandTrayAction.activeSelf) {
					doctorChat.GetComponentInChildren<UILabel>().text = messages[index];
					handList[index].SetActive(true);
					//enable and disable hand
					yield return new WaitForSeconds(wait);
					handList[index].SetActive(false);
					//increase the index; one that Update moved on to the motion hands meanwhile stays
					if (index == 1) {
						index = 0;
					}
					else if (index == 0) {
						index += 1;
					}
				}
				//else show hands for clicking conditions
				else if (!CommandButtonAnimations.motion && !CommandButtonAnimations.motionClicked && !CommandButtonAnimations.action) {
					doctorChat.GetComponentInChildren<UILabel>().text = messages[0];
					handList[index].SetActive(false);
					handList[0].SetActive(true);
				}
				//else show hands for clicking actions
				else if (!CommandButtonAnimations.action && !CommandButtonAnimations.actionClicked && !CommandButtonAnimations.motion) {
					doctorChat.GetComponentInChildren<UILabel>().text = messages[1];
					handList[index].SetActive(false);
					handList[1].SetActive(true);
				}
				//if none o f this go away
				else {
					doctorChat.GetComponent<TweenAlpha>().PlayReverse();
				}
				// Waits one frame each pass so the loop does not lock the game.
				yield return null;
			}
		}
		yield return null;
	}
}

/*
 * Drives the move, action and condition buttons and the tray they open. The static flags and
 * counters are shared by all buttons and reset in Start and OnDestroy. A click turns a button's
 * category flag on the first time and off the next. MoveButton raises and highlights the pressed
 * button and lowers any other raised one. Update lowers it once the command tray is hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bugsplat;

/*  Purpose:    To handle the animations for the movical and actical buttons
*/
public class CommandButtonAnimations : MonoBehaviour {
    #region Fields
    //gameobjects for the underline image
    [SerializeField]
	private GameObject underLine;

    //both the commandTray and the tray gameobject for animations
	public GameObject commandTray;
	[SerializeField]
	private Sprite highLight;

    //the playButton so we can stop the animations and reset the states
	[SerializeField]
	private PlayButton playButton;
    [SerializeField]
    private List<GameObject> commandButtons;

    //tray gameobject
	public GameObject tray;
	/// <summary>
	/// Static, so these fields are reset in both Start and OnDestroy to keep one scene's values
	/// from reaching the next.
	/// </summary>
	public static bool animateHand = true;
    public UIWidget ghostObject;
    public CommandDraggingTutorial CDT;

    //default sound
    public AudioClip click;
    #endregion
    public static bool motion;
	public static bool action;
	
	public static bool motionClicked;
	public static bool actionClicked;
	public static int motionCount;
	public static int actionCount;
	public static bool conditionClicked;
	
	private bool clicked;
	private float startPosY;
	
	void Start () {
        animateHand = true;
        motion = false;
		action = false;
        motionClicked = false;
        actionClicked = false;
        conditionClicked = false;
        motionCount = 0;
        actionCount = 0;
        startPosY = gameObject.transform.localPosition.y;
    }

    private void OnDestroy()
    {
        animateHand = true;
        motion = false;
        action = false;
        motionClicked = false;
        actionClicked = false;
        conditionClicked = false;
        motionCount = 0;
        actionCount = 0;
    }

    public void OnClick(){
		tray.SetActive (true);
		clicked = true;
		AudioManager.PlayOneShot(click);
		Time.timeScale = 1.0f;
		playButton.Reset ();
        // Alpha 0.5 marks the ghost as shown, so clicks toggle it between hidden and half-visible.
        // The dragging tutorial animation starts each time it appears.
        if (ghostObject != null && ghostObject.alpha == 0.5f)
        {
            ghostObject.alpha = 0;
        }
        else if(ghostObject != null)
        {
            ghostObject.alpha = 0.5f;
            CDT.StartAnimation();
        }

		// Opening the move tray clears the action count, so the next action click turns action on.
		if (gameObject.name.ToLower().Contains("move") && tray.activeSelf) {
			animateHand = false;
			motionClicked = true;
			actionCount = 0;
		}
		if (gameObject.name.ToLower().Contains("action") && tray.activeSelf) {
			animateHand = false;
			actionClicked = true;
			motionCount = 0;
			Tutorial.pressedAction = true;
		}
        if (gameObject.name.ToLower().Contains("con"))
        {
            conditionClicked = true;
        }

		// Trace for a move button: the first click with the tray open gives motionCount 1 and
		// motion true, and the second finds count 1 and sets them to 0 and false. Any other button
		// clears motion.
		if (!gameObject.name.ToLower().Contains("move"))
        {
			motion = false;
		}
		else if (motionCount < 1 && tray.activeSelf) {
            motion = true;
			motionCount += 1;
		} else {
			motionCount = 0;
			motion = false;
		}
		if (!gameObject.name.ToLower().Contains("action")){
			action = false;
		}
		else if (actionCount < 1 && tray.activeSelf) {
            action = true;
			animateHand = false;
			motion = false;
			actionCount += 1;
		} else{
			actionCount = 0;
			action = false;
		}
	}
	
	/// <summary>
	/// While either tray is hidden, this button's flag and count are cleared, so its next click
	/// turns it on again.
	/// </summary>
	public void LateUpdate() {
		if (!commandTray.activeSelf || !tray.activeSelf) {
			if(gameObject.name.ToLower().Contains("action")) {
				actionCount = 0;
				action = false;
			}
		}
		if (!commandTray.activeSelf || !tray.activeSelf) {
			if(gameObject.name.ToLower().Contains("move")){
				motionCount = 0;
				motion = false;
			}
		}
		// The tray is set active again one frame after a click.
		if (clicked) {
			tray.SetActive (true);
			clicked = false;
		}
	}
    
	public void MoveButton(){
		startPosY = gameObject.transform.localPosition.y;
		this.GetComponent<UIButton>().enabled = false;
		GetComponent<UI2DSprite>().sprite2D = highLight;
		underLine.SetActive(true);
		// The two-argument Vector3 sets z to 0 and raises the button by 25.
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 25);

		foreach (GameObject g in commandButtons){
			if(g != gameObject){
				// Only buttons away from this button's rest height are lowered.
				if(g.transform.localPosition.y != startPosY)
					g.GetComponent<CommandButtonAnimations>().Reset();
			}
		}
	}

	public void Reset(){
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, startPosY);
		underLine.SetActive(false);
		this.GetComponent<UIButton>().enabled = true;
	}

	void Update() {
		if(!commandTray.activeSelf){
			// 24.9 rather than 25 allows for float error in the raised offset.
			if(Mathf.Abs(gameObject.transform.localPosition.y - startPosY) >= 24.9f){
				Reset ();
			}
		}
	}
}

/*
 * Zooms this camera toward a set of enemies, lets them act for a while, zooms back, then restores
 * the timeline panel and starts the level's next tutorial step. StartEnemyAnimation runs the
 * ShowEnemyAnimation coroutine, which finishes by calling StopEnemyAnimation. StopEnemyAnimation
 * can also be called on its own to cut the demo short. Start must run before either, since it
 * records the camera position and size that the zoom-back and the reset return to.
 */
using UnityEngine;
using System.Collections;

//shows the enemy animation for all levels
public class EnemyDemo : MonoBehaviour {

	[SerializeField] Enemy3D[] enemy;
	[SerializeField] Vector3 camEndPos;
	[SerializeField] float camEndSize;
	[SerializeField] GameObject pB;
	
	//camera start pos
	Vector3 camStartPos;
	float camStartSize;
	Camera cam;
	GameObject timeLinePanel, backbutton;
	TutorialHand hand;
	
	public bool run = true;
	public float camLerpTime = 1.0f;
	public float pauseTime = 5.0f;
	
	void Start () {
		camStartPos = transform.localPosition;
		cam = GetComponent<Camera>();
		camStartSize = cam.orthographicSize;
	}
	
	//show enemy animation
	public void StartEnemyAnimation () {
		backbutton = GameObject.Find("BackToMenu");
		StartCoroutine("ShowEnemyAnimation");
	}
	
	//stop enemy animation
	public void StopEnemyAnimation () {
		run = false;
		// Stopping the coroutine before the reset keeps it from moving the camera or zoom again
		// afterwards.
		StopCoroutine("ShowEnemyAnimation");
		transform.localPosition = camStartPos;
		cam.orthographicSize = camStartSize;
		foreach (Enemy3D e in enemy) {
			e.StopActions();
			// Turns firing back on after the demo; ShowEnemyAnimation turns it off while the
			// enemies act.
			e.fire = true;
		}
		timeLinePanel = GameObject.FindGameObjectWithTag("TimeLinePanel");
		timeLinePanel.GetComponent<TweenAlpha>().PlayForward();
		timeLinePanel.GetComponent<TweenPosition>().PlayForward();
		Winning winning = FindObjectOfType<Winning>();
		//depending on the winning script open the right panel if its a junction where you have to open it to create work
		if (winning.GetType().ToString().Contains("7") || winning.GetType().ToString().Contains("8")) {
			TimelinePanel tlP = timeLinePanel.GetComponentInChildren<TimelinePanel>();
			tlP.snapPoint = 1;
			tlP.up = true;
			tlP.OnClick();
		}
		else if (winning.GetType().ToString().Contains("2")){
			GameObject.Find("HandPointing").GetComponent<HandPointingJunction2>().StartHandAnimations();
		}
		else if (winning.GetType().ToString().Contains("3")){
			GameObject.Find("HandPointing").GetComponent<HandPointingJunction3>().StartHandAnimations();
		}
		else if (winning.GetType().ToString().Contains("6")) {
			GameObject doctorChat = GameObject.Find("Tardis");
			doctorChat.GetComponentInChildren<UILabel>().text = "BURN floor squares to match the pattern that's on the rocky wall.";
			doctorChat.GetComponent<TweenAlpha>().PlayForward();
			hand = GameObject.Find("TutorialHand").GetComponent<TutorialHand>();
			hand.SetStartPos(new Vector3(1079, 269), 0);
			hand.SetEndPos(new Vector3(662, 268), 0);
			hand.gameObject.transform.Rotate(new Vector3(0,0,90));
			hand.actived = true;
			hand.handTime = 0;
		}
	}
	
	//animate the enemies
	IEnumerator ShowEnemyAnimation(){
		//set up pb that is used in game
		pB = GameObject.Find("PlayButton").gameObject;
		//do the camera zoom
		float elapsedTime = 0.0f;
		while (elapsedTime < camLerpTime){
			// With camLerpTime 1 and 0.25 seconds elapsed, the camera is a quarter of the way to
			// camEndPos.
			transform.localPosition = Vector3.Lerp(camStartPos, camEndPos, elapsedTime/camLerpTime);
			cam.orthographicSize = Mathf.Lerp(camStartSize, camEndSize, elapsedTime / camLerpTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// The loop stops before the fraction reaches 1, so the end values are set exactly here.
		transform.localPosition = camEndPos;
		cam.orthographicSize = camEndSize;
		//tell each enemy to do their thing
		foreach (Enemy3D e in enemy) {
			e.fire = false;
			e.ActivateActions(pB);
		}
		// Enemies act for pauseTime seconds, 5 by default, before the camera returns.
		yield return new WaitForSeconds(pauseTime);
		//move the camera back
		elapsedTime = 0.0f;
		while (elapsedTime < camLerpTime){
			transform.localPosition = Vector3.Lerp(camEndPos, camStartPos, elapsedTime/camLerpTime);
			cam.orthographicSize = Mathf.Lerp(camEndSize, camStartSize, elapsedTime/camLerpTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		StopEnemyAnimation();
	}
}

/*
 * Moves a vertical panel between the four heights in snapPositions. A drag is clamped between
 * limits and settles at the nearest snap on release. A click steps one snap at a time and turns
 * back at the ends, animated over half a second by a coroutine. Update shows or hides a dark band
 * based on the panel's height. When resetPanel is set, Update also slides the panel back to
 * previousSnapPoint; elapsedTime is shared by this slide and the click coroutine.
 */
using UnityEngine;
using System.Collections;

public class TimelinePanel : MonoBehaviour {

	[System.NonSerialized]
	public float[] snapPositions = { -725, -420, 0,370};

	float lowerLimit = -725;

	float upperLimit = 680;

	public bool up = true;

	float dragStartY;

	public int snapPoint = 1;

	[SerializeField]
	private GameObject LowerDarkBand;

	public bool move;

	private Vector3 startPos;

	private Vector3 endPos;

	public float elapsedTime;

	public Vector3 startPosTimeLine;

	public int previousSnapPoint;

	public bool resetPanel;

	public GameObject parent;

	public UIWidget dragger;

	void Start () {
	}

	void OnDragStart()
	{
		dragStartY = transform.localPosition.y;
	}


	void OnDrag()
	{
		transform.localPosition = new Vector3(0, Mathf.Clamp(transform.localPosition.y, lowerLimit, upperLimit), transform.position.z);
	}

	void OnDragEnd()
	{
		transform.parent = parent.transform;

		float minDist = float.MaxValue;
		float finalValue = 0;
		float CurrentValue = transform.localPosition.y;

		// A drag of between 10 and 75 units is extended by 75 in its direction before the
		// nearest-snap search; for example, -420 dragged to -380 is judged at -305.
		if(Mathf.Abs(CurrentValue-dragStartY) < 75 && Mathf.Abs(CurrentValue-dragStartY) > 10)
		{
			if(CurrentValue > dragStartY)
			{
				CurrentValue = CurrentValue + 75;
			}
			else
			{
				CurrentValue = CurrentValue - 75;
			}
		}

		foreach (float snap in snapPositions)
		{
			float dist = Mathf.Abs(snap - CurrentValue);
			if (dist < minDist)
			{
				minDist = dist;
				finalValue = snap;
			}
		}

		transform.localPosition = new Vector3(0, finalValue, transform.position.z);
		up = true;

		// Maps the chosen height back to its index, so OnClick steps from the snap actually
		// reached.
		for(int i = 0; i< snapPositions.Length; i++)
		{
			if(snapPositions[i] == finalValue)
			{
				snapPoint = i;
				break;
			}
		}

		
	}
	
	public void OnClick()
	{
		// Direction flips at the last index and at index 0, so starting from 1 the clicks walk 2,
		// 3, 2, 1, 0, 1.
		if(snapPoint == snapPositions.Length-1)// reach bottom
		{
			up = false;
		}
		if(snapPoint == 0) //reach top
		{
			up = true;
		}
		
		if(up)  //go upward
		{
			snapPoint = snapPoint + 1;
		}
		else
		{
			snapPoint = snapPoint - 1;
		}
		

		startPos = transform.localPosition;
		endPos = new Vector3(transform.localPosition.x, snapPositions[snapPoint] , transform.localPosition.z);
		        
        elapsedTime = 0;

		move = true;
		StartCoroutine("MoveTimeLine");
	}

	/// <summary>
	/// Uses elapsedTime/0.5 as the lerp fraction, so 0.25 s in is halfway; the final assignment
	/// lands exactly on endPos.
	/// </summary>
	IEnumerator MoveTimeLine()
	{
		if(move)
		{
			while (elapsedTime < 0.5f)
			{
				transform.localPosition = Vector3.Lerp(startPos, endPos, (elapsedTime / 0.5f));
				elapsedTime += Time.deltaTime ;
				yield return null;
			}
			transform.localPosition = endPos;
			move = false;
		}
	}

	// Update is called once per frame
	void Update () {

		// The lower band is hidden once the panel sits at or below -590.
		if(transform.localPosition.y <= -590)
		{
			LowerDarkBand.SetActive(false);
		}
		else
		{
			LowerDarkBand.SetActive(true);
		}

		/*******TimeLinePanel Reseting ************/

		if(resetPanel)
		{
			if(transform.localPosition.y > snapPositions[previousSnapPoint] && elapsedTime < 1)
				
			{
				// One step a frame, over a second; then the else below lands it on the snap.
				transform.localPosition = Vector3.Lerp(startPosTimeLine, new Vector3(transform.localPosition.x, snapPositions[previousSnapPoint] , transform.localPosition.z), (elapsedTime / 1));
				elapsedTime += Time.deltaTime ;
			}
			else
			{
				elapsedTime = 0;
				resetPanel = false;

				snapPoint = previousSnapPoint;
				transform.localPosition = new Vector3(transform.localPosition.x, snapPositions[previousSnapPoint], transform.localPosition.z);
			}

		}

	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the tutorial hand back and forth between the start and end positions stored at
/// currentPosIndex, and hides it after a while if handTime was started.
/// </summary>
public class TutorialHand : MonoBehaviour 
{
    /// <summary>
    /// Both lists need at least five entries, since index 3 is read every frame and index 4 is
    /// written.
    /// </summary>
    [SerializeField] List<Vector3> startPos;
    [SerializeField] List<Vector3> endPos;
    
    public bool actived = false;

    public int currentPosIndex = 0;

    public GameObject playButton;

    public float handTime = -1;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (actived == true)
        {
            // point at the target object
            float lerp = Mathf.PingPong(Time.time, 2) / 2;
            transform.localPosition = Vector3.Lerp(startPos[currentPosIndex], endPos[currentPosIndex], lerp);
        }

        // handTime counts only once something sets it to 0 or more; at 10 seconds the hand and
        // speech box are hidden.
        if (handTime >= 0 && actived)
        {
            handTime += Time.deltaTime;
        }

        if (handTime >= 10 && actived)
        {
            actived = false;
            GameObject g = GameObject.Find("Tardis");

            if (g != null)
            {
                g.GetComponent<TweenAlpha>().PlayReverse();
            }

            gameObject.SetActive(false);
        }

        if (currentPosIndex == 1)
        {
            transform.parent.localPosition = new Vector3(53, 90, 0);
        }

        if (currentPosIndex == 4)
        {
            // Index 4 moves the hand under the play button and sets x to 0 every frame while it is
            // in use.
            transform.parent = playButton.transform;

            // indexes are changing cos when acton button is called it will call pb from playbutton and find the dalek in sceen. so for a quick fix i set it all to 4
            SetStartPos(0, 4);
            SetEndPos(0, 4);
        }

        // Keeps position 3 at the negative of the parent's x, so the hand stays on the same screen
        // spot when its parent moves.
        if (startPos[3].x != -transform.parent.localPosition.x)
        {
            SetStartPos(-transform.parent.localPosition.x, 3);
            SetEndPos(-transform.parent.localPosition.x, 3);
        }
	}

    /// <summary>
    /// Only x and y are kept; z is reset to 0.
    /// </summary>
    public void SetStartPos(float posx, int index)
    {
        startPos[index] = new Vector3(posx, startPos[index].y);
    }

    public void SetEndPos(float posx, int index)
    {
        endPos[index] = new Vector3(posx, endPos[index].y);
    }

    public void SetStartPos(Vector3 pos, int index)
    {
        startPos[index] = pos;
    }

    public void SetEndPos(Vector3 pos, int index)
    {
        endPos[index] = pos;
    }
}

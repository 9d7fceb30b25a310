/*
 * Plays back a solution with the command tray hidden. StartDemo builds an empty ScopeBlock, passes
 * it to the scene's Winning component through WinningSolution, and starts RunDemo. RunDemo slides
 * the timeline to snap position 1, prepares the target and enemies, then steps through the
 * elements, allowing one second per step. Reset, reached at the end of a run or by clicking this
 * object, stops playback, resets every visited element and the timeline, shows the tray and
 * deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class NoCommandDemo : SyntaxContainer
{
    [SerializeField] PlayButton pb;
    [System.NonSerialized] SyntaxElement steppable;
    Winning win;
    public bool isPlaying = false;
    public AudioClip click;

    //time line
    //---------------
    [SerializeField] GameObject timeLine;
    [SerializeField] GameObject commandTray;
    Vector3 startPosTimeLine;
    float elapsedTime = 0;
    TimelinePanel tp;
    HintButton hintButton;

    public void StartDemo()
    {
        tp = timeLine.GetComponent<TimelinePanel>();

        syntaxElement = new ScopeBlock();
        win = GameObject.Find("Winning").GetComponent<Winning>();
        win.WinningSolution(syntaxElement);

        // StartCoroutine runs RunDemo up to its first yield before returning; if it never yields,
        // Reset runs while hintButton is still null, which its check allows for.
        StartCoroutine("RunDemo");

        hintButton = FindObjectOfType<HintButton>();
    }

    IEnumerator RunDemo()
    {  
        pb.Reset();
        isPlaying = true;
        commandTray.SetActive(false);

        //show time line
        //------------------
        startPosTimeLine = timeLine.transform.localPosition;
        elapsedTime = 0;

        //backup previous snap point
        tp.previousSnapPoint = tp.snapPoint;

        // The timeline only slides when it sits above snap position 1; a lower one is put in place
        // straight away below.
        if (timeLine.transform.localPosition.y > tp.snapPositions[1])
        {
            while (elapsedTime < 1f)
            {
                //tells lerp what position to lerp to in one second
                timeLine.transform.localPosition = Vector3.Lerp(startPosTimeLine, new Vector3(timeLine.transform.localPosition.x, tp.snapPositions[1], timeLine.transform.localPosition.z), (elapsedTime / 1f));
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }

        // The lerp ends a frame short of t = 1, so snap point and position are set exactly here
        // and stored as the panel's new start position.
        timeLine.GetComponent<TimelinePanel>().snapPoint = 1;
        timeLine.transform.localPosition = new Vector3(timeLine.transform.localPosition.x, tp.snapPositions[1], timeLine.transform.localPosition.z);
        tp.startPosTimeLine = timeLine.transform.localPosition;
        //------------------

        pb.SetUpDalek();
        pb.StartEnemies();

        steppable = syntaxElement.GetFirstSteppable();
        Dalek d = pb.target.GetComponent<Dalek>();
        while (steppable != null)
        {
            // Each step waits until the previous action is done, then allows one second before the
            // checks below.
            while (d.completeingAction)
            {
                yield return null;
            }

            steppable.CompleteAction(pb.target);
            yield return new WaitForSeconds(1);

            //when dalek fires five times break loop
            if (pb.target.GetComponentInChildren<BulletControl>().bulletCount == 5 && win.GetComponent<Winning>() is Junction7)
            {
                break;
            }

            //calcuate a direction to test whether or not dalek is above the rocket tile
            Vector3 dwn = d.gameObject.transform.TransformDirection(Vector3.down);
            RaycastHit hit;

            //if dalek is above rocket tile break loop
            if ((win.GetComponent<Winning>() is Junction11 || win.GetComponent<Winning>() is Junction10) && Physics.Raycast(d.gameObject.transform.position, dwn, out hit, Mathf.Infinity) && hit.collider.tag == "Finish")
            {
                break;
            }

            // Junction7 stops after five shots, Junction10 and Junction11 over a Finish tile; any
            // other Winning type runs until GetNextSteppable returns null.
            steppable = steppable.GetNextSteppable(pb.target);
        }

        Reset();
    }

    public void Reset()
    {
        //stop puzzle (should stop while loops)
        StopCoroutine("RunDemo");
        isPlaying = false;
        // Puts time back to normal speed, whatever it was set to during playback.
        Time.timeScale = 1;        
        pb.Reset();

        //reset state in each element sequentially
        syntaxElement.Visit(delegate (SyntaxElement steppable, int x, int y, SyntaxElement.IAttachedObject[] connectTo)
        {
            // Null elements passed to the visitor are skipped.
            if (steppable != null)
                (steppable).ResetAction();

        }, 0, 0);

        commandTray.SetActive(true);

        //reset time line
        //----------------
        elapsedTime = 0;
        tp.elapsedTime = 0;
        // The panel's own reset is requested through resetPanel, with both elapsed times cleared
        // first.
        tp.resetPanel = true;

        if (hintButton)
        {    
            hintButton.showHint = false;            
        }

        // Deactivating the object also stops any coroutine still running on it.
        gameObject.SetActive(false);
    }

    void OnClick()
    {
        // A click ends playback early through the same Reset path.
        AudioManager.PlayOneShot(click);
        Reset();
    }

    void Update()
    {
    }
}

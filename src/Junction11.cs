/*
 * Builds this level's reference answer and plays a timed run of subtitles in a hologram panel.
 * WinningSolution assembles a 1000-pass repeat holding an if/else that turns when the floor check
 * fails, and otherwise shoots at an enemy or moves one step, with a three-unit wait after the
 * repeat. Setting showSubtitles makes Update start ShowSubtitles, which disables the hint button
 * for the whole sequence and restores it once the panel has faded out.
 */
using UnityEngine;
using System.Collections;

public class Junction11 : ReachCertainPoint
{
    GameObject playButton;
    GameObject tardis;
    GameObject hintButton;

    public bool showSubtitles;
    public string[] subtitles;
    public float[] waits;

    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        GameObject incorrectObject = GameObject.Find("IncorrectConditionPopUp").gameObject;
        // The repeat is made with 1000 iterations; the if below is inserted into it, and the wait is
        // appended after it.
        ScopeBlock count = new RepeatCommand(false, incorrectObject);
        count.Parameter = "1000";
        syntaxElement.insertAtEnd(count);
        
        IfCommand ifElse = new IfCommand(incorrectObject);
        ifElse.condition = new Condition();

        Floor f = new Floor();
        f.face = "in front";
        f.Parameter = "in front";
        // The NOT flag inverts the floor test, so the Yes branch (the turn) runs when the floor in
        // front fails the check.
        f.conditionType = Condition.ConditionType.NOT;
        ifElse.condition.AddCondition(f);

        syntaxElement.insertAtEnd(ifElse);
        ifElse.insertIntoYes(new TurnAction(-90));

        IfCommand fight = new IfCommand(incorrectObject);
        fight.condition = new Condition();
        Facing fac = new Facing();
        fac.face = "Enemy";
        fac.Parameter = "Enemy";
        fight.condition.AddCondition(fac);

        ifElse.insertIntoNo(fight);

        fight.insertIntoYes(new ShootAction());

        MoveAction move = new MoveAction();
        move.Parameter = "1";
        fight.insertIntoNo(move);


        SyntaxElement wait = new WaitAction();
        wait.Parameter = "3";
        count.append(wait);

	}
	
	// Update is called once per frame
	void Update ()
    {

        if (showSubtitles)
        {
            // ShowSubtitles clears showSubtitles before its first yield, so setting the flag once
            // starts the sequence once rather than on every frame.
            StartCoroutine("ShowSubtitles");
        }
	}


    IEnumerator ShowSubtitles()
    {
        hintButton = GameObject.Find("HintButton");
        hintButton.collider.enabled = false;
        hintButton.GetComponent<UIButton>().enabled = false;
        hintButton.GetComponent<UIWidget>().alpha = 0.5f;
        showSubtitles = false;
        //wait 2.5 seconds so we dont have to retime the subtitles.
        int i = 0;

        if (tardis == null) tardis = GameObject.Find("Tardis");
        tardis.GetComponentInChildren<UILabel>().text = subtitles[0];
        tardis.GetComponent<TweenAlpha>().enabled = true;
        tardis.GetComponent<TweenAlpha>().PlayForward();

        UISprite head = tardis.transform.FindChild("HologramHead").GetComponent<UISprite>();
        GameObject levelData = GameObject.Find("LevelSpecificData");
        JunctionInformation ji = levelData.GetComponent<JunctionInformation>();        
        
        yield return new WaitForSeconds(2.5f);

        int rand = Random.Range(0, ji.startingSounds.Length);
        AudioManager.PlayQueuedOneShot(ji.startingSounds[rand], AudioManager.Channel.PlayerVO);
        // waits is read at the same index as subtitles, so it needs at least as many entries; e.g.
        // with four subtitles and waits {3, 2, 4, 1} the loop takes 10 seconds.
        while (i < subtitles.Length)
        {
            // Only the subtitle at index 4 shows the other head sprite; every other line uses the
            // first one.
            if (i == 4) head.spriteName = "doctor chat_kane";
            else head.spriteName = "doctor chat_doctor";

            tardis.GetComponentInChildren<UILabel>().text = subtitles[i];

            yield return new WaitForSeconds(waits[i]);
            i++;
        }
        tardis.GetComponent<TweenAlpha>().PlayReverse();

        // The one-second pause lets the reverse fade finish before the hint button becomes usable
        // again at full opacity.
        yield return new WaitForSeconds(1.0f);
        hintButton.collider.enabled = true;
        hintButton.GetComponent<UIButton>().enabled = true;
        hintButton.GetComponent<UIWidget>().alpha = 1.0f;
    }

}

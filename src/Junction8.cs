/*
 * Checks that every switch is green, animates a tutorial hand and builds a ten-pass reference
 * answer. SetTutorialHand moves the hand under the Dragger object and records where the timeline
 * panel starts. Update then swings the hand between startPos and endPos until that panel moves,
 * after which it parks the hand far off screen.
 */
using UnityEngine;

public class Junction8 : Winning
{

    [SerializeField]
	private GameObject switches;

	[SerializeField]
	private GameObject effect;

	private bool showHand;
	private GameObject hand;

	private GameObject timeLinePanel;
	private Vector3 timeLineStartPos;

	public Vector3 startPos;
	public Vector3 endPos;


	public override bool CheckWinningCondition()
	{
		// Every child under switches is checked.
		for (int i = 0; i<switches.transform.childCount; i++)
		{
			// Index 4 requires each switch's first MeshRenderer to carry at least five materials;
			// an empty switches object counts as won.
			if (switches.transform.GetChild(i).GetComponentInChildren<MeshRenderer>().renderer.materials[4].color != Color.green)
			{
				return false;
			}
		}
		return true;
	}

	public void SetTutorialHand(GameObject g)
	{
		hand = g;
		showHand = true;
		timeLinePanel = GameObject.Find ("TimelinePanel");
		GameObject dragger = GameObject.Find ("Dragger");
		hand.transform.parent = dragger.transform;
		timeLineStartPos = timeLinePanel.transform.localPosition;
	}


	void Update()
	{
		if (showHand)
		{
			// PingPong over 2 seconds, divided by 2, gives a 0 to 1 to 0 cycle every 4 seconds; at
			// Time.time 3 it is 1, halved to 0.5, halfway between the points.
			float pingPong = Mathf.PingPong(Time.time, 2.0f) / 2.0f;
			hand.transform.localPosition = Vector3.Lerp(startPos, endPos, pingPong);
		}
		if (timeLinePanel != null)
		{
			if (timeLinePanel.transform.localPosition != timeLineStartPos && showHand)
			{
				showHand = false;
				hand.transform.localPosition = new Vector3 (10000.0f, 10000.0f, 0.0f);
			}
		}
	}

    public override void WinningSolution(SyntaxElement syntaxElement)
    {
        GameObject incorrectObject = GameObject.Find("IncorrectConditionPopUp").gameObject;
        ScopeBlock count = new RepeatCommand(false, incorrectObject);
        count.Parameter = "10";
        syntaxElement.insertAtEnd(count);

        MoveAction move = new MoveAction();
        move.Parameter = "1";
        syntaxElement.insertAtEnd(move);

        syntaxElement.insertAtEnd(new TurnAction(-90));

        IfCommand check = new IfCommand(incorrectObject);
        check.condition = new Condition();
        Facing fac = new Facing();
        fac.face = "SWITCH";
        fac.Parameter = "SWITCH";
        check.condition.AddCondition(fac);

        syntaxElement.insertAtEnd(check);

        check.insertIntoYes(new ShootAction());
        // The No branch receives three actions, inserted as drop, shoot, hover.
        check.insertIntoNo(new DropAction(effect));
        check.insertIntoNo(new ShootAction());
        check.insertIntoNo(new HoverAction(effect));

        syntaxElement.insertAtEnd(new TurnAction(90));

        SyntaxElement wait = new WaitAction();
        wait.Parameter = "3";
        count.append(wait);


    }
}

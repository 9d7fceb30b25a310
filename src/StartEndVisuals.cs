/*
 * Shows the fixed start or end marker of a program. On Start it resolves and then detaches its
 * NGUI anchors, records its position, creates a StartEndCommand and registers it in the root
 * container's scene list. Reposition keeps it at that recorded spot until the program grows wider
 * than a cell count chosen from the camera's aspect. The per-frame updates keep its label level
 * with the timeline panel.
 */
using UnityEngine;

public class StartEndVisuals: SyntaxVisuals
	{
	[SerializeField]
	public GameObject label;

	[SerializeField]
	private float[] heights;
	
	public Vector3 startPos;
	public bool start;
	public Camera cam;

	public override void Start()
		{
		// Guard so the expand and contract listeners are registered only once.
		if(! addedToScene)
			{
			addedToScene = true;
			Messenger.AddListener("EXPAND_SYNTAX", TweenToExpanded);
			Messenger.AddListener("CONTRACT_SYNTAX", TweenToContracted);
			}

        // Anchor targets are updated first so this widget resolves against current positions. The
        // targets are then cleared, so from here on the widget is placed by code, and startPos
        // records where it settled.
        if (this.gameObject.GetComponent<UIWidget>().rightAnchor.target != null && this.gameObject.GetComponent<UIWidget>().rightAnchor.target.GetComponent<UIWidget>() != null)
            {
            this.gameObject.GetComponent<UIWidget>().rightAnchor.target.GetComponent<UIWidget>().UpdateAnchors();
            }
        if (this.gameObject.GetComponent<UIWidget>().leftAnchor.target != null && this.gameObject.GetComponent<UIWidget>().leftAnchor.target.GetComponent<UIWidget>() != null)
            {
            this.gameObject.GetComponent<UIWidget>().leftAnchor.target.GetComponent<UIWidget>().UpdateAnchors();
            }
        this.gameObject.GetComponent<UIWidget>().UpdateAnchors();
        this.gameObject.GetComponent<UIWidget>().leftAnchor.target = null;
        this.gameObject.GetComponent<UIWidget>().leftAnchor.targetCam = null;
        this.gameObject.GetComponent<UIWidget>().rightAnchor.target = null;
        this.gameObject.GetComponent<UIWidget>().rightAnchor.targetCam = null;
        this.gameObject.GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnUpdate;
        startPos = this.transform.localPosition;
		
		syntaxElement = new StartEndCommand(start);
		syntaxElement.attachedObject = this;
		string name = gameObject.name;
		// The name before the first '(' is kept, e.g. "Start(Clone)" gives "Start".
		string[] parts = name.Split(new char[] {'('});
        syntaxElement.NameOfObject = parts[0];
		
		gameObject.GetComponent<SyntaxContainer>().syntaxElement = syntaxElement;
	
		AddToSceneList(syntaxElement, 
			GetComponent<SyntaxContainer>().rootContainer,
			this.gameObject);
		
		// Collider off, so the marker receives no touches; then the whole layout is repositioned
		// to include it.
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<SyntaxContainer>().rootContainer.RepositionAll();
		}
	
	public override void TweenToExpanded()
		{
		// Both positions take the current y and z, so they can differ at most in x.
		contractedPosition.y = transform.localPosition.y;
		contractedPosition.z = transform.localPosition.z;
		expandedPosition.y = transform.localPosition.y;
		expandedPosition.z = transform.localPosition.z;
		base.TweenToExpanded();
		}
	
	public override void TweenToContracted()
		{
		contractedPosition.y = transform.localPosition.y;
		contractedPosition.z = transform.localPosition.z;
		expandedPosition.y = transform.localPosition.y;
		expandedPosition.z = transform.localPosition.z;
		base.TweenToContracted();
		}
	
	protected override void OnDragStart()
		{
		base.OnDragStart();
		}
	
	public override void Reposition(Vector2 pos)
		{
        if (cam == null)
            {
            GameObject camera = GameObject.Find("PuzzleMainCamera");
            if(camera)cam = camera.GetComponent<Camera>();
            }

        // Cells that fit before the marker follows the layout: 5 for aspect within 0.03 of 4:3, 7
        // within 0.08 of 16:9, else 6; e.g. 1.333 gives 5.
        int widthInCells = 6;
        if (cam != null && Mathf.Abs(cam.aspect - (4f / 3f)) <= 0.03f)
            {
            widthInCells = 5;
            }
        else if (cam != null && Mathf.Abs(cam.aspect - (16f / 9f)) <= 0.08f)
        {
            widthInCells = 7;
        }

        // While the root program is no wider than that, the marker stays at startPos; past it, it
        // takes the position given.
        if (GetComponent<SyntaxContainer>().rootContainer.syntaxElement.getWidthInCellsRecursive() <= widthInCells)
            {
            transform.localPosition = startPos;
            }
        else
            {
            transform.localPosition = pos;
            } 
		GetComponent<UIWidget>().UpdateAnchors();
		}
	
	public override void Update ()
		{
		// Label height follows whichever of snap positions 1 to 3 the timeline panel sits at
		// exactly, using heights 0 to 2; at any other y it is left as is.
		if(timeLinePanel.transform.localPosition.y == timeLinePanel.GetComponent<TimelinePanel>().snapPositions[1])
			{
			label.transform.localPosition = new Vector2(label.transform.localPosition.x, heights[0]);
			} else if(timeLinePanel.transform.localPosition.y == timeLinePanel.GetComponent<TimelinePanel>().snapPositions[2])
					{
					label.transform.localPosition = new Vector2(label.transform.localPosition.x, heights[1]);
					} else if(timeLinePanel.transform.localPosition.y == timeLinePanel.GetComponent<TimelinePanel>().snapPositions[3])
							{
							label.transform.localPosition = new Vector2(label.transform.localPosition.x, heights[2]);
							}
		}

    public void LateUpdate()
        {
        if (timeLinePanel != null)
            {
            // The label's world y is set midway between the world y of the screen's bottom edge
            // and the timeline panel, less 0.05.
            label.transform.position = new Vector3(label.transform.position.x, (cam.ScreenToWorldPoint(new Vector3(Screen.height, 0, 0)).y + timeLinePanel.transform.position.y) / 2 - .05f, 0);             
            }
        GetComponent<UIWidget>().UpdateAnchors();        
        }

	public override void UpdateTargetBoxes(SyntaxElement.IAttachedObject[] targets)
		{
		base.UpdateTargetBoxes(targets); 
		// Drops into this marker's target box are reparented under the root container.
		targetBox.GetComponent<UIDragDropContainer>().reparentTarget = this.rootContainer.transform;
		}
	}

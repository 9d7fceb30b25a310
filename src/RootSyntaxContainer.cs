using UnityEngine;

//Purpose of class: the container on "RootScope" that holds the whole program; it lays every block out on the grid
//of cells and scrolls the timeline
public class RootSyntaxContainer : SyntaxContainer
{
	public float cellWidth = 96f;
	public float cellHeight = 64f;
	//how far each column moves apart while a block is dragged
	public float expansionSize = 40f;
	public GameObject targetBoxPrefab;

	[HideInInspector]
	public Vector3 startPos;
	//set by the scroll arrows while the player scrolls with them
	[HideInInspector]
	public bool scrolling;

	private Vector3 invokedCentre;

	void Awake()
	{
		syntaxElement = new ScopeBlock();
		rootContainer = this;
		startPos = transform.localPosition;
		// The play and clear buttons set the spring's target at any time, so it must be there from the start.
		if (GetComponent<SpringPanel>() == null)
		{
			gameObject.AddComponent<SpringPanel>().enabled = false;
		}
	}

	/// <summary>
	/// Puts every block in its cell (column x to the right, row y downwards), joins it to the blocks it
	/// connects to, and sets where it goes while a drag spreads the columns.
	/// </summary>
	public void RepositionAll()
	{
		syntaxElement.Visit(delegate (SyntaxElement element, int cellX, int cellY, SyntaxElement.IAttachedObject[] connectTo)
		{
			if (element.attachedObject != null)
			{
				element.attachedObject.Reposition(new Vector2(cellX * cellWidth, RowHeight(cellY)));
				element.attachedObject.DetermineExpandedPosition(new Vector2(cellX * expansionSize, 0));
			}
		}, 0, 0);

		// Lines and drop boxes are anchored once every block is in its new place.
		syntaxElement.Visit(delegate (SyntaxElement element, int cellX, int cellY, SyntaxElement.IAttachedObject[] connectTo)
		{
			if (element.attachedObject != null)
			{
				element.attachedObject.ConnectTo(connectTo);
			}
		}, 0, 0);
	}

	public float RowHeight(int row)
	{
		return -row * cellHeight;
	}

	/// <summary>
	/// The y of the program's row nearest to a point in this container's space.
	/// </summary>
	public float calculateNearestRowY(Vector3 localPoint)
	{
		int lastRow = syntaxElement.getHeightInCellsRecursive() - 1;
		int row = Mathf.Clamp(Mathf.RoundToInt(-localPoint.y / cellHeight), 0, lastRow);
		return RowHeight(row);
	}

	/// <summary>
	/// Scrolls sideways by delta, no further than the start or the end of the program.
	/// </summary>
	public void MoveRelativeConstrained(Vector3 delta)
	{
		float x = ClampScroll(transform.localPosition.x + delta.x);
		GetComponent<UIScrollView>().MoveRelative(new Vector3(x - transform.localPosition.x, delta.y, delta.z));
	}

	/// <summary>
	/// Scrolls so that a point of the program comes to the middle of the screen, as far as the program
	/// reaches. With spring the panel springs there (while a run plays) and also lifts the point's row to the
	/// first row's height; without, it jumps there sideways.
	/// </summary>
	public void CentreOn(Vector3 localPos, bool spring)
	{
		// The point's offset from this panel's origin, and the screen's middle, in the panel's parent space.
		Vector3 offset = transform.parent.InverseTransformPoint(transform.TransformPoint(localPos)) - transform.localPosition;
		float centreX = transform.parent.InverseTransformPoint(Vector3.zero).x;
		float x = ClampScroll(centreX - offset.x);

		if (spring)
		{
			SpringPanel springPanel = GetComponent<SpringPanel>();
			springPanel.target = new Vector3(x, startPos.y - offset.y, transform.localPosition.z);
			springPanel.enabled = true;
		}
		else
		{
			GetComponent<UIScrollView>().MoveRelative(new Vector3(x - transform.localPosition.x, 0, 0));
		}
	}

	/// <summary>
	/// Centres on a point half a second later, when the dropped blocks have settled; a new drag cancels it.
	/// </summary>
	public void InvokeCentreOn(Vector3 localPos)
	{
		invokedCentre = localPos;
		CancelInvoke("CentreOnInvoked");
		Invoke("CentreOnInvoked", 0.5f);
	}

	public void CancelInvokedCentre()
	{
		CancelInvoke("CentreOnInvoked");
	}

	void CentreOnInvoked()
	{
		if (!scrolling)
		{
			CentreOn(invokedCentre, false);
		}
	}

	/// <summary>
	/// True when the timeline shows the start of the program, so it cannot scroll further that way.
	/// </summary>
	public bool hasExceededStart()
	{
		return transform.localPosition.x >= startPos.x;
	}

	/// <summary>
	/// True when the end of the program has come as far left as the End marker's own place.
	/// </summary>
	public bool hasExceededEnd()
	{
		return startPos.x - transform.localPosition.x >= EndOverflow();
	}

	/// <summary>
	/// When scrolling stops, a timeline scrolled past either end of the program springs back.
	/// </summary>
	public void OnDragFinished()
	{
		float x = ClampScroll(transform.localPosition.x);
		if (x != transform.localPosition.x)
		{
			SpringPanel springPanel = GetComponent<SpringPanel>();
			springPanel.target = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
			springPanel.enabled = true;
		}
	}

	float ClampScroll(float x)
	{
		return Mathf.Clamp(x, startPos.x - EndOverflow(), startPos.x);
	}

	/// <summary>
	/// How far the End marker lies beyond its own place, i.e. how far a long program reaches past the
	/// screen; 0 while the program fits.
	/// </summary>
	float EndOverflow()
	{
		Transform endPoint = transform.FindChild("PanelEnds/EndPoint");
		if (endPoint == null)
			return 0;
		StartEndVisuals endVisuals = endPoint.GetComponent<StartEndVisuals>();
		return Mathf.Max(0, endPoint.localPosition.x - endVisuals.startPos.x);
	}
}

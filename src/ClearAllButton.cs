/*
 * Clear-all confirmation button for the code editor. The NoButton copy only closes the popup and
 * restores the trash can. Otherwise it resets the play button and empties the root scope's syntax
 * tree and child objects. It then rewinds the panel end markers, returns the scroll view and
 * container to their start, and closes the popup. While it is enabled, the listed buttons'
 * colliders stay off.
 */
using UnityEngine;
using Bugsplat;

public class ClearAllButton : MonoBehaviour {
	[SerializeField]
	private GameObject rootScope;
	[SerializeField]
	private SyntaxContainer rsc;
	[SerializeField]
	private PlayButton pB;
    [SerializeField]
    private TrashCanButton trashCan;
    [SerializeField]
    private GameObject[] buttons;

	public AudioClip click;
    private Winning levelChecker;
	// Use this for initialization
	void Start () {
        levelChecker = GameObject.FindObjectOfType<Winning>();
	}

    private void OnEnable()
    {
        if (buttons.Length > 0)
        {
            foreach (GameObject btn in buttons)
            {
                btn.collider.enabled = false;
            }
        }
    }

    private void OnDisable()
    {
        if (buttons.Length > 0)
        {
            foreach (GameObject btn in buttons)
            {
                // On sandbox levels, recognised by the Winning subclass name, the hint button
                // stays disabled.
                if (btn.gameObject.name == "HintButton" && levelChecker != null && levelChecker.GetComponent<Winning>().GetType().ToString().Contains("SandBox"))
                    continue;
                btn.collider.enabled = true;
            }
        }
    }

    void OnClick() {
		AudioManager.PlayOneShot(click);
		if (this.gameObject.name == "NoButton") {
			gameObject.transform.parent.gameObject.SetActive(false);
            trashCan.gameObject.GetComponent<UI2DSprite>().sprite2D = trashCan.originalSprite;
            trashCan.gameObject.GetComponent<UIButton>().enabled = true;
        } else {
			pB.Reset ();

            pB.GetComponent<UIWidget>().alpha = 1.0f;
            pB.collider.enabled = true;
			pB.GetComponent<UIButton>().enabled = true;

            if (rootScope.transform.childCount > 1)
            {
                ((ScopeBlock)rootScope.GetComponent<RootSyntaxContainer>().syntaxElement).childElements.Clear();
            }

			int c = rootScope.transform.childCount;
			// Counts down and stops at index 1, so child 0 is kept. PanelEnds and LineAnchor
			// children are kept too, and their StartEndVisuals are moved back to their start.
			for (int i = c-1; i > 0; i--){
				if (rootScope.transform.GetChild (i).name != "PanelEnds" && rootScope.transform.GetChild (i).name != "LineAnchor") {
					Destroy(rootScope.transform.GetChild(i).gameObject);
				}
				else {
					StartEndVisuals[] vis = rootScope.transform.GetChild(i).GetComponentsInChildren<StartEndVisuals>();
					foreach(StartEndVisuals v in vis){
						v.gameObject.transform.localPosition = v.startPos;
						v.Start();
					}
				}
			}

            // Moves the scroll view by minus its current x offset, bringing it back to x 0.
            rootScope.GetComponent<UIScrollView>().MoveRelative(new Vector3(-rootScope.transform.localPosition.x, 0, 0));

            trashCan.gameObject.GetComponent<UI2DSprite>().sprite2D = trashCan.originalSprite;
            trashCan.gameObject.GetComponent<UIButton>().enabled = true;

            gameObject.transform.parent.gameObject.SetActive(false);
            // The panel four levels up is set to depth 1.
            gameObject.transform.parent.parent.parent.parent.GetComponent<UIPanel>().depth = 1;
            rsc.GetComponent<SpringPanel>().target = rsc.GetComponent<RootSyntaxContainer>().startPos;
            rsc.GetComponent<SpringPanel>().enabled = true;
		}
	}
}

/*
 * Back button for puzzle screens that exists only when TransitionController.platformerLevel is
 * PuzzleSelect. Each frame it hides while the tardis widget shows or the skip button is active. A
 * click closes its popup, opens a return-to-menu popup, or loads ExitJunction to go back to that
 * level.
 */
using UnityEngine;
using Bugsplat;

public class BackButton : MonoBehaviour {
	
	public AudioClip click;
    [SerializeField]
    private UIWidget tardis;
    [SerializeField]
    private GameObject skipButton;

    // Use this for initialization
    void Awake()
    {
        if (TransitionController.platformerLevel != "PuzzleSelect")
        {
            gameObject.SetActive(false);
        }
	}

    void Update()
    {
        // && binds tighter than ||, so either condition alone hides the button. It shows again
        // only when both objects exist and neither is showing; between alpha 0 and 0.1 it keeps
        // its state.
        if (tardis && tardis.alpha > 0.1f || skipButton && skipButton.activeSelf)
        {
            gameObject.GetComponent<UIWidget>().alpha = 0.0f;
            this.gameObject.GetComponent<UIButton>().enabled = false;
        }
        else if (tardis && tardis.alpha <= 0 && skipButton && !skipButton.activeSelf)
        {
            gameObject.GetComponent<UIWidget>().alpha = 1.0f;
            this.gameObject.GetComponent<UIButton>().enabled = true;
        }
    }

    void OnClick() {
		AudioManager.PlayOneShot(click);
		if (gameObject.name == "NoButton") {
			gameObject.transform.parent.gameObject.SetActive(false);
		} else if (gameObject.name == "BackToMenu") {
			gameObject.transform.FindChild("ReturnToMainMenuPopUp").gameObject.SetActive(true);
		}	
		else {
			ExitJunction.levelToLoad = TransitionController.platformerLevel;
			Application.LoadLevel("ExitJunction");
       }
	}
}

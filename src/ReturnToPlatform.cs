/*
 * Return button with a Yes/No pop-up, whose behaviour depends on the object's name. Every press
 * resets timeScale to 1. A static count shared by all instances tracks pop-up state. Yes records
 * the finished junction and loads the ExitJunction scene. No, or a press while count is 2, closes
 * the pop-up and restores the main button.
 */
using UnityEngine;

public class ReturnToPlatform : MonoBehaviour 
{
    /// <summary>
    /// Shared by every instance. The first press on the main button sets it to 1 and opens the
    /// pop-up, the second sets it to 2, and the third closes the pop-up.
    /// </summary>
    private static int count = 0;

    [SerializeField]
    private GameObject popUp;
    [SerializeField]
    private Sprite pressedSprite;
    [SerializeField]
    private GameObject mainButton;
    [SerializeField]
    private GameObject backButton;

    public Sprite originalSprite;

    public AudioClip click;

    public void OnHover()
    {
        if (gameObject.name == "ReturnToPlat")
        {
            GetComponent<UIButton>().defaultColor = new Color(255f, 255f, 255f, 255f);
            if (GetComponent<TweenColor>())
            {
                GetComponent<TweenColor>().to = new Color(255f, 255f, 255f, 255f);
            }
        }
    }
    void Start()
    {
        // Hides itself at start when a back button is assigned and active.
        if(backButton && backButton.activeSelf) {
            gameObject.SetActive(false);
        }
    }
    void OnPress(bool isDown)
    {
        if (isDown)
        {
            if (gameObject.name == "ReturnToPlat")
            {
                GetComponent<UIButton>().defaultColor = new Color(255f, 255f, 255f, 255f);
                if (GetComponent<TweenColor>())
                {
                    GetComponent<TweenColor>().to = new Color(255f, 255f, 255f, 255f);
                }
            }
            AudioManager.PlayOneShot(click);
            Time.timeScale = 1;
			if (gameObject.name == "YesButton")
			{
                TransitionController.completedJunction = true;
                UITardisHologramTrigger.PostPuzzleJunction = true;
                // Stores the type name of the Winning component on the object named Winning as the
                // completed junction.
                TransitionController.completedJunctionName = GameObject.Find("Winning").GetComponent<Winning>().GetType().Name;
                // The count is static, so it starts again for the next junction's button.
                count = 0;

                ExitJunction.levelToLoad = TransitionController.platformerLevel;
			    Application.LoadLevel("ExitJunction");
			}
			else if (gameObject.name == "NoButton" || count == 2)
            {
                popUp.SetActive(false);
                // Restores the sprite saved in originalSprite onto mainButton and re-enables it.
                mainButton.GetComponent<UI2DSprite>().sprite2D = originalSprite;
                mainButton.GetComponent<UIWidget>().alpha = 1f;
                mainButton.GetComponent<UIButton>().enabled = true;
                count = 0;
            }
            else
            {
                count++;
                if (count == 1)
                {
                    popUp.SetActive(true);
                    gameObject.GetComponent<UIButton>().enabled = false;
                    // Saves the current sprite before swapping in pressedSprite, so closing can
                    // restore it.
                    originalSprite = gameObject.GetComponent<UI2DSprite>().sprite2D;
                    gameObject.GetComponent<UI2DSprite>().sprite2D = pressedSprite;
                    gameObject.GetComponent<UI2DSprite>().alpha = 1f;
                }
            }
        }
    }
    void LateUpdate() 
    {
    }

}

/*
 * Shared by several buttons that are told apart by GameObject name. Pausing stores the time scale,
 * sets it to 0, hides the back button and opens the panels for that button. Resuming restores the
 * scale, shows the back button and closes the panels. The back button is found once by name and
 * kept in a static.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    /// <summary>
    /// Static, so a pause from one button can be resumed by another. If SetTimeScale1 runs before
    /// any pause, it restores the default 0.
    /// </summary>
    private static float previousTimeScale;
    [SerializeField]
    GameObject pauseButton;
    [SerializeField]
    GameObject helpButton;
    [SerializeField]
    GameObject settingsButton;
    /// <summary>
    /// Cleared in OnDestroy, so a later Start or resume looks it up again instead of keeping a
    /// destroyed reference.
    /// </summary>
    static GameObject backButton;
    [SerializeField]
    GameObject helpPanel;
    [SerializeField]
    GameObject quitPanel;
    [SerializeField]
    GameObject settingPanel;
    [SerializeField]
    GameObject dictionary;

    void Start()
    {
        if (backButton == null)
        {
            backButton = GameObject.Find("BackToMenu");
        }
    }

    public void SetTimeScale0()
    {
        // A second pause (the settings button while paused) keeps the scale stored by the first, so
        // that resuming does not leave the game frozen.
        if (Time.timeScale != 0.0f)
        {
            previousTimeScale = Time.timeScale;
        }
        Time.timeScale = 0.0f;
        StatLogger.LogEvent("game_level", "paused", "game_level_name", GameObject.Find("Winning").GetComponent<Winning>().GetType().Name);

        if(backButton)
        {
            backButton.SetActive(false);
        }

        // PauseButton and Settings open the settings and quit panels, and Help opens the
        // dictionary and help panel.
        if(gameObject.name == "PauseButton" || gameObject.name == "Settings")
        {
            settingPanel.SetActive(true);
            quitPanel.SetActive(true);
        }
        if(gameObject.name == "Help")
        {
            dictionary.SetActive(true);
            helpPanel.SetActive(true);
        }
    }

    public void SetTimeScale1()
    {
        Time.timeScale = previousTimeScale;
        if (backButton == null)
        {
            backButton = GameObject.Find("BackToMenu");
        }
        if (backButton)
        {
            backButton.SetActive(true);
        }

        // Each continue button closes only the panels its matching pause opened.
        if (gameObject.name == "ContinueButtonPauseContainer")
        {
            settingPanel.SetActive(false);
            quitPanel.SetActive(false);
        }
        if (gameObject.name == "ContinueButtonPlayContainer")
        {
            dictionary.SetActive(false);
            helpPanel.SetActive(false);
        }

    }

    /// <summary>
    /// Swaps the pause and help buttons for the settings button. ShowPauseButton reverses this.
    /// </summary>
    public void HidePauseButton()
    {
        pauseButton.SetActive(false);
        helpButton.SetActive(false);
        settingsButton.SetActive(true);
    }

    public void ShowPauseButton()
    {
        pauseButton.SetActive(true);
        helpButton.SetActive(true);
        settingsButton.SetActive(false);
    }

    void OnDestroy()
    {
        backButton = null;
    }
}

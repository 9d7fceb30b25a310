/*
 * A click hides the command tray, clears the motion and action flags and counters of
 * CommandButtonAnimations, and sets PaletteSelectorButton's previous object to "empty".
 */
using UnityEngine;

public class SceneClicks3D : MonoBehaviour
{
    [SerializeField]
    private GameObject commandTray;

    void OnClick()
    {
        commandTray.SetActive(false);
        CommandButtonAnimations.motion = false;
        CommandButtonAnimations.action = false;
        CommandButtonAnimations.motionCount = 0;
        CommandButtonAnimations.actionCount = 0;
        PaletteSelectorButton.previousObject = "empty";
    }
}

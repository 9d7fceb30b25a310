/*
 * Hides its GameObject when the level-complete screen message is broadcast, listening only while
 * enabled.
 */
using UnityEngine;

public class HideOnLevelEnd : MonoBehaviour
{
    void OnEnable()
    {
        Messenger.AddListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, OnLevelEnd);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, OnLevelEnd);
    }

    public void OnLevelEnd()
    {
        gameObject.SetActive(false);
    }
}

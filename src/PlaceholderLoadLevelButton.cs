/*
 * Keeps a level-load button disabled and labelled "Streaming ..." until its streamed level, and
 * the optional dependent level, can be loaded. It then restores the label text captured in Awake
 * and loads the level on press.
 */
using UnityEngine;

public class PlaceholderLoadLevelButton : MonoBehaviour
{

    [SerializeField]
    private string loadLevelName;
    [SerializeField]
    private string dependentLevelName;
		
    private string originalText;
		
    void Awake()
    {
        // Captured once, before Update rewrites the label, so the original text can be restored
        // later.
        this.originalText = this.transform.FindChild("Label").GetComponent<UILabel>().text;
    }

    void Update()
    {
        // An empty dependentLevelName means only loadLevelName must be streamed.
        if (Application.CanStreamedLevelBeLoaded(this.loadLevelName) && (string.IsNullOrEmpty(this.dependentLevelName) || Application.CanStreamedLevelBeLoaded(this.dependentLevelName)))
        {
            this.GetComponent<UIWidget>().enabled = true;
            this.transform.FindChild("Label").GetComponent<UILabel>().text = this.originalText;
        }
        else
        {
            this.GetComponent<UIWidget>().enabled = false;
            this.transform.FindChild("Label").GetComponent<UILabel>().text = "Streaming ...";
        }
    }

    void OnPress(bool isPress)
    {
        if (Application.CanStreamedLevelBeLoaded(this.loadLevelName) && (string.IsNullOrEmpty(this.dependentLevelName) || Application.CanStreamedLevelBeLoaded(this.dependentLevelName)))
        {
            Application.LoadLevel(this.loadLevelName);
        }   
    }
}

using UnityEngine;
using System.Collections;

public class StopButton : MonoBehaviour
{

    [SerializeField]
    private PlayButton pB;

    public AudioClip click;

    //waits 1 second then changes the anchoring update, so that the buttons do not jump around because of ios device's differences in resolution. Originally the buttons
    //were in a scroll panel, but deleted scroll panel and changed the update anchoring to remove jumping.
    private System.Collections.IEnumerator TurnOffAnchors()
    {
        yield return new WaitForSeconds(1);
        GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
    }

    /// <summary>
    /// Acts on release rather than press. It restores normal time before resetting the play state.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (!isDown)
        {
            AudioManager.PlayOneShot(click);
            Time.timeScale = 1;
            pB.Reset();
        }
    }

    void Start() 
    {
        StartCoroutine("TurnOffAnchors");
    }

}

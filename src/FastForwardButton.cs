/*
 * Speed button for junctions. Each release steps Time.timeScale through 2, 3 and 4 and back to 1,
 * updating the label each time; Reset returns to normal speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bugsplat;

/*  Purpose:    To provide script to the Fast Forward In junctions which speeds up time in the junctions
*/
public class FastForwardButton : MonoBehaviour {
    #region Fields
    //playbutton 
    [SerializeField]
    private PlayButton pB;
    private int pressCount;
    public AudioClip click;
    private UILabel l;
    #endregion
    // Use this for initialization
    void Start () {
        l = GetComponentInChildren<UILabel>();
        StartCoroutine("TurnOffAnchors");
    }

    private IEnumerator TurnOffAnchors()
    {
        // After one second, the widget's anchors switch to updating only when it is enabled.
        yield return new WaitForSeconds(1.0f);
        GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnEnable;
    }

    void OnPress(bool isDown){
        // Acts only on release, so one tap counts once. The fourth release sets pressCount back to
        // 0 for the next cycle.
        if (!isDown)
        {
            AudioManager.PlayOneShot(click);
            pressCount += 1;
            if (pressCount == 1)
            {
                l.text = "2";
                Time.timeScale = 2.0f;
            }
            if (pressCount == 2)
            {
                l.text = "4";
                Time.timeScale = 3.0f;
            }
            if (pressCount == 3)
            {
                l.text = "8";
                Time.timeScale = 4.0f;
            }
            if (pressCount == 4)
            {
                l.text = "1";
                Time.timeScale = 1.0f;
                pressCount = 0;
            }
        }
	}

    public void Reset()
    {
        l.text = "1";
        Time.timeScale = 1.0f;
        pressCount = 0;
    }
}

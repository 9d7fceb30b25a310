/*
 * Drives a UIToggle from horizontal drags or clicks. Dragging right past swipeThreshold pixels
 * turns it on, dragging left turns it off, and a shorter drag flips it.
 */
using UnityEngine;

public class ToggleSlideDetection : MonoBehaviour {

    public UIToggle toggle;

    private Vector3 startPosition;
    public float swipeThreshold = 3.0f;
    private bool touchStarted;

    void Update(){
    }

    void OnDragStart() {
        Debug.Log("On DragStart");
        startPosition= Input.mousePosition;
    }

    void OnDragEnd() {
        Debug.Log("On DragEnd");
        // Only the x change counts: with a threshold of 3, a 10-pixel move right sets true, while
        // a 2-pixel move flips the value.
        if( (Input.mousePosition - startPosition).x > swipeThreshold){
            Debug.Log("Swipe right");
            toggle.value = true;
        }
        else if( (Input.mousePosition - startPosition).x < -swipeThreshold ){
            Debug.Log("Swipe left");
            toggle.value = false;
        }else{
            Debug.Log("clicked");
            toggle.value = !toggle.value;
        }
    }

    void OnClick(){
        Debug.Log("clicked");
        toggle.value = !toggle.value;
    }

 
}

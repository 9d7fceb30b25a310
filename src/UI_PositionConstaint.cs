/*
 * Each physics step places this object between the two positions by inverse slider value, so value
 * 1 gives minPosition.
 */
using UnityEngine;

public class UI_PositionConstaint : MonoBehaviour {
    public Vector2 maxPosition;
    public Vector2 minPosition;
    public UISlider slider;

    void FixedUpdate() {
        transform.localPosition = Vector2.Lerp(minPosition, maxPosition, 1.0f - slider.value);
    }
}

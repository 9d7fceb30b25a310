/*
 * Pair of buttons that step a SpringPanel through scrollTargets. Right adds one to the shared
 * index and left subtracts one. Each button hides at its own end and re-shows the other.
 */
using UnityEngine;

public class ScrollerButtons : MonoBehaviour
{
    [SerializeField]
    private Vector3[] scrollTargets;
    [SerializeField]
    private SpringPanel scroller;
    [SerializeField]
    private GameObject otherButton;
    [SerializeField]
    private bool left;
    /// <summary>
    /// Static, so both buttons share one index; OnDestroy resets it to 0.
    /// </summary>
    private static int positionIndex = 0;

    void OnDestroy()
    {
        positionIndex = 0;
    }
    void OnClick()
    {
        if (!left) {
            // The index is not range-checked; it stays in range only because each button hides
            // itself at its end.
            positionIndex += 1;
            scroller.target = scrollTargets[positionIndex];
            scroller.enabled = true;
        }
        if (left) {
            positionIndex -= 1;
            scroller.target = scrollTargets[positionIndex];
            scroller.enabled = true;
        }
        if (positionIndex == 0 && left) {
            gameObject.SetActive(false);
        }
        if (!otherButton.activeSelf && positionIndex != 0 && !left)
        {
            otherButton.SetActive(true);
        }
        // Example: with 3 targets, a right press from 1 reaches 2, which equals Length - 1, so the
        // right button hides.
        if (positionIndex == scrollTargets.Length-1 && !left) {
            gameObject.SetActive(false);
        }
        if (!otherButton.activeSelf && positionIndex != scrollTargets.Length -1 && left)
        {
            otherButton.SetActive(true);
        }
    }

	// Update is called once per frame
	void Update ()
    {
    }
}

/*
 * A tenth of a second after Start, caps the widget width at maxWidth.
 */
using UnityEngine;

public class UI_WidgetWithMaxWidth : MonoBehaviour
{
    public int maxWidth;

    void Start()
    {
        Invoke("ResizeIfTooBig", 0.1f);
    }

    void ResizeIfTooBig()
    {
        if (GetComponent<UIWidget>().width > maxWidth)
        {
            GetComponent<UIWidget>().width = maxWidth;
            GetComponent<UIWidget>().ResetAnchors();

            // Shifting both anchors by the left offset keeps the width and moves the left edge to
            // zero offset from its anchor.
            int leftAnchor = GetComponent<UIWidget>().leftAnchor.absolute;
            GetComponent<UIWidget>().rightAnchor.absolute -= leftAnchor;
            GetComponent<UIWidget>().leftAnchor.absolute -= leftAnchor;
        }
    }
}

/*
 * Toggles the palette: clicking the same hovered button twice hides it, while clicking another
 * button shows it and remembers that name, shared across every instance.
 */
using UnityEngine;

public class PaletteSelectorButton : MonoBehaviour {

    public GameObject palette;
    public static string previousObject;

    void OnClick()
    {
        if (UICamera.hoveredObject.name == previousObject)
        {
            palette.SetActive(false);
            previousObject = "empty";
        }
        else
        {
            previousObject = UICamera.hoveredObject.name;
            palette.SetActive(true);

        }

    }
}

/*
 * Writes a dropdown choice into the element's Parameter. A numeric choice becomes the tens digit
 * and keeps the old ones digit; non-numeric text is stored as-is. Changed reports whether this
 * happened with an element set.
 */
using UnityEngine;

public class LeftConditionContainer : MonoBehaviour {
    [System.NonSerialized]
    public SyntaxElement se;
    bool check;
	public void OnDropDownChanged() {
        if (se != null)
        {
            check = true;
            try
            {
                // Choice "3" with Parameter "25" gives 30 + 5 = "35". A Parameter of 0 or less
                // keeps 0 as its ones digit. Non-numeric text in either value throws
                // FormatException and goes to the catch.
                int ld = System.Convert.ToInt32(UIPopupList.current.value) * 10;
                int rd = 0;

                if (System.Convert.ToInt32(se.Parameter) > 0)
                {
                    rd = System.Convert.ToInt32(se.Parameter) % 10;
                }

                se.Parameter = (ld + rd).ToString();
            }
            catch (System.FormatException fe)
            {
                se.Parameter = UIPopupList.current.value;

                if (se.Parameter == "INFERIOR SPECIES")
                {
                    // The long species name is shortened only on the label text; Parameter keeps
                    // the full value.
                    UIPopupList.current.transform.GetComponentInChildren<UILabel>().text = "INFERIOR SPE...";
                }
            }
        }
    }

    public bool Changed()
    {
        return check;
    }
}

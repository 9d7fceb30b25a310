// Stand-in for NGUI: UILabel, a widget showing text in a font at a size. Nothing is printed and the text does
// not resize the widget; callers that need the printed size measure it themselves (GUIStyle.CalcSize).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string labelText = "";
	[SerializeField] Font font;
	[SerializeField] int size = 16;

	public string text
	{
		get { return labelText; }
		set { labelText = value ?? ""; }
	}

	public Font trueTypeFont
	{
		get { return font; }
		set { font = value; }
	}

	public int fontSize
	{
		get { return size; }
		set { size = value; }
	}
}

// Stand-in for the Unity engine: GUIText, a line of text on the screen. It keeps the text and the font material
// (a plain Material whose colour scripts set); nothing is drawn.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		Material fontMaterial;

		public string text = "";

		public Material material
		{
			get
			{
				if (fontMaterial == null) fontMaterial = new Material(Shader.Find("GUI/Text Shader"));
				return fontMaterial;
			}
			set { fontMaterial = value; }
		}
	}
}

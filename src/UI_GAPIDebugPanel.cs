using UnityEngine;

public class UI_GAPIDebugPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.G))
		{
			if(GetComponent<UI2DSprite>().alpha==0)
			{
				GetComponent<UI2DSprite>().alpha = 1;
			}
			else
			{
				GetComponent<UI2DSprite>().alpha = 0;
			}		
			// Puts each comma-separated entry on its own line for display.
			string info = PRIROZA.GAPI_Center.data.DataToString().Replace(",","\n");
			info = info.Replace(":"," :     ");
			GetComponentInChildren<UILabel>().text = info;
		}
	}
}

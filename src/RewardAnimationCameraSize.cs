using UnityEngine;

public class RewardAnimationCameraSize : MonoBehaviour
{
	//window is expected to be 1536 on the y, so that box position and size does not need to be recalculated when the resolution changes 
	const int screenHeight = 1536;
	
	//box size is in numbers from 1536. boxWidth and boxHeight are in screen pixels to determine size of the box
	const float boxWidth = 440f;
	const float boxHeight = 348f;

    //offsets so we can move the location if needed.
    public float widthOffset = 0;
    public float heightOffset = 0;

    // X and Y positions are in numbers from 1536. boxX and boxY are screen pixels where the bottom left position of the tablet box needs to be
    public float boxX = 500f;
	public float boxY = 82f;
		
	// Use this for initialization
	void Start ()
		{
		Rect rect = GetComponent<Camera>().rect;
		GetComponent<Camera>().rect = CalculateNewCameraX(rect);
		}
	
	/// <summary>
	/// Example at 16:9: the adjusted width is about 2730.7, so x is (500-220)/2730.7 + 0.5 ≈ 0.603,
	/// y is (82-174)/1536 + 0.5 ≈ 0.440, and width ≈ 0.161 and height ≈ 0.227.
	/// </summary>
	public Rect CalculateNewCameraX(Rect r)
		{
		//find the viewport aspect ratio
		float aspect = (float)Screen.width / Screen.height;
		
		// The screen width scaled to the fixed 1536 height.
		float adjustedScreenWidth = screenHeight * aspect;
		
		//where we want the left side of the box to start
		//the first 220 pixels are the offset of the viewport
		//divide by total screen width to get this as a percentage start of the box
		float xPos = (boxX - 220f)/adjustedScreenWidth;
		
		//convert xpos to the 0.0-1.0 range instead of 0.0-0.5
		float finalX = xPos + 0.5f;
		
		//where we want the top of the box to start
		//the first 174 are the offset of the viewport in this direction
		//divide by total screen height to get this as a percentage start of the box
		float yPos = (boxY - 174f)/screenHeight;
		
		//convert ypos to the 0.0-1.0 range instead of 0.0-0.5
		float finalY = yPos + 0.5f;
		
		//width of the box
		float finalWidth = (boxWidth + widthOffset)/adjustedScreenWidth;
		
		//height of the box
		float finalHeight = (boxHeight + heightOffset)/screenHeight;
		
		Rect returnRect = new Rect(finalX, finalY, finalWidth, finalHeight);
		
		return returnRect;
		}
	
	
	
}

/*
 * Joins this circle to targetGameObject with a line sprite created 0.6 s after Start. The line is
 * centred between the two, stretched to the gap and rotated toward the target. CreateDottedLine
 * places nine dots along the same path instead.
 */
using UnityEngine;

public class UI_LevelSelectionCircle : MonoBehaviour
{
	public GameObject dotPrefab;
	public GameObject targetGameObject;
	public GameObject linePrefab;

	void Start ()
	{

		Invoke ("CreateLine", 0.6f);

	}

	void CreateDottedLine ()
	{

		for (int i = 1; i<10; ++i) {

			GameObject dot = (GameObject)(GameObject.Instantiate (dotPrefab));

			dot.transform.parent = transform.parent;
			dot.transform.localScale = transform.localScale;

			// i / 10 runs from 0.1 to 0.9, so the dots leave out both end points.
			dot.transform.localPosition = Vector2.Lerp (transform.localPosition, targetGameObject.transform.localPosition, i / 10.0f);

		}
	}

	void CreateLine ()
	{
		GameObject line = (GameObject)(GameObject.Instantiate (linePrefab));
		line.transform.parent = transform.parent;
		line.transform.localScale = transform.localScale;

		line.transform.localPosition = (transform.localPosition + targetGameObject.transform.localPosition) / 2;

		// The line length is the distance minus the circle's width: circles 300 apart with a width
		// of 40 give 260.
		line.GetComponent<UIWidget> ().width = (int)((transform.localPosition - targetGameObject.transform.localPosition).magnitude) - GetComponent<UIWidget>().width;

		// Vector2.Angle is unsigned, from 0 to 180, so the sign is flipped when the target lies
		// below.
		float angle = Vector2.Angle ((targetGameObject.transform.localPosition - transform.localPosition), Vector2.right);
		if (targetGameObject.transform.localPosition.y < transform.localPosition.y) {
			angle *= -1;
		}

		line.transform.Rotate (Vector3.forward, angle);
	}
}

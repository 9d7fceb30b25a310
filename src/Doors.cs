using UnityEngine;
using System.Collections;

/// <summary>
/// Junction 10's door: while the puzzle runs it slides open and shut again and again, and on a stop it goes
/// back to shut. Shut, it blocks the way (OpenDoor senses it by its "Door" tag); open, it is out of the way.
/// </summary>
public class Doors : MonoBehaviour
{
	/// <summary>
	/// Where the door slides to when open, from its shut place, in its parent's space.
	/// </summary>
	public Vector3 openOffset = new Vector3(0, 2, 0);
	public float slideTime = 0.5f;
	public float shutTime = 4.0f;
	public float openTime = 4.0f;

	Vector3 shutPosition;

	void Awake()
	{
		shutPosition = transform.localPosition;
	}

	public void StartAnimation()
	{
		StopCoroutine("OpenAndShut");
		transform.localPosition = shutPosition;
		StartCoroutine("OpenAndShut");
	}

	public void StopAnimation()
	{
		StopCoroutine("OpenAndShut");
		transform.localPosition = shutPosition;
	}

	IEnumerator OpenAndShut()
	{
		Vector3[] stops = { shutPosition, shutPosition + openOffset };
		for(int leg = 0; ; leg = 1 - leg)
		{
			yield return new WaitForSeconds(leg == 0 ? shutTime : openTime);

			for(float elapsedTime = 0.0f; elapsedTime < slideTime; elapsedTime += Time.deltaTime)
			{
				transform.localPosition = Vector3.Lerp(stops[leg], stops[1 - leg], elapsedTime / slideTime);
				yield return null;
			}
			transform.localPosition = stops[1 - leg];
		}
	}
}

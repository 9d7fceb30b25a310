// Stand-in for NGUI: SpringPanel, springs a panel's transform to a target local position: each frame it closes
// the gap by 1 - e^(-strength * dt) of it (dt in unscaled time, so it moves while the game is paused), shifting
// the UIPanel's clipOffset the opposite way as UIScrollView.MoveRelative does. Within 0.1 units of the target it
// snaps there, disables itself and runs onFinished. An enabled SpringPanel springs toward its target.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	// Starts (or retargets) the spring on the object, adding the component if it has none.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		float dt = Mathf.Min(Time.unscaledDeltaTime, 1f);
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * (1f - Mathf.Exp(-strength * dt));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.ShiftClipOffset(after - before);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

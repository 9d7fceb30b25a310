// Stand-in for NGUI: UICenterOnChild, centres a child of a scroll view in the view: CenterOn springs the scroll
// view's panel (SpringPanel) so the target's position comes to the centre of the panel's visible region,
// horizontally as the scroll view moves (both ways when there is no scroll view). It does not re-centre by itself
// after drags.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = scrollView != null ? scrollView.GetComponent<UIPanel>() : NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null) return;
		Transform panelTrans = panel.transform;
		Vector3 center = panelTrans.TransformPoint(panel.viewCenter);
		Transform parent = panelTrans.parent;
		Vector3 offset = parent != null ? parent.InverseTransformPoint(target.position) - parent.InverseTransformPoint(center) : target.position - center;
		if (scrollView != null) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, panelTrans.localPosition - offset, springStrength);
	}
}

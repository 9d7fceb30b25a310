/*
 * Holds a rectangle, relative to this object's position, that marks a level section's extent, and
 * draws it as a wire box when the object is selected in the editor.
 */
using UnityEngine;

public class SectionHider : MonoBehaviour
{
	[SerializeField]
	private Rect	m_SectionRect;

	public Rect GetRect()
	{
		return m_SectionRect;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube( transform.position + (Vector3)m_SectionRect.center, m_SectionRect.size );
	}
}

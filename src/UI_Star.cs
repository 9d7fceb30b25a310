/*
 * Fills a star by widening a UIPanel clip region whose left edge stays fixed. The fill happens
 * either at once or over time at m_animationSpeed units per real second. When the star fills
 * completely, it spins and plays a sound. OnEnable resets the star to empty, and SetValue sets the
 * target width and either applies it immediately or arms Update to animate toward it. Real time is
 * used, so the animation does not depend on Time.timeScale.
 */
using UnityEngine;

public class UI_Star : MonoBehaviour {

	public UIPanel m_panel;
	private float m_lastTimeTick;
	private float m_wantedWidth;
	public float m_animationSpeed;
	private float m_maxWidth;
	private bool m_needsAnimating;

	public AudioClip spinSound;
	public AudioClip fillSound;

	void OnEnable()
	{
		// The serialized clip width is taken as the full star width on the first enable (later ones
		// find the clip collapsed or filled), then the clip collapses to 1 unit with its centre at
		// the left edge.
		if (m_maxWidth == 0f)
			m_maxWidth = m_panel.baseClipRegion.z;
		m_panel.baseClipRegion = new Vector4(m_maxWidth * -0.5f,
		                                     m_panel.baseClipRegion.y,
		                                     1f,
		                                     m_panel.baseClipRegion.w);
		SetValue(0f, false);
		m_needsAnimating = false;
	}
	
	public void SetValue(float value, bool animated)
	{
		// The value is a fraction of the full width. For example, a max of 100 and a value of 0.6
		// give a target of 60.
		m_wantedWidth = m_maxWidth * value;
		if (m_panel.baseClipRegion.z == m_wantedWidth)
		    return;
		
		if (animated)
		{
			m_needsAnimating = true;
			m_lastTimeTick = Time.realtimeSinceStartup;
			GetComponent<TweenScale>().enabled = true;
			GetComponent<TweenScale>().ResetToBeginning();
			AudioManager.PlayBlockedOneShot(fillSound, AudioManager.Channel.Platform);
		}
		else
		{
			// A centre at -max/2 + width/2 keeps the left edge at -max/2. For example, max 100 and
			// width 60 give centre -20, so the clip spans -50 to 10. The width is clamped to
			// between 1 and the full width.
			m_panel.baseClipRegion = new Vector4(m_maxWidth * -0.5f + m_wantedWidth * 0.5f,
			                                     m_panel.baseClipRegion.y,
			                                     Mathf.Clamp(m_wantedWidth, 1f, m_maxWidth),
			                                     m_panel.baseClipRegion.w);
		}
	}
	
	void Update()
	{
		if (!m_needsAnimating)
			return;
		
		float theTime = Time.realtimeSinceStartup - m_lastTimeTick;
		m_lastTimeTick = Time.realtimeSinceStartup;
		// Once the width reaches the target, animation stops. The spin runs only if the target is
		// the full width.
		if (m_panel.baseClipRegion.z >= m_wantedWidth)
		{
			if (m_wantedWidth == m_maxWidth)
			{
				GetComponent<TweenRotation>().enabled = true;
				GetComponent<TweenRotation>().ResetToBeginning();
				AudioManager.PlayImmediateOneShot(spinSound, AudioManager.Channel.Platform);
			}
			m_needsAnimating = false;
		}
		else
		{
			float tempWidth = m_panel.baseClipRegion.z;
			// For example, a speed of 200 over 0.05 seconds adds 10 to the width this frame. The
			// clamp keeps the width from exceeding the full star.
			tempWidth += m_animationSpeed* theTime;
			m_panel.baseClipRegion = new Vector4(m_maxWidth * -0.5f + tempWidth * 0.5f,
			                                     m_panel.baseClipRegion.y,
			                                     Mathf.Clamp(tempWidth, 1f, m_maxWidth),
			                                     m_panel.baseClipRegion.w);
		}
	}
}

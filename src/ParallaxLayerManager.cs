/*
 * Prepares every listed layer once at Start, then repositions each against the gameplay layer in
 * LateUpdate, which runs after all Update calls of the frame.
 */
using UnityEngine;

public class ParallaxLayerManager : MonoBehaviour {
	[SerializeField]
	private PlatformerCamera m_Camera = null;
	[SerializeField]
	private GameLayer[] m_ParallaxLayers = null;
	[SerializeField]
	private GameLayer m_GameplayLayer = null;
	
	private void Start()
	{
		foreach (GameLayer m_layer in m_ParallaxLayers)
		{
			m_layer.Setup(m_Camera);
		}
	}
	
	private void LateUpdate()
	{
		foreach (GameLayer m_layer in m_ParallaxLayers)
		{
			m_layer.PositionLayerByGameplay(m_Camera, m_GameplayLayer);
		}
	}
}

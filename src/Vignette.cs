/*
 * Stretches each vignette sprite to fill the parent camera's view and lowers the layers' alpha as
 * the camera moves through m_GameLayer. LateUpdate rescales only when the view size changes, then
 * lerps alpha from m_StartAlpha to m_EndAlpha using the x position parameter.
 */
using UnityEngine;

public class Vignette : MonoBehaviour {
	[SerializeField]
	private SpriteRenderer[] m_LayerList;
	[SerializeField]
	private GameLayer m_GameLayer;

	[SerializeField]
	private float m_StartAlpha = 1.0f;
	[SerializeField]
	private float m_EndAlpha = 0.6f;

	private Vector2 m_Size = new Vector2 ();
	private Camera m_Camera = null;
	private float[] m_BaseAlphaList;
	private float m_Alpha = 1.0f;

	// Use this for initialization
	void Start () 
	{
		// This object's parent must carry the Camera.
		m_Camera = transform.parent.camera;

		int count = m_LayerList.Length;

		m_BaseAlphaList = new float[count];
		for (int index = 0; index < count; ++index)
		{
			m_BaseAlphaList[index] = m_LayerList[index].color.a;
		}

		UpdateSize ();
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		UpdateSize ();

		Vector2 position_param = m_GameLayer.GetPositionParam (m_Camera.transform.position);
		SetAlpha (Mathf.Lerp (m_StartAlpha, m_EndAlpha, position_param.x));
	}

	void UpdateSize()
	{
		Vector2 target_size;
		target_size = new Vector2 ();
		target_size.y = m_Camera.orthographicSize * 2.0f;
		target_size.x = m_Camera.aspect * target_size.y;

		if (target_size.x != m_Size.x || target_size.y != m_Size.y)
		{
			m_Size = target_size;

			foreach (SpriteRenderer renderer in m_LayerList)
			{
				Vector3 size = renderer.sprite.bounds.size;
				// For example, orthographic size 5 and aspect 1.6 give a 16 by 10 view, so a 2 by
				// 2 sprite is scaled to 8 by 5.
				renderer.transform.localScale = new Vector3 (m_Size.x / size.x, m_Size.y / size.y, 1.0f);
			}
		}
	}

	void SetAlpha(float _alpha)
	{
		// Alpha only ever decreases. With start 1 and end 0.6, param 0.5 gives 0.8, and going back
		// to param 0 leaves it at 0.8. Each layer gets its base alpha times this value.
		if (_alpha < m_Alpha)
		{
			int count = m_LayerList.Length;
			for (int index = 0; index < count; ++index)
			{
				Color color = m_LayerList[index].color;
				color.a = m_BaseAlphaList[index] * _alpha;
				m_LayerList[index].color = color;
			}

			m_Alpha = _alpha;
		}
	}
}

/*
 * Treats the layer as a rectangle (m_Center, m_Size) and places it each frame so parallax layers
 * scroll in step with the camera's place on the gameplay layer. Setup runs once to fit foreground
 * layers to the maximum zoom. PositionLayerByGameplay turns the camera's spot on the gameplay
 * rectangle into a fraction and puts the same fraction of this layer's spare extent under the
 * camera.
 */
using UnityEngine;

public class GameLayer : MonoBehaviour {
	[SerializeField]
	private float 		m_DistanceFactor = 0.0f;
	
	[SerializeField]
	private LayerType	m_LayerType = LayerType.Background;
	[SerializeField]
	private Vector2 	m_Size = new Vector2(30.72f, 23.04f);
	[SerializeField]
	private Vector2 	m_Center = Vector2.zero;

	public enum LayerType
	{
		Background,
		ForegroundTop,
		ForegroundBottom
	};

	public void Setup(PlatformerCamera _camera)
	{
		switch(m_LayerType)
		{
		case LayerType.ForegroundBottom:
			SetupForeground(_camera, -1.0f);
			break;
		case LayerType.ForegroundTop:
			SetupForeground(_camera, 1.0f);
			break;
		}
	}

	/// <summary>
	/// A scale below 1 is folded into the data: the scale resets to one, m_Size.x and m_Center.x
	/// are divided by the old x scale, and child y positions are multiplied by the old y scale.
	/// </summary>
	private void SetupForeground(PlatformerCamera _camera, float _sign)
	{
		Vector3 _scale = transform.localScale;
		if (_scale.x < 1.0f || _scale.y < 1.0f)
		{
			transform.localScale = Vector3.one;
			m_Size.x /= _scale.x;
			m_Center.x /= _scale.x;
			Vector3 _scale_x_axis = new Vector3(1.0f, _scale.y, 1.0f);
			for (int _iChildCount = transform.childCount, _i = 0; _i < _iChildCount; ++_i)
			{
				Transform _child = transform.GetChild(_i);
				_child.localPosition = Vector3.Scale(_child.localPosition, _scale_x_axis);
			}
		}
		
		float _stage_y_size = _camera.GetMaxZoomLevel() * 2.0f;
		if (_stage_y_size > m_Size.y)
		{
			// Grows the height to the max-zoom view while keeping the hugged edge fixed. For
			// example, with max zoom 8 and height 12, a top layer's center drops 2 and its height
			// becomes 16, so the top edge is unchanged.
			m_Center.y -= _sign * (_stage_y_size - m_Size.y) * 0.5f;
			m_Size.y = _stage_y_size;
		}
	}

	public void PositionLayerByGameplay(PlatformerCamera _camera, GameLayer _gameplay_layer)
	{
		Vector2 _visible_size = new Vector2();
		_visible_size.y = _camera.GetMaxZoomLevel() * 2.0f;
		_visible_size.x = _visible_size.y * _camera.camera.aspect;

		float _math_factor = 1.0f;
		// Zooming out past the minimum zoom enlarges the layer, damped by m_DistanceFactor. For
		// example, min zoom 5 and size 7.5 give 15/10 = 1.5, which becomes 1.2 with a factor of
		// 0.4.
		if (m_DistanceFactor > 0.0f)
		{
			float _stage_y_size = _camera.GetMinZoomLevel() * 2.0f;
			float _camera_y_size = _camera.camera.orthographicSize * 2.0f;
			_math_factor = _camera_y_size / _stage_y_size;
			//	If more than zooming in is the thing to do,
			//	then reverse engineer the distance factor to correspond
			//	to reversed zooming behaviour
			if (_math_factor > 1.0f)
			{
				_math_factor = 1.0f + (_math_factor - 1.0f) * m_DistanceFactor;
			}
			
			transform.localScale = new Vector3(_math_factor, _math_factor, _math_factor);
		}
		
		Vector2 _stage_size = _gameplay_layer.GetSize();
		Vector2 _camera_position = _camera.transform.position;
		Vector2 _camera_rel_position = _camera_position - _gameplay_layer.GetCenter();
		Vector2 _camera_on_stage_position = new Vector2();
		_camera_on_stage_position.x = _stage_size.x == 0.0f ? 0.0f : MathLerp.ParamF(-_stage_size.x * 0.5f, _stage_size.x * 0.5f, _camera_rel_position.x);
		_camera_on_stage_position.y = _stage_size.y == 0.0f ? 0.0f : MathLerp.ParamF(-_stage_size.y * 0.5f, _stage_size.y * 0.5f, _camera_rel_position.y);

		Vector2 _layer_size = m_Size;
		// Only the extent beyond the view scrolls. Foreground layers keep their full width, and a
		// layer smaller than the view clamps to zero travel.
		_layer_size.y -= _visible_size.y;
		if (m_LayerType == LayerType.Background)
		{
			_layer_size.x -= _visible_size.x;
		}
		_layer_size = Vector2.Max(_layer_size, Vector2.zero);
		
		Vector2 _layer_relative_position = new Vector2();
		_layer_relative_position.x = Mathf.Lerp(-_layer_size.x * 0.5f, _layer_size.x * 0.5f, _camera_on_stage_position.x);
		_layer_relative_position.y = Mathf.Lerp(-_layer_size.y * 0.5f, _layer_size.y * 0.5f, _camera_on_stage_position.y);

		float _layer_z = transform.position.z;
		// Puts the local point m_Center plus the offset, scaled by _math_factor, at the camera; z
		// stays unchanged.
		Vector3 _layer_layer_position = _camera_position - (m_Center + _layer_relative_position) * _math_factor;
		_layer_layer_position.z = _layer_z;
		transform.position = _layer_layer_position;
	}

	public Vector2 GetPositionParam(Vector2 _position)
	{
		Vector2 _center = GetCenter();
		Vector2 _size = GetSize();
		Vector2 _param = new Vector2(
		                         Mathf.Clamp01(MathLerp.ParamF(_center.x - _size.x * 0.5f, _center.x + _size.x * 0.5f, _position.x)),
		                         Mathf.Clamp01(MathLerp.ParamF(_center.y - _size.y * 0.5f, _center.y + _size.y * 0.5f, _position.y)));
		return _param;
	}

	private Vector2 GetCenter()
	{
		return m_Center;
	}
	
	private Vector2 GetSize()
	{
		return m_Size;
	}

    void OnDrawGizmosSelected()
    {
		Gizmos.DrawWireCube(transform.position + (Vector3)m_Center, new Vector3(m_Size.x, m_Size.y, 1.0f));
    }
}

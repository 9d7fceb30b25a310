/*
 * Fades a black sprite in or out and keeps it large enough to cover the parent camera's view.
 * SetFadeVisible sets the target, and each LateUpdate steps the alpha toward it and grows the
 * sprite if the view got larger.
 */
using UnityEngine;

public class FullScreenFade : MonoBehaviour {
	private Camera m_Camera = null;
	
	private bool m_FadeVisible = false;
	private float m_FadeAlpha = 0.0f;
	private Color m_BaseColor = new Color();
	/// <summary>
	/// Largest area covered so far; it only grows, so zooming back in never shrinks the sprite.
	/// </summary>
	private Vector2 m_Size = new Vector2();
	
	// Use this for initialization
	void Start () {
		m_Camera = transform.parent.camera;
		
		m_BaseColor = Color.black;
		m_BaseColor.a = 1.0f;
		
		m_FadeAlpha = 0.0f;
		SetAlpha(m_FadeAlpha);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		float _time_step = Time.deltaTime;
		UpdateVisibility(_time_step);
		
		Vector2 _size = new Vector2();
		// 2.5 times the half-height is a quarter more than the visible height, which is twice the
		// half-height.
		_size.y = m_Camera.orthographicSize * 2.5f;
		_size.x = m_Camera.aspect * _size.y;
		if (_size.x > m_Size.x || _size.y > m_Size.y)
		{
			UpdateSize(_size);
		}
	}
	
	public void SetFadeVisible(bool _visible)
	{
		m_FadeVisible = _visible;
	}
	
	private void UpdateSize(Vector2 _size)
	{
		m_Size = Vector2.Max(_size, m_Size);
		
		SpriteRenderer m_sprite_renderer = GetComponent<SpriteRenderer>();
		Vector3 _fade_sprite_size = m_sprite_renderer.sprite.bounds.size;
		transform.localScale = new Vector3(m_Size.x / _fade_sprite_size.x, m_Size.y / _fade_sprite_size.y, 1.0f);
	}
	
	private void UpdateVisibility(float _time_step)
	{
		float _alpha = m_FadeVisible ? 1.0f : 0.0f;
		if (_alpha != m_FadeAlpha)
		{
			float _direction = Mathf.Sign(_alpha - m_FadeAlpha);
			// The alpha moves 3 units per second, so a full fade takes about a third of a second;
			// Clamp01 stops it going past 0 or 1.
			m_FadeAlpha += _direction * _time_step * 3.0f;
			m_FadeAlpha = Mathf.Clamp01(m_FadeAlpha);
			
			SetAlpha(m_FadeAlpha);
		}
	}
	
	private void SetAlpha(float _alpha)
	{
		SpriteRenderer m_sprite_renderer = GetComponent<SpriteRenderer>();
		
		m_BaseColor.a = _alpha;
		m_sprite_renderer.color = m_BaseColor;
		// At zero alpha the sprite is switched off entirely.
		m_sprite_renderer.enabled = _alpha > 0.0f;
	}
}

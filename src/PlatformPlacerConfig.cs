/*
 * Stores, for each platform angle, the sprites for a platform's middle and end pieces and the
 * pixel points where the pieces join. GetPlatformInfo looks up one piece by angle and section and
 * flips its join points' y against the sprite height. FindPlatformAngle maps a sprite back to the
 * angle whose entry holds it. The config list is indexed by PlatformAngle value, so its order must
 * match the enum.
 */
using UnityEngine;
using System;

public class PlatformPlacerConfig : MonoBehaviour
{
	[Serializable]
	public class PlatformConfig
	{
		public Sprite	m_MiddleSprite;
		public Vector2	m_MiddleLeftPixel;
		public Vector2	m_MiddleRightPixel;

		public Sprite	m_LeftSprite;
		public Vector2	m_LeftRightPixel;

		public Sprite	m_RightSprite;
		public Vector2	m_RightLeftPixel;
	}

	/// <summary>
	/// Each enum value is used as an index into m_ConfigList, so reordering these entries changes
	/// which config each angle reads.
	/// </summary>
	public enum PlatformAngle
	{
		Flat,
		Up11,
		Down11,
		Up22,
		Down22,
		Up28,
		Down28,
		Up35,
		Down35
	}

	public enum PlatformSection
	{
		Middle,
		LeftEnd,
		RightEnd
	}

	[SerializeField]
	private PlatformConfig[]	m_ConfigList;

	//	Returns true if found all required info.
	public bool GetPlatformInfo( PlatformAngle _angle, PlatformSection _section, out Sprite _sprite, out Vector2 _left, out Vector2 _right )
	{
		_sprite = null;
		_left = Vector2.zero;
		_right = Vector2.zero;

		int angle_index = (int)_angle;
		// An angle past the end of the list returns false instead of throwing; a 3-entry list
		// serves only Flat, Up11 and Down11.
		if( m_ConfigList.Length <= angle_index )
		{
			// config not found
			return false;
		}

		PlatformConfig config = m_ConfigList[angle_index];

		switch( _section )
		{
			case PlatformSection.Middle:
			{
				_sprite = config.m_MiddleSprite;
				_left = config.m_MiddleLeftPixel;
				_right = config.m_MiddleRightPixel;
			}
			break;
	
			// An end piece has only one join point, so the other out point stays zero.
			case PlatformSection.LeftEnd:
			{
				_sprite = config.m_LeftSprite;
				_right = config.m_LeftRightPixel;
			}
			break;

			case PlatformSection.RightEnd:
			{
				_sprite = config.m_RightSprite;
				_left = config.m_RightLeftPixel;
			}
			break;
		}

		if( _sprite != null )
		{
			// Sprite height in world units times 100 gives pixels. A point at y 10 on a
			// 64-pixel-tall sprite becomes 54. An end piece's unused zero point is also flipped
			// and comes out as the full height.
			float height = _sprite.bounds.size.y * 100.0f;
			_left.y = height - _left.y;
			_right.y = height - _right.y;

			return true;
		}

		return false;
	}

	//	Returns true if found the angle.
	public bool FindPlatformAngle( Sprite _sprite, out PlatformAngle _angle )
	{
		_angle = PlatformAngle.Flat;

		int sprite_count = m_ConfigList.Length;
		// The first match wins, so a sprite shared by two angles reports the lower index.
		for( int i = 0; i < sprite_count; i++ )
		{
			PlatformConfig config = m_ConfigList[i];
			if( _sprite == config.m_MiddleSprite ||
				_sprite == config.m_LeftSprite ||
				_sprite == config.m_RightSprite )
			{
				// Found it
				_angle = (PlatformAngle)i;
				return true;
			}
		}

		return false;
	}
}

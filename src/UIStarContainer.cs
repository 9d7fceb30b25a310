/*
 * Spreads a rating over the stars. Star i gets clamp01(value - i), so a value of 2.5 fills the
 * stars as 1, 1, 0.5.
 */
using UnityEngine;

public class UIStarContainer : MonoBehaviour 
{
	public UI_Star[] m_stars;
	private float m_value;
	
	public void SetValue(float value, bool animated)
	{
		for(int i=0;i<m_stars.Length;i++)
		{
			float localValue = Mathf.Clamp01(value - i);
			m_stars[i].SetValue(localValue, animated);
		}
		
		m_value = value;
	}
	
	public void IncreaseValue(float increment, bool animated)
	{
		SetValue(m_value + increment, animated);
	}
}

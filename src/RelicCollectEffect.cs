/*
 * A relic pickup animation run as a state machine. When the player touches the trigger while
 * Inactive, it shows m_CollectObject, plays the sound and hides m_HideObject. Rising then moves
 * the relic from this object's start position to a point above the camera and doubles its scale.
 * Pulsing holds everything at that point and spawns three fading, growing copies. Fading adds the
 * relic to the same list, and Done follows once UpdatePulse has destroyed every entry. The target
 * point is read from the camera every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RelicCollectEffect : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer m_CollectObject;

	[SerializeField]
	private GameObject m_HideObject;


	private Vector3 m_StartPos;
	private float m_StartScale;

	private enum InternalState
	{
		Inactive,
		Rising,
		Pulsing,
		Fading,

		Done,
	}
	private InternalState m_State;
	private float m_Timer;
	private int m_Counter;

	public AudioClip collectionSound;
		
	private List<SpriteRenderer> m_PulseList = new List<SpriteRenderer>();

	void Start()
	{
		m_StartPos = this.transform.position;
		m_StartScale = m_CollectObject.transform.localScale.x;
	}

	void Update()
	{
		float time_step = Time.deltaTime;

		switch (m_State)
		{
		case InternalState.Inactive:
			{

			}
			break;
			
		case InternalState.Rising:
			{
				// At 0.8 per second, the rise takes 1.25 seconds.
				m_Timer += time_step * 0.8f;
				m_Timer = Mathf.Min(m_Timer, 1.0f);

				Vector3 target_pos = GetTargetPos();
				Vector3 current_pos = Vector3.Lerp(m_StartPos, target_pos, m_Timer);
				m_CollectObject.transform.position = current_pos;

				float target_scale = Mathf.Lerp(m_StartScale, m_StartScale * 2.0f, m_Timer);
				m_CollectObject.transform.localScale = new Vector3(target_scale, target_scale, target_scale);

				if (m_Timer >= 1.0f)
				{
					SetState(InternalState.Pulsing);
				}
			}
			break;

		case InternalState.Pulsing:
			{
				SetAllToTargetPos();
				m_Timer -= time_step;

				// The timer starts at 0 from SetState, so pulses spawn at 0, 0.5 and 1.0 seconds
				// for counters 0, 1 and 2, and fading begins at 1.5 seconds.
				if (m_Timer <= 0)
				{

					if (m_Counter >= 3)
					{
						// Once in the pulse list, the relic grows and fades like the copies, and
						// its game object is destroyed when its alpha runs out.
						m_PulseList.Add(m_CollectObject);
						SetState(InternalState.Fading);
					}
					else
					{
						SpawnPulseObject(m_Counter);
						m_Timer = 0.5f;
						++m_Counter;
					}

				}

				UpdatePulse(time_step);
			}
			break;

		case InternalState.Fading:
			{
                SetAllToTargetPos();

				if (UpdatePulse(time_step))
				{
					SetState (InternalState.Done);
				}
			}
			break;

		case InternalState.Done:
			{
			}
			break;
		}
	}

	void SetState(InternalState _state)
	{
		m_State = _state;

		switch (m_State)
		{
		case InternalState.Inactive:
			{

			}
			break;

		case InternalState.Rising:
			{
                m_Timer = 0;

				m_CollectObject.gameObject.SetActive(true);
				AudioManager.PlayOneShot(collectionSound);

				if (m_HideObject != null)
				{
					m_HideObject.SetActive(false);
				}
			}
			break;
		
		case InternalState.Pulsing:
			{
				m_Timer = 0.0f;
				m_Counter = 0;
			}
			break;

		case InternalState.Fading:
			{
             
			}
			break;

		case InternalState.Done:
			{

			}
			break;
		}
	}

	void SetAllToTargetPos()
	{
		Vector3 target_pos = GetTargetPos();
		m_CollectObject.transform.position = target_pos;

		foreach (SpriteRenderer renderer in m_PulseList)
		{
			if (renderer != null)
			{
				renderer.transform.position = target_pos;
			}
		}
	}

	Vector3 GetTargetPos()
	{
		Camera camera = PlatformerCamera.GetCamera();

		Vector3 target_pos = camera.transform.position;
		target_pos.z = 0;

		target_pos.y += 5.0f;

		return target_pos;
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (m_State == InternalState.Inactive && _collider.gameObject.CompareTag("Player"))
		{
			SetState(InternalState.Rising);
		}
	}

	void SpawnPulseObject(int _index)
	{
		GameObject pulse_object = new GameObject();

		SpriteRenderer renderer = pulse_object.AddComponent<SpriteRenderer>();
		renderer.sprite = m_CollectObject.sprite;
		// The three pulses start at alpha 0.5, 0.55 and 0.6, so at 0.75 per second they fade out
		// in roughly 0.67 to 0.8 seconds.
		renderer.color = new Color(1.0f, 1.0f, 1.0f, 0.5f + _index * 0.05f);

		renderer.sortingLayerID = m_CollectObject.sortingLayerID;
		// One order below the relic, so the copies draw behind it.
		renderer.sortingOrder = m_CollectObject.sortingOrder - 1;

		pulse_object.transform.position = m_CollectObject.transform.position;
		// Using lossyScale on a new parentless object gives the copy the relic's world size,
		// including its doubled scale.
		pulse_object.transform.localScale = m_CollectObject.transform.lossyScale;
		pulse_object.transform.rotation = m_CollectObject.transform.rotation;

		m_PulseList.Add(renderer);
	}

	bool UpdatePulse(float _time_step)
	{
		List<SpriteRenderer> destroy_list = new List<SpriteRenderer>();

		Color color = Color.white;
		// Growth compounds by e^1.5, about 4.5 times per second, whatever the frame rate.
		float scale = Mathf.Exp(1.5f * _time_step);
		foreach (SpriteRenderer renderer in m_PulseList)
		{
			renderer.transform.localScale *= scale;

			float alpha = renderer.color.a;
			alpha -= _time_step * 0.75f;
			if (alpha <= 0.0f)
			{
				destroy_list.Add(renderer);
			}
			else
			{
				// The colour is rebuilt as white with the new alpha, so any tint on a renderer is
				// replaced.
				color.a = alpha;
				renderer.color = color;
			}
		}

		// Actually destroy any things we've gotten rid of...
		foreach (SpriteRenderer renderer in destroy_list)
		{
			// Entries are removed in a second pass because the list cannot change while the loop
			// above is enumerating it.
			m_PulseList.Remove(renderer);
			Destroy(renderer.gameObject);
		}

		// Returns true once every copy, and during Fading the relic too, is gone; that moves the
		// state to Done.
		return m_PulseList.Count <= 0;
	}
}

/*
 * Bobs the object up and down on a sine wave around its starting local height, and flickers its
 * sprite's alpha every frame. Start records the base height and a starting phase between 0 and 1.
 * Update advances that phase by speed times frame time and maps it onto one sine period.
 */
using UnityEngine;

public class BobAnimation : MonoBehaviour
{

    [SerializeField]
    private float m_Speed = 1.0f;
    [SerializeField]
    private float m_Amplitude = 1.0f;
    [SerializeField]
    private float m_Offset = -1.0f;

    private float m_StartY;
    private float m_Timer;

    void Start()
    {
        m_StartY = transform.localPosition.y;
        // A negative offset, which is the default -1, gives each instance a random starting phase
        // instead of a fixed one.
        if (m_Offset<0f)
        {
            m_Timer = Random.value;
        }
        else
        {
            m_Timer = m_Offset;
        }
    }

    void Update()
    {
		float dt = Time.deltaTime;
        m_Timer += dt * m_Speed;
        if (m_Timer > 1f) {
            --m_Timer;
        }
        // The phase range 0..1 maps onto -π..π, which is one full sine cycle, so at speed 1 the
        // object completes one bob per second.
        float pos = Mathf.Lerp(-Mathf.PI,Mathf.PI,m_Timer);
        float value = Mathf.Sin(pos) * m_Amplitude;
        Vector3 v = transform.localPosition;
        v.y = m_StartY + value;
        transform.localPosition = v;

        // Quick and dirty flick
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        Color c = sr.color;
        if (Random.value < 0.02f) {
            c.a = Mathf.Lerp(0.4f,0.6f,Random.value);
        } else {
            // This makes alpha pulse three times per bob, between 0.8 and 1. For example, timer
            // 0.5 gives pos2 0.5, so pos3 is 0 and sin is 0, so pos2 becomes 0.5 and alpha becomes
            // 0.9.
            float pos2 = m_Timer * 3f;
            pos2 -= Mathf.Floor(pos2);
            float pos3 = Mathf.Lerp(-Mathf.PI,Mathf.PI,pos2);
            pos2 = (1f + Mathf.Sin(pos3)) * 0.5f;
            c.a = Mathf.Lerp(0.8f,1f,1f - pos2);
        }
        sr.color = c;
    }
}

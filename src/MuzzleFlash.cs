/*
 * A short-lived muzzle flash. It stays at full size for m_StickTime, then shrinks and fades
 * exponentially until m_Lifetime, when it destroys itself.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{
    [SerializeField] float m_Lifetime = 0.15f;
    [SerializeField] float m_StickTime = 0.05f;
    [SerializeField] float m_ExpFactor = -32.0f;

    float m_Timer;
    SpriteRenderer m_SpriteRenderer;

    void Start()
    {
        m_SpriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
        m_Timer = 0.0f;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        m_Timer += dt;

        if (m_Timer > m_Lifetime)
        {
            Destroy(this.gameObject);
        }
        else if (m_Timer > m_StickTime)
        {
            // The decay is applied to the current scale and alpha each frame, so it builds up.
            // With factor -32 and dt 0.016, each frame multiplies by about 0.6.
            float eTerm = Mathf.Exp(m_ExpFactor * dt);
            this.transform.localScale *= eTerm;
            Color bodyColor = m_SpriteRenderer.color;
            bodyColor.a = bodyColor.a * eTerm;
            m_SpriteRenderer.color = bodyColor;
        }
    }

}

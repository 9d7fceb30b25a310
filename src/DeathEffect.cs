/*
 * Spins its object about the y axis at 360 degrees a second, stops its particle system after 0.6
 * seconds and destroys the object after 2 seconds.
 */
using UnityEngine;

public class DeathEffect : MonoBehaviour {

	private float m_Timer;

	void Start()
	{
		m_Timer = 0.0f;
	}

    void Update()
    {
		Vector3 angles = transform.eulerAngles;
		angles.y = MathUtil.AddAngle(angles.y, 360 * Time.deltaTime);
        this.transform.eulerAngles  = angles;

		m_Timer += Time.deltaTime;
		if (m_Timer > 2.0f)
		{
			Object.Destroy(this.gameObject);
		}
		else if (m_Timer > 0.6f)
		{
			ParticleSystem system = GetComponent<ParticleSystem>();
			system.Stop();
		}
    }
}

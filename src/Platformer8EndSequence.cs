/*
 * An end-of-level condition that starts once m_Condition triggers. It halves the time scale,
 * freezes and spins the Dalek, and pans the fixed camera from a start pose to an end pose, then
 * sets the inherited triggering flag. Update drives the camera pan from m_Timer. Alongside it, the
 * TransitionTardis coroutine fades out the frozen sprite and fades in the finish object. m_Active
 * makes sure StartSequence runs only once.
 */
using System.Collections;
using UnityEngine;

public class Platformer8EndSequence : PlatformCondition
{
    private enum InternalState
    {
        Inactive,
        HideFrozenTardis,
        ShowFinishTardis,
    }

	[SerializeField]
	private DalekControl m_Dalek;
	[SerializeField]
	private PlatformerCamera m_Camera;

	[SerializeField]
	private PlatformCondition m_Condition;

    [SerializeField]
    private GameObject m_FrozenEffect;
    [SerializeField]
    private SpriteRenderer m_FrozenTardis;

    [SerializeField]
    private GameObject m_FinishTardis;

	[SerializeField]
	private float m_CameraDelay = 1.0f;

	[SerializeField]
	private Transform m_CameraStartPos;
	[SerializeField]
	private float m_CameraStartZoom = 12.0f;

	[SerializeField]
	private Transform m_CameraEndPos;
	[SerializeField]
	private float m_CameraEndZoom = 12.0f;

	private float m_Timer;
	private bool m_Active;

    void Start()
    {
        base.Start();

        // The finish object is hidden here so it appears only when the coroutine fades it in.
        m_FinishTardis.SetActive(false);

		m_Active = false;
    }

    // Update is called once per frame
    void Update () 
	{
		if (!m_Active && m_Condition.IsTriggering())
		{
			StartSequence();
		}

		if (m_Active && !triggering)
		{
			// Applied again every frame so the Dalek keeps spinning at 90 degrees a second until
			// the pan ends.
			m_Dalek.rigidbody2D.angularVelocity = 90;	

			float time_step = Time.deltaTime;
			m_Timer += time_step;
			if (m_Timer > m_CameraDelay)
			{
				// Lerp...
				float param = (m_Timer - m_CameraDelay) / 1.25f;
				// The param runs from 0 to 1 over 1.25 seconds after the delay; with a delay of
				// 1.0, a timer of 1.625 gives 0.5 before easing. Vector3.Lerp and Mathf.Lerp clamp
				// their parameter, so an overshoot on the last frame simply holds the end pose.
				param = VitaTools.Maths.Lerp.MathLerp.BiasCosine(param);

				Vector3 position = Vector3.Lerp (m_CameraStartPos.position, m_CameraEndPos.position, param);
				float zoom = Mathf.Lerp(m_CameraStartZoom, m_CameraEndZoom, param);
				m_Camera.SetupFixedCamera(position, zoom);

				if (m_Timer >= 1.25f + m_CameraDelay)
				{
					// Once this is set, the block above stops running and the camera stays at the
					// end pose.
					triggering = true;
				}
			}
		}
	}

	void StartSequence()
	{
        Time.timeScale = 0.5f;

		// The coroutine is started by name, so renaming TransitionTardis breaks this call; its
		// WaitForSeconds and Time.deltaTime both follow the halved time scale.
		StartCoroutine ("TransitionTardis");

		m_Dalek.DisableForPuzzleJunction();
		m_Dalek.rigidbody2D.gravityScale = 0.5f;
		m_Dalek.GetComponent<HingeJoint2D>().enabled = false;
		m_Camera.SetupFixedCamera (m_CameraStartPos.position, m_CameraStartZoom);

		FacingManager facing_manager = m_Dalek.GetComponent<FacingManager>();
		facing_manager.SetFacingManual(1);
		facing_manager.enabled = false;

		m_Active = true;
	}

    private IEnumerator TransitionTardis()
    {
        yield return new WaitForSeconds(0.25f);

        m_FrozenEffect.SetActive(false);

        float alpha = m_FrozenTardis.color.a;
        while (alpha > 0)
        {
            alpha -= Time.deltaTime * 3.0f;
            alpha = Mathf.Max(alpha, 0);
            m_FrozenTardis.color = new Color(1.0f, 1.0f, 1.0f, alpha);

            yield return null;
        }

        yield return new WaitForSeconds(2.0f);

        m_FinishTardis.SetActive(true);
        SpriteRenderer[] sprite_renderers = m_FinishTardis.GetComponentsInChildren<SpriteRenderer>();
        alpha = 0;
        while (alpha < 1)
        {
            alpha += Time.deltaTime * 4.0f;
            alpha = Mathf.Min(alpha, 1);
            Color new_color = new Color(1.0f, 1.0f, 1.0f, alpha);

            foreach (SpriteRenderer loop_renderer in sprite_renderers)
            {
                loop_renderer.color = new_color;
            }

            yield return null;
        }
    }
}

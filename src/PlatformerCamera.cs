/*
 * Orthographic camera controller that blends between following a DalekControl target and a fixed
 * position and zoom set from outside. Each frame, Follow updates a follow position (target plus a
 * velocity-led offset) and a speed-driven zoom; FixedZoom updates only the position, and Fixed
 * updates neither. The position and zoom weights then move toward 0 for follow or 1 for fixed, and
 * are eased by BiasCosine before lerping. A RESET message snaps the camera back to following.
 */
using UnityEngine;
using VitaTools.Maths.Delt;
using VitaTools.Maths.Lerp;
using VitaTools.Maths.Angle;

public class PlatformerCamera : MonoBehaviour {

    [SerializeField]
    private float m_MinZoom = 10.0f;
    [SerializeField]
    private float m_MaxZoom = 20.0f;
    [SerializeField]
    private DalekControl m_Target = null;

    private CameraMode m_Mode;

    private float m_PositionWeight;
    private float m_ZoomWeight;

    private float m_CameraDepth;

    private Vector3 m_FollowPosition;
    private Vector2 m_FollowOffset;
    private Vector2 m_FollowVelocity;
    private float m_FollowZoom;
    private float m_FollowZoomTimer;
    private float m_FollowZoomSpeed;

    private Vector3 m_FixedPosition;
    private float m_FixedZoom;

    private Rect m_MaxRect;

    public enum CameraMode
    {
        Follow,
        Fixed,
        FixedZoom,
    }

    void Awake()
    {
        Camera camera = this.gameObject.camera;

        // Make up our max rect
        m_MaxRect.size = new Vector2(camera.aspect * m_MaxZoom, m_MaxZoom) * 2;

        m_CameraDepth = this.transform.position.z;

        // OnReset reads m_Target's rigidbody and this object's Camera, so m_Target must already be
        // assigned when Awake runs.
        OnReset();

        // Paired with RemoveListener in OnDestroy, so a destroyed camera stops receiving RESET.
        Messenger.AddListener("RESET", OnReset);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
    }

    void Update()
    {
        float time_step = Time.deltaTime;

        float target_position_weight = 0.0f;
        float target_zoom_weight = 0.0f;

        // Update positio/zoom to where we want to go...
        switch (m_Mode)
        {
        case CameraMode.Follow:
            {
                // Track follow position and zoom
                UpdateFollowPosition(time_step);
                UpdateFollowZoom(time_step);

                target_position_weight = 0.0f;
                target_zoom_weight = 0.0f;
            }
            break;
        case CameraMode.Fixed:
            {
                // Don't track follow position and zoom
                target_position_weight = 1.0f;
                target_zoom_weight = 1.0f;
            }
            break;
        case CameraMode.FixedZoom:
            {
                // Track follow position, but don't track follow zoom
                UpdateFollowPosition(time_step);

                target_position_weight = 0.0f;
                target_zoom_weight = 1.0f;
            }
            break;
        default:
            break;
        }

        // For example, ExitFixedMode sets the target weight to 0, so the weight moves back from 1
        // through DeltLinearF and the camera slides from the fixed pose to the live follow
        // position instead of jumping.
        m_PositionWeight = MathDelt.DeltLinearF(m_PositionWeight, target_position_weight, 1.0f, time_step);
        float position_weight = MathLerp.BiasCosine(m_PositionWeight);

        this.transform.position = Vector3.Lerp(m_FollowPosition, m_FixedPosition, position_weight);

        m_ZoomWeight = MathDelt.DeltLinearF(m_ZoomWeight, target_zoom_weight, 1.0f, time_step);
        float zoom_weight = MathLerp.BiasCosine(m_ZoomWeight);
        
        Camera camera = this.GetComponent<Camera>();
        // m_FollowZoom is not updated in Fixed or FixedZoom, so on returning to Follow it resumes
        // from the value it had when the fixed mode began.
        camera.orthographicSize = Mathf.Lerp(m_FollowZoom, m_FixedZoom, zoom_weight);
    }

    private void UpdateFollowPosition(float _time_step)
    {
        Vector2 velocity = m_Target.rigidbody2D.velocity;
        float max_speed = m_Target.GetMaxSpeed();

        // Speed as a fraction of four times the target's max speed: with a max speed of 10, a
        // speed of 8 gives 0.2, and any speed from 40 up gives 1.
        float speed_param = Mathf.Clamp01((velocity.magnitude * 0.25f) / max_speed);
        UpdateFollowOffset(velocity, speed_param, _time_step);

        Vector2 target_pos = GetTargetPosition();

        m_FollowPosition = target_pos + m_FollowOffset;
        m_FollowPosition.z = m_CameraDepth;

        m_MaxRect.center = m_FollowPosition;
    }

    private void UpdateFollowZoom(float _time_step)
    {
        Vector2 velocity = m_Target.rigidbody2D.velocity;
        float max_speed = m_Target.GetMaxSpeed();

        float speed_param = Mathf.Clamp01((velocity.magnitude * 0.25f) / max_speed);
        float target_zoom = Mathf.Lerp(m_MinZoom, m_MaxZoom, MathLerp.BiasCosine(speed_param));

        // Below 0.2, the zoom waits until a second of slow movement has built up, then moves
        // toward the target through DeltAccelF, which also carries m_FollowZoomSpeed forward.
        if (speed_param < 0.2f)
        {
            // Accumulate time towards zooming...
            m_FollowZoomTimer += _time_step;

            if (m_FollowZoomTimer >= 1.0f)
            {
                m_FollowZoom = MathDelt.DeltAccelF(m_FollowZoom, target_zoom, m_FollowZoomSpeed, out m_FollowZoomSpeed, 5.0f/2f, 5.0f/4f, 5.0f/2f, _time_step);
            }
        }
        else
        {
            // Follow our target, if it's further away...
            float target = Mathf.Max(m_FollowZoom, target_zoom);
            // Taking the larger value means fast movement only zooms out here. Resetting the timer
            // and speed restarts the one-second wait before any zoom-in.
            m_FollowZoom = MathDelt.DeltExpGainF(m_FollowZoom, target, -4.0f, _time_step);
            m_FollowZoomSpeed = 0.0f;

            m_FollowZoomTimer = 0.0f;
        }
    }

    private void UpdateFollowOffset(Vector2 _velocity, float _speed_param, float _time_step)
    {
        // Near rest the offset is no longer steered, only capped at 0.6 of the current
        // orthographic size; for example, size 10 scales an offset of length 8 down to 6.
        if (_speed_param <= 0.05f)
        {
            Camera camera = this.GetComponent<Camera>();
            // Use our hight as a basis for values...
            float up = camera.orthographicSize;

            float speed = m_FollowOffset.magnitude;
            // Make sure that we're close to not running out of bounds!
            if (speed >= (up * 0.6f))
            {
                m_FollowOffset *= (up * 0.6f) / speed;
            }

            // Reset velocity since we've stopped...
            m_FollowVelocity = Vector2.zero;

            return;
        }

        Vector2 target_dir = _velocity.normalized;
        // The wanted lead along the motion; speed_param 0.5 with m_MaxZoom 20 gives 6 units.
        float target_speed = _speed_param * m_MaxZoom * 0.6f;

        float current_speed = Vector2.Dot(m_FollowOffset, target_dir);
        // Taking the larger of the wanted lead and the offset's existing projection means lead
        // along the direction of travel is never pulled back while moving.
        Vector2 target_offset = target_dir * Mathf.Max(target_speed, current_speed);

        Vector2 diff = target_offset - m_FollowOffset;
        float diff_magnitude = diff.magnitude;

        if (diff_magnitude > 0)
        {
            float acceleration = Mathf.Lerp(2.0f, 4.0f, _speed_param);
            // The offset currently points against the motion, as after a reversal, so acceleration
            // is raised 2.5 times to swing it across.
            if (current_speed < 0)
            {
                acceleration *= 2.5f;
            }

            Vector2 dir = diff * (1.0f / diff_magnitude);

            float in_dir_velocity = Vector2.Dot(dir, m_FollowVelocity);

            float out_dir_velocity;
            // DeltAccelF steps from 0 toward the remaining distance, starting from the velocity
            // already along dir. Its result is this frame's move, and out_dir_velocity carries
            // over through m_FollowVelocity.
            float delta_to_target = MathDelt.DeltAccelF(0.0f, diff_magnitude, in_dir_velocity, out out_dir_velocity, acceleration * 2.0f, acceleration * 2.0f, acceleration, _time_step);

            Vector2 current_delta = dir * delta_to_target;

            m_FollowVelocity = dir * out_dir_velocity;
            m_FollowOffset += current_delta;
        }
        else
        {
            m_FollowVelocity = Vector2.zero;
        }
    }

    private Vector2 GetTargetPosition()
    {
        // Follow above the middle of the character...
        Vector2 target_pos = m_Target.transform.position;
        // Raises the look point by up to 4 units away from the pull of gravity: a gravityScale of
        // 1 or more gives +4, 0.5 gives +2, 0 gives 0, and -2 (flipped) gives -4.
        target_pos.y += 4 * Mathf.Sign(m_Target.rigidbody2D.gravityScale) * Mathf.Abs(Mathf.Clamp(m_Target.rigidbody2D.gravityScale, -1.0f, 1.0f));

        return target_pos;
    }
    
    public void SetupFixedCamera(Vector3 _position, float _zoom)
    {
        m_FixedZoom = _zoom;

        m_FixedPosition = _position;
        m_FixedPosition.z = m_CameraDepth;

        m_Mode = CameraMode.Fixed;

        // The rect only ever grows, when a fixed zoom shows more than it holds.
        if (_zoom * 2 > m_MaxRect.size.y)
        {
            Camera camera = this.gameObject.camera;
            m_MaxRect.size = new Vector2(camera.aspect * _zoom, _zoom) * 2;
        }
    }

    public void SetupFixedZoom(float _zoom)
    {
        m_FixedZoom = _zoom;

        m_Mode = CameraMode.FixedZoom;

        // Same growth rule as SetupFixedCamera; with m_MaxZoom 20 the rect is 40 high, so only a
        // zoom above 20 enlarges it.
        if (_zoom * 2 > m_MaxRect.size.y)
        {
            Camera camera = this.gameObject.camera;
            m_MaxRect.size = new Vector2(camera.aspect * _zoom, _zoom) * 2;
        }
    }

    public void ExitFixedMode()
    {
        m_Mode = CameraMode.Follow;
    }

    public float GetMinZoomLevel()
    {
        return m_MinZoom;
    }

    public float GetMaxZoomLevel()
    {
        return m_MaxZoom;
    }

    public DalekControl GetTarget()
    {
        return m_Target;
    }

    public Rect GetMaxRect()
    {
        return m_MaxRect;
    }

    /// <summary>
    /// Running both updates with a zero time step rebuilds the follow position and zoom from the
    /// target at once. Zero weights then make Update use those values with no blend from any fixed
    /// pose.
    /// </summary>
    private void OnReset()
    {
        m_FollowZoom = m_MinZoom;
        m_FollowOffset = Vector2.zero;

        UpdateFollowPosition(0.0f);
        UpdateFollowZoom(0.0f);

        m_Mode = CameraMode.Follow;
        m_PositionWeight = 0.0f;
        m_ZoomWeight = 0.0f;
    }

    private static Camera s_Camera = null;

    /// <summary>
    /// Caches the Camera on the MainCamera-tagged object. An empty or destroyed cache compares
    /// equal to null in Unity, which triggers a fresh search on each call until a camera is found.
    /// </summary>
    public static Camera GetCamera()
    {
        if (s_Camera == null)
        {
            GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
            if (camera != null)
            {
                s_Camera = camera.camera;
            }
            else
            {
                s_Camera = null;
            }
        }

        return s_Camera;
    }

}

global using VitaTools.Maths.Delt;
using UnityEngine;

namespace VitaTools.Maths.Delt
{
/// <summary>
/// Std speed adjusters
/// </summary>
public class MathDelt
{
    #region Delt Linear Speed Parameter
    /// <summary>
    /// Linear Constant-Speed solver for f from x to t, increments at s until f passes t
    ///  s : speed per unit time
    /// dt : the time covered
    /// </summary>
    public static float DeltLinearF(float _x, float _target, float _speed, float _time_step)
    {
        // Moves by min(speed*dt, distance), so it never overshoots. For example, 0 toward 10 at
        // 4/s over 1 s gives 4; from 9 it gives 10.
        float speed = _speed * _time_step;
        float delta = _target - _x;
        // Sign of 0 is 1, but the magnitude is then 0 and the result equals the target.
        float sign  = Mathf.Sign(delta);
        float mag   = delta * sign;
        float rem   = Mathf.Min(speed, mag);
        float next  = _x + sign * rem;
        return next;
    }
    /// <summary>
    /// Linear Constant-Speed solver for angle from x to t, increments at s until angle passes t
    ///  s : speed per unit time
    /// dt : the time covered
    /// </summary>
    public static float DeltLinearAngle(float _x, float _target, float _speed, float _time_step)
    {
        // Steps along the shortest wrapped difference in degrees; the result is wrapped to
        // -180..180.
        float ang   = MathUtil.SubAngle(_target, _x);
        float delt  = MathDelt.DeltLinearF(0.0f, ang, _speed, _time_step);
        float next  = MathUtil.AddAngle(_x, delt);
        return next;
    }
    /// <summary>
    /// Linear Constant-Speed solver for v3 from x to t, increments at s until v3 passes t
    ///  s : speed per unit time
    /// dt : the time covered
    /// </summary>
    public static Vector3 DeltLinearV3(Vector3 _x, Vector3 _target, float _speed, float _time_step)
    {
        Vector3 delta = _target - _x;
        float mag = delta.magnitude;
        // Moves along the straight line. A zero delta normalizes to zero, so the point stays put.
        float neSpeed = MathDelt.DeltLinearF(0.0f, mag, _speed, _time_step);
        Vector3 delt  = delta.normalized * neSpeed;
        Vector3 next  = _x + delt;
        return next;
    }
    #endregion
	
    #region Delt Exponential Speed Parameter
    /// <summary>
    /// Calculates Gain Coefficient K corresponding to a known rate-of-change for 't' (parameter) over '_time' seconds, .
    /// </summary>
    /// <returns>coefficient value for use with 'gain' in exp solve.</returns>
    public static float CalcGainForFactor(float _factor, float _frame_rate = 60.0f)
    {
        // gain = ln(factor) * frameRate. A factor below 1 gives a negative gain, which is what
        // decays; for example, 0.5 at 60 gives about -41.6.
        float gain = Mathf.Log(_factor, MathUtil.E) * _frame_rate;
        return gain;
    }
    /// <summary>
    /// Target parameter exponential gain solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static float DeltExpGainF(float _x, float _target, float _gain, float _time_step)
    {
        // With gain -41.6 and dt 1/60, exp gives 0.5, so half the gap closes per frame. A positive
        // gain makes frac negative, and Lerp clamps it to no movement.
        float frac = 1.0f - Mathf.Exp(_gain * _time_step);
        float next = Mathf.Lerp(_x, _target, frac);
        return next;
    }
    /// <summary>
    /// Target angle exponential gain solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrtOfTwo i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static float DeltExpGainAngle(float _x, float _target, float _gain, float _time_step)
    {
        float ang  = MathUtil.SubAngle(_target, _x);
        float gain = MathDelt.DeltExpGainF(0.0f, ang, _gain, _time_step);
        float next = MathUtil.AddAngle(_x, gain);
        return next;
    }
    /// <summary>
    /// Target Vector3 exponential gain solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrtOfTwo i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static Vector3 DeltExpGainV3(Vector3 _x, Vector3 _target, float _gain, float _time_step)
    {
        float frac = 1.0f - Mathf.Exp(_gain * _time_step);
        Vector3 next = Vector3.Lerp(_x, _target, frac);
        return next;
    }
    /// <summary>
	/// Target parameter exponential damp solver - i.e. includes momentum absent speed limiters. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static float DeltExpDampF(float _x, float _damp, float _time_step)
    {
        // Same as the gain solver with the target fixed at zero.
        float next = MathDelt.DeltExpGainF(_x, 0.0f, _damp, _time_step);
        return next;
    }
    /// <summary>
    /// Target angle exponential damp solver - i.e. includes momentum absent speed limiters. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static float DeltExpDampAngle(float _x, float _damp, float _time_step)
    {
        float next = MathDelt.DeltExpGainAngle(_x, 0.0f, _damp, _time_step);
        return next;
    }
    /// <summary>
    /// Target Vector3 exponential damp solver - i.e. includes momentum absent speed limiters. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain.
    /// </summary>
    public static Vector3 DeltExpDampV3(Vector3 _x, float _damp, float _time_step)
    {
        // Scales directly by exp(damp*dt) with no Lerp clamp. A negative damp matches
        // DeltExpDampF, but a positive damp grows the vector here.
        float wide = Mathf.Exp(_damp * _time_step);
        Vector3 next = _x * wide;
        return next;
    }
    /// <summary>
    /// Target parameter exponential gain, exponetial damp with speed adustments solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain. It with attempt to run _f to the target but limit the final speed to _new_speed.
    /// </summary>
    public static float DeltExpGainDampF(float _x, float _target, float speed, out float _new_speed, float _gain, float _damp, float _max_new_speed, float _time_step)
    {
        // Speed blends toward delta/dt, the speed that lands in one step, and is damped by factor.
        // The damp-before and damp-after orders are averaged.
        float delta = _target - _x;
        float speed2 = speed;
        if (Mathf.Abs(delta) < float.Epsilon && Mathf.Abs(speed2) < float.Epsilon)
        {
            _new_speed = 0.0f;
            return _target;
        }

        float frac = 1.0f - Mathf.Exp(_gain * _time_step);
        float factor = Mathf.Exp(_damp * _time_step);

        // Example: speed 0, delta 10, dt 0.1, frac 0.5, factor 1 gives 50. The cap then takes
        // min(50, 100, max 30), so the step is 3.
        float spd0 = Mathf.Lerp(speed2, delta / _time_step, frac) * factor;
        float spd1 = Mathf.Lerp(speed2 * factor, delta / _time_step, frac);
        float spd2 = (spd0 + spd1) * 0.5f;

        float dir = Mathf.Sign(delta);
        float val = spd2 * dir;

        // |delta|*rate lands exactly on the target; it is also capped at _max_new_speed. Both
        // sides of the cap are speeds toward the target, whichever side the target is on.
        float rate = 1.0f / _time_step;
        float mxV2 = delta * dir * rate;
        if (mxV2 >= 0.0f)
        {
            mxV2 = Mathf.Min(mxV2, _max_new_speed);
        }
        float mag = Mathf.Min(val, mxV2);
        spd2 = mag * dir;

        _new_speed = spd2;

        float delt = spd2 * _time_step;
        float posn = _x + delt;

        return posn;
    }
    /// <summary>
    /// Target angle exponential gain, exponetial damp with speed adustments solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain. It with attempt to run _f to the target but limit the final speed to _new_speed.
    /// </summary>
    public static float DeltExpGainDampAngle(float _x, float _target, float _speed, out float _new_speed, float _gain, float _damp, float _max_speed, float _time_step)
    {
        float delta  = MathUtil.SubAngle(_target, _x);
        float next   = MathDelt.DeltExpGainDampF(0.0f, delta, _speed, out _new_speed,  _gain, _damp, _max_speed, _time_step);
        float posn   = MathUtil.AddAngle(_x, next);
        return posn;
    }
    /// <summary>
    /// Target Vector3 exponential gain, exponetial damp with speed adustments solver. At time dt : 'gain' and 'dt' are multiplied together as factors - i.e. (_gain = Log(2.0f) * _frame_rate, _time_step = 1.0f / _frame_rate) -> results in smootheing of 50% after 30 frames @ _frame_rate
    /// (i.e. 30 iterations) - best is to use sqrt(2) i.e. 0.707107f as the base constant that way the reduction will reach 50% in one-second. Use the function CalcGainForFactor to calculate the gain. It with attempt to run _f to the target but limit the final speed to _new_speed.
    /// </summary>
    public static Vector3 DeltExpGainDampV3(Vector3 _x, Vector3 _target, Vector3 _speed, out Vector3 _new_speed, float _gain, float _damp, float _max_new_speed, float _time_step)
    {
        Vector3 delta = _target - _x;
        float mag     = delta.magnitude;
        // A zero distance keeps dir at zero instead of dividing by zero. Only the speed along dir
        // is used; the sideways part is dropped.
        float rmag    = (mag == 0.0f ? 1.0f : 1.0f / mag);
        Vector3 dir   = delta * rmag;
        float  speed  = Vector3.Dot(_speed, dir);
        float nwSpd;
        float delt    = MathDelt.DeltExpGainDampF(0.0f, mag, speed, out nwSpd, _gain, _damp, _max_new_speed, _time_step);
        Vector3 step  = dir * delt;
        _new_speed    = dir * nwSpd;
        Vector3 posn  = _x + step;
        return posn;
    }
    #endregion

	#region Linear Speed with up to two deceleration parameters
	/// <summary>
	/// Delta Linear with Acceleration and Deceleration (limits as max velocity) - accounts for all remaining time and returns final speed
	/// </summary>
	public static float DeltAccelF(float _x, float _target, float _speed, out float _new_speed, float _accel, float _decel, float _max_new_speed, float _time_step)
    {
        // Integrates constant-acceleration phases within one step: reverse braking, clamp down to
        // max speed, acceleration, then braking to stop at the target. A non-positive dt, or
        // resting on the target, returns _x with speed 0.
        if ( _time_step <= 0.0f || (_x == _target && _speed == 0.0f) )
        {
            _new_speed = 0.0f;
            return _x;
        }

        float rem_speed  = _speed;
        float speed_sign = Mathf.Sign(rem_speed);
        float speed_mag  = rem_speed * speed_sign;

        float cur_pos      = _x;
        float rem_time     = _time_step;

        float rem_range_2  = _target - cur_pos;
        float range_2_sign = Mathf.Sign(rem_range_2);
        // On the target but moving, the target is treated as behind, so the reverse branch brakes.
        if ( rem_range_2 == 0.0f )
        {
            // Force deceleration
            range_2_sign = -speed_sign;
        }

        // Time to stop at _decel, which must be non-zero. Example: speed 4 at decel 8 stops in 0.5
        // s after 1 unit.
        float decel_time_1   = speed_mag / _decel;
        if ( range_2_sign * speed_sign < 0.0f )
        {
            // We are traveling in the opposite direction, decelerate all the way back
            if ( decel_time_1 >= rem_time )
            {
                // Decelerate over the remaining time
                float decel_speed = rem_speed - _decel * rem_time * speed_sign;
                // Distance under uniform braking is the average of start and end speed times time.
                float delta       = cur_pos + 0.5f * (rem_speed + decel_speed) * rem_time;
                _new_speed        = decel_speed;
                return delta;
            }
            else
            {
                // Set up to change direction after the deceleration part
                rem_time -= decel_time_1;
                // After stopping, the rest of the step starts from rest toward the target.
                cur_pos  += rem_speed * 0.5f * decel_time_1;
                rem_speed = 0.0f;
                speed_mag = 0.0f;
                speed_sign = range_2_sign;
                rem_range_2 = _target - cur_pos;
            }
        }
        float abs_range_2 = Mathf.Abs(rem_range_2);

        // Above the cap, brake down to it before accelerating.
        if ( speed_mag > _max_new_speed )
        {
            // First clamp the deceleration to the maximum
            float decel_time_2   = (speed_mag - _max_new_speed) / _decel;
            if ( decel_time_2 > rem_time )
            {
                // Decelerate over the remaining time
                float decel_speed = rem_speed - _decel * rem_time * speed_sign;
                float delta       = cur_pos + 0.5f * (rem_speed + decel_speed) * rem_time;
                _new_speed        = decel_speed;
                return delta;
            }
            else
            {
                // Up to the new speed
                rem_time     -= decel_time_2;
                float max_spd = _max_new_speed * speed_sign;
                cur_pos      += 0.5f * (rem_speed + max_spd) * decel_time_2;
                rem_speed     = max_spd;
                speed_mag     = _max_new_speed;
                rem_range_2   = _target - cur_pos;
                abs_range_2   = Mathf.Abs(rem_range_2);
            }
        }

        float new_spd = rem_speed + _accel * rem_time * speed_sign;
        new_spd       = Mathf.Clamp(new_spd, -_max_new_speed, _max_new_speed);
        float new_mag = Mathf.Abs(new_spd);

        float decel_time_3   = new_mag / _decel;
        float range_3        = 0.5f * new_spd * decel_time_3;

        float range_1        = 0.5f * (rem_speed + new_spd) * rem_time;

        float range_1_sign   = range_1 * range_2_sign;
        // The trapezoid distance is limited to the distance still remaining.
        range_1              = Mathf.Min(range_1_sign, abs_range_2);
        range_1              = range_1 * range_2_sign;
        float new_posn       = cur_pos + range_1;
        float range_4        = _target - new_posn;
        
        float abs_range_3    = Mathf.Abs(range_3);
        float abs_range_4    = Mathf.Abs(range_4);

        // Keep accelerating if the stopping distance from the new speed still fits before the
        // target.
        if ( abs_range_3 <= abs_range_4 )
        {
            _new_speed = new_spd;
            return new_posn;
        }

        // Otherwise find the peak speed where the accelerating and braking legs exactly cover the
        // distance: v² = decel(2·accel·d + v0²)/(accel+decel). Example: v0 0, accel = decel = 2, d
        // 4 gives v ≈ 2.83.
        float max_speed_5     = Mathf.Sqrt(Mathf.Abs(_decel * (2 * _accel * abs_range_2 + rem_speed * rem_speed) / (_decel + _accel)));
        // The peak is never below the current speed.
        max_speed_5           = Mathf.Max(max_speed_5, speed_mag);
        float max_speed_6     = max_speed_5 * speed_sign;

        float decel_time_4    = (max_speed_5 - speed_mag) / _accel;
        rem_time       -= decel_time_4;
        cur_pos        += 0.5f * (rem_speed + max_speed_6) * decel_time_4;
        float new_spd_2       = max_speed_6 - _decel * rem_time * speed_sign;
        // If braking would pass zero speed within the step, the target is reached and the result
        // stops there.
        if ( new_spd_2 * speed_sign < 0.0f )
        {
            // We got to target during accel
            _new_speed = 0.0f;
            return _target;
        }

        _new_speed = new_spd_2;
        float new_posn_2 = cur_pos + 0.5f * (max_speed_6 + new_spd_2) * rem_time;
        return new_posn_2;
    }
	#endregion
}
}

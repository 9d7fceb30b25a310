/*
 * Angle wrapping in degrees, fixed constants and random helpers for indices and unit-length
 * direction vectors.
 */
global using VitaTools.Maths.Angle;
using System;
using UnityEngine;

namespace VitaTools.Maths.Angle
{
public class MathUtil
{
    public const float SQRT_TWO = 1.41421356237309504880f;
    public const float INV_SQRT_TWO = 0.707106781186547524401f;
    public const float E = 2.71828182845904523536f;

    /// <summary>
    /// Mathf.DeltaAngle from zero maps any degree value into -180..180, so 270 becomes -90.
    /// </summary>
    public static float WrapAngle(float _angle)
    {
        float angle = Mathf.DeltaAngle(0.0f, _angle);
        return angle;
    }

    /// <summary>
    /// Wrapped difference; SubAngle(10, 350) gives 20, not -340, which keeps steps on the short way
    /// round.
    /// </summary>
    public static float SubAngle(float _angle, float _delta)
    {
        float angle = MathUtil.WrapAngle(_angle - _delta);
        return angle;
    }

    public static float AddAngle(float _angle, float _delta)
    {
        float angle = MathUtil.WrapAngle(_angle + _delta);
        return angle;
    }

    /// <summary>
    /// Random.value can return exactly 1, giving _count, so the Min pulls it back to the last
    /// index: count 4 and value 1.0 give 4, then 3.
    /// </summary>
    public static int RandomInt(int _count)
    {
        float rval = UnityEngine.Random.value * _count;
        int index  = (int)rval;
        index      = Mathf.Min(index, _count - 1);
        return index;
    }

    /// <summary>
    /// Unit circle in the XZ plane, y always 0.
    /// </summary>
    public static Vector3 RandomPointOnCircleXZ()
    {
        float r1  = Mathf.Lerp(-Mathf.PI, Mathf.PI, UnityEngine.Random.value); 
        Vector3 posn = new Vector3(Mathf.Cos(r1), 0.0f, Mathf.Sin(r1));
        return posn;
    }

    /// <summary>
    /// _y_angle is in radians from +Y, so PI covers the whole sphere; the polar angle is drawn
    /// uniformly, so points gather near +Y.
    /// </summary>
    public static Vector3 RandomPointOnSphere(float _y_angle)
    {
        float r1  = Mathf.Lerp(0.0f, _y_angle, UnityEngine.Random.value);
        float r2  = Mathf.Lerp(-Mathf.PI, Mathf.PI, UnityEngine.Random.value); 
        float s1  = Mathf.Sin(r1);
        Vector3 posn = new Vector3(s1 * Mathf.Cos(r2), Mathf.Cos(r1), s1 * Mathf.Sin(r2));
        return posn;
    }
}
}

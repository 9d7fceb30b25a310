/*
 * Small scalar helpers that map a value to a 0..1 parameter and reshape that parameter with
 * curves.
 */
global using VitaTools.Maths.Lerp;
using UnityEngine;

namespace VitaTools.Maths.Lerp
{
public class MathLerp
{
    /// <summary>
    /// Inverse lerp with no clamping, so a=2, b=6, v=3 gives 0.25, and v outside a..b gives values
    /// below 0 or above 1.
    /// </summary>
    public static float ParamF(float _a, float _b, float _v)
    {
        float param = (_v - _a) / (_b - _a);
        return param;
    }

    /// <summary>
    /// Ease in-out curve: t=0 gives 0, t=0.5 gives 0.5, t=1 gives 1.
    /// </summary>
    public static float BiasCosine(float _t)
    {
        float cs = Mathf.Cos(_t * Mathf.PI);
        float bc = 1.0f - ( cs * 0.5f + 0.5f );
        return bc;
    }

    public static float BiasSqr(float _t)
    {
        float val = _t * _t;
        return val;
    }

    public static float BiasSqrt(float _t)
    {
        float val = Mathf.Sqrt(_t);
        return val;
    }
}
}

using UnityEngine;

namespace ElriNex.Tweens
{
/// <summary>
/// Curves a Tween can be started with by name.
/// </summary>
public enum EaseType
{
    ElasticOut,
    ExpoOut
}

/// <summary>
/// Easing equations on (t = time, b = start, c = change, d = duration): each gives b at t = 0 and
/// b + c at t = d.
/// </summary>
public static class EaseTypes
{
    public static Tween.Ease GetEase(EaseType ease)
    {
        switch (ease)
        {
            case EaseType.ElasticOut:
                return ElasticOut;
            default:
                return ExpoOut;
        }
    }

    public static float EaseInQuad(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t + b;
    }

    public static float EaseOutQuad(float t, float b, float c, float d)
    {
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    public static float EaseInCubic(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t * t + b;
    }

    public static float EaseOutCubic(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return c * (t * t * t + 1f) + b;
    }

    static float ExpoOut(float t, float b, float c, float d)
    {
        if (t >= d)
            return b + c;

        return c * (1f - Mathf.Pow(2f, -10f * t / d)) + b;
    }

    static float ElasticOut(float t, float b, float c, float d)
    {
        if (t <= 0f)
            return b;

        t /= d;
        if (t >= 1f)
            return b + c;

        // A period of 0.3 of the duration, with the quarter-period shift that starts the swing at b.
        float p = d * 0.3f;
        float s = p / 4f;
        return c * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * d - s) * (2f * Mathf.PI) / p) + c + b;
    }
}
}

/*
 * Maps progress t from 0 to 1 to an eased value: EaseIn applies the chosen curve, EaseOut mirrors
 * it, and EaseInOut joins half of each.
 */
using System;

namespace EasingUtil
{
    // イージングの曲線
    public enum EasingType
    {
        Linear,
        Sine,
        Cubic,
    }

    // 加速・減速の向き
    public enum EasingMoveType
    {
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    /// <summary>
    /// 0～1 の進行率をイージングした率に変換する
    /// </summary>
    public static class Easing
    {
        public static float EaseIn(float t, EasingType type)
        {
            switch (type)
            {
                case EasingType.Sine:
                    // Sine at t 0.5 gives 1 - cos(π/4), about 0.29.
                    return 1f - (float)Math.Cos(t * Math.PI * 0.5);
                case EasingType.Cubic:
                    return t * t * t;
                default:
                    return t;
            }
        }

        public static float EaseOut(float t, EasingType type)
        {
            // Mirrors the curve: Cubic at t 0.5 gives 1 - 0.125 = 0.875.
            return 1f - EaseIn(1f - t, type);
        }

        public static float EaseInOut(float t, EasingType type)
        {
            // Each half rescales t to the range 0 to 1 and the result to half height; Cubic at t
            // 0.25 gives 0.125 * 0.5 = 0.0625, and both halves meet at 0.5 when t is 0.5.
            if (t < 0.5f)
            {
                return EaseIn(t * 2f, type) * 0.5f;
            }
            return 0.5f + EaseOut(t * 2f - 1f, type) * 0.5f;
        }
    }
}

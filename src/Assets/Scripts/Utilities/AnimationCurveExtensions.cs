using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class AnimationCurveExtensions
    {
        // A copy of the curve with the keys between the first and the last raised by offset.
        public static AnimationCurve OffsetInnerKeys(this AnimationCurve curve, float offset)
        {
            var keys = curve.keys;
            for (var i = 1; i < keys.Length - 1; i++)
            {
                keys[i].value += offset;
            }
            return new AnimationCurve(keys);
        }
    }
}

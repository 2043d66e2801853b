/*
 * Holds one animation curve per axis and is serialized so Unity can store it.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    [Serializable]
    public class AxisCurveSet
    {
        public AnimationCurve X;
        public AnimationCurve Y;
        public AnimationCurve Z;

        /// <summary>
        /// Builds three separate curve objects with the same ease-in-out shape, so editing one axis
        /// later leaves the others unchanged.
        /// </summary>
        public static AxisCurveSet EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AxisCurveSet
            {
                X = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd),
                Y = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd),
                Z = AnimationCurve.EaseInOut(timeStart, valueStart, timeEnd, valueEnd)
            };
        }
    }
}

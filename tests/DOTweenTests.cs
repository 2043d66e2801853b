using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DOTweenTests : IDisposable
    {
        public DOTweenTests()
        {
            UnityHost.Reset();
        }

        public void Dispose()
        {
            UnityHost.Reset();
        }

        [Fact]
        public void RotateToggleTurnsToItsAngleOverItsDurationAndBack()
        {
            var arrow = new GameObject("Arrow", typeof(RectTransform)).GetComponent<RectTransform>();
            var toggle = new GameObject("Toggle");
            toggle.SetActive(false);
            var rotate = toggle.AddComponent<UITweenRotateAnimation>();
            rotate.TargetElement = arrow;
            rotate.duration = 0.5f;
            rotate.toAngle = new Vector3(0f, 0f, 90f);
            toggle.SetActive(true);

            rotate.Toggle();
            UnityHost.RunSeconds(0.25f);
            Assert.True(rotate.IsAnimationPlaying());
            Assert.InRange(arrow.localEulerAngles.z, 1f, 89f);

            UnityHost.RunSeconds(0.3f);
            Assert.False(rotate.IsAnimationPlaying());
            Assert.Equal(90f, arrow.localEulerAngles.z, 3);

            rotate.Toggle();
            UnityHost.RunSeconds(0.6f);
            Assert.Equal(0f, Mathf.Repeat(arrow.localEulerAngles.z + 1f, 360f) - 1f, 3);
        }
    }
}

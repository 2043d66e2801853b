/*
 * Plays a timed pulse at random intervals: each time the scheduled moment passes, a pulse of
 * Duration seconds starts and the next start is drawn from DelayRange, while subclasses receive
 * Curve values through ApplyEffect.
 */
using UnityEngine;

public class RandomDelayParticleEffect : MonoBehaviour
{
    public AnimationCurve Curve;
    public Vector2 DelayRange;
    public float Duration;

    private float _nextTime;
    private float _startTime;
    private bool _enabled;

    private void Awake()
    {
        _nextTime = Time.time + Random.Range(DelayRange.x, DelayRange.y);
    }

    private void Update()
    {
        if (Time.time > _nextTime)
        {
            _startTime = Time.time;
            _nextTime = _startTime + Random.Range(DelayRange.x, DelayRange.y);
            _enabled = true;
        }

        if (_enabled)
        {
            // t goes from 0 to 1 over Duration seconds.
            var t = (Time.time - _startTime)/Duration;
            ApplyEffect(Curve.Evaluate(t));

            if (t >= 1f)
            {
                _enabled = false;
            }
        }
    }

    public virtual void ApplyEffect(float power)
    {
    }
}

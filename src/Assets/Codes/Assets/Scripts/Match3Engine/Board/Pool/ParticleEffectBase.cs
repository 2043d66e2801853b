/*
 * An effect that also starts each child particle system, inactive ones included, when it plays,
 * and stops them when it enters the pool.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ParticleEffectBase : EffectBase
    {
        protected override void Play()
        {
            base.Play();
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.Play(false);
            }
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.Stop(false);
            }
        }
    }
}

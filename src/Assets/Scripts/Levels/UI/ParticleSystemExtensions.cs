/*
 * Replay stops and clears a particle system before playing, so it restarts with no leftover
 * particles.
 */
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class ParticleSystemExtensions
    {
        public static void Replay(this ParticleSystem particleSystem)
        {
            particleSystem.Stop();
            particleSystem.Clear();
            particleSystem.Play();
        }
    }
}

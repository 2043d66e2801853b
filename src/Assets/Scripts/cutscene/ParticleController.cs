/*
 * Singleton holding an array of particle systems, empty until assigned.
 */
using UnityEngine;

public class ParticleController : MonoSingleton<ParticleController>
{
    public ParticleSystem[] particles = new ParticleSystem[0];
}

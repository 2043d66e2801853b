/*
 * Transition that makes itself and its particle system's object active, then plays the system.
 */
using UnityEngine;

public class BuildingParticlesTransition : BuildingTransitionAnimation
{
    public ParticleSystem targetParticleSystem;

    public override void PlayAnimation()
    {
        gameObject.SetActive(true);
        if (!targetParticleSystem.gameObject.activeSelf)
            targetParticleSystem.gameObject.SetActive(true);

        targetParticleSystem.Play();
    }
}

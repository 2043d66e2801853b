/*
 * Base for window open and close animations. Subclasses supply the animation steps and state
 * queries and call PlayOpenAudio or PlayCloseAudio, which play the matching clip once on
 * audioSource and skip silently when the source or the clip is unset.
 */
using UnityEngine;

public abstract class UIBaseWindowAnimation : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip openSound;

    public AudioClip closeSound;

    public abstract bool IsAnimationPlaying();

    public abstract void PlayOpenAnimation();

    public abstract void PlayCloseAnimation();

    public abstract void UpdateAnimation();

    public abstract void HideImmediately();

    public abstract void StopAnimation();

    protected void PlayOpenAudio()
    {
        PlaySound(openSound);
    }

    protected void PlayCloseAudio()
    {
        PlaySound(closeSound);
    }

    private void PlaySound(AudioClip clip)
    {
        if (audioSource != null && clip != null)
        {
            audioSource.PlayOneShot(clip, 1f);
        }
    }
}

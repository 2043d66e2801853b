/*
 * Transition that plays a sound. A Custom clip type plays customClipName after delay through a
 * coroutine. Other types play the matching default UI sound at once, ignoring delay. Nothing
 * happens without an AudioManager.
 */
using System.Collections;
using UnityEngine;

public class BuildingAudioTransition : BuildingTransitionAnimation
{
    public AudioClipType clipType;
    public string customClipName;
    public float delay = 0f;

    public override void PlayAnimation()
    {
        if (!MonoSingleton<AudioManager>.HasInstance)
            return;

        if (clipType == AudioClipType.Custom)
        {
            StartCoroutine(PlayWithDelay());
        }
        else
        {
            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
        }
            
    }

    private IEnumerator PlayWithDelay()
    {
        yield return new WaitForSeconds(delay);
        MonoSingleton<AudioManager>.Instance.PlayUISound(customClipName, 1f);
    }
}

/*
 * Fades a canvas group's alpha toward 1 or 0 over a duration; a new Fade call stops the running
 * fade and starts from the current alpha.
 */
using System.Collections;
using UnityEngine;

public class FadeManager : MonoSingleton<FadeManager>
{
    [SerializeField]
    private CanvasGroup _fadeGroup;

    public void Fade(bool fadeIn, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(FadeRoutine(fadeIn ? 1f : 0f, duration));
    }

    private IEnumerator FadeRoutine(float target, float duration)
    {
        float start = _fadeGroup.alpha;
        _fadeGroup.gameObject.SetActive(true);
        // Uses unscaled time, so fading goes on while the time scale is 0; a zero duration skips
        // the loop and snaps to the target.
        for (float time = 0f; time < duration; time += Time.unscaledDeltaTime)
        {
            _fadeGroup.alpha = Mathf.Lerp(start, target, time / duration);
            yield return null;
        }
        _fadeGroup.alpha = target;
        _fadeGroup.gameObject.SetActive(target > 0f);
    }
}

/*
 * Sets a Slider found on the same object in Awake. Values are clamped to at least a twentieth of
 * the maximum, and it can tween from the old value to the new one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIProgressBar : MonoBehaviour
{
    private Slider _slider;

    private void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    public void SetData(float maxValue, float needValue, float oldValue, bool needAnimation)
    {
        _slider.maxValue = maxValue;
        //minimum filling of the quest
        var min = maxValue / 20f;
        var oldValueNormalized = oldValue;
        var needValueNormalized = needValue;
        oldValueNormalized = Mathf.Clamp(oldValueNormalized, min, maxValue);
        needValueNormalized = Mathf.Clamp(needValueNormalized, min, maxValue);

        if (needAnimation)
        {
            _slider.value = oldValueNormalized;
            // Starts at the old value, then after a 2 second delay tweens to the new value over
            // 0.6 seconds, playing the fill sound when the tween starts.
            _slider.DOValue(needValueNormalized, 0.6f).SetDelay(2).OnStart(() => AudioManager.Instance.PlayDefaultUISound(AudioClipType.FillUIQuestSlider));
        }
        else
        {
            _slider.value = needValueNormalized;
        }
    }
}

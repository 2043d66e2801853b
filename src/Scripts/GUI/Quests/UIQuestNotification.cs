/*
 * Fills the banner with the quest's localized title and icon from the commonresources bundle, then
 * plays the show animation of the left or right panel. It also starts a coroutine that hides that
 * same panel after the duration. A new call stops the pending hide first, so the latest banner
 * gets its full time.
 */
using System.Collections;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A banner announcing a quest: slides in from the left or right, stays for the given time, then slides out.
public class UIQuestNotification : MonoBehaviour
{
    public UIElementBaseAnimation leftAnimation;
    public UIElementBaseAnimation rightAnimation;
    public Image questImage;
    public TMP_Text questTitle;

    private Coroutine _hideRoutine;

    public void ShowNotification(Quest quest, float duration, bool fromRight)
    {
        // The title key is the quest id followed by .Title; for example, id q1 gives q1.Title.
        questTitle.text = Language.Get(string.Format("{0}.Title", quest.Id), "Quests");
        var sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/QuestIcons", quest.GetQuestIconName(), "png", true);
        questImage.sprite = sprite;
        // The image is hidden when no icon sprite is found.
        questImage.enabled = sprite != null;
        if (_hideRoutine != null)
        {
            StopCoroutine(_hideRoutine);
        }
        var panelAnimation = fromRight ? rightAnimation : leftAnimation;
        panelAnimation.ShowElement();
        _hideRoutine = StartCoroutine(HideAfter(panelAnimation, duration));
    }

    private IEnumerator HideAfter(UIElementBaseAnimation panelAnimation, float duration)
    {
        yield return new WaitForSeconds(duration);
        panelAnimation.HideElement();
        // Cleared so the next call knows there is no pending hide to stop.
        _hideRoutine = null;
    }
}

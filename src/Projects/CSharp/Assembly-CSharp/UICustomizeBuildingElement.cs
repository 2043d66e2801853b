/*
 * Pickable building skin element that shows a hint panel sliding up into view and down out of it.
 * The hint's resting positions are read lazily from its anchored position on the first ShowHint or
 * HideHint call. Both tweens use the group's transition duration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingElement : UITurningPickElement, IPoolableObject
{
    public UICustomizeBuildingHint Hint;

    /// <summary>
    /// Captured once by InitHintPos; the first show or hide call must happen while the hint sits
    /// where it should appear.
    /// </summary>
    private Vector2? _hintShownPos;
    private Vector2? _hintHiddenPos;
    
    public BuildingSkinOption SkinOption { get; private set; }

    public void SetSkin(BuildingSkinOption skinOption)
    {
        SkinOption = skinOption;
        // The sprite is loaded from the "commonresources" bundle under "Customization", using the
        // skin's UISprite name with the png extension.
        mainSprite.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources",
            "Customization",
            SkinOption.UISprite,
            "png");
    }

    public void ShowHint(bool freeCustomization)
    {
        if (!_hintShownPos.HasValue)
        {
            InitHintPos();
        }
        Hint.gameObject.SetActive(true);
        Hint.ShowHint(this, freeCustomization);
        // OutBack eases the hint up with a small overshoot.
        Hint.RectTransform.DOAnchorPos(_hintShownPos.Value, Group.TransitionDuration).SetEase(Ease.OutBack);
    }

    public void HideHint(bool instantly = false)
    {
        if (!_hintHiddenPos.HasValue)
        {
            InitHintPos();
        }
        // An instant hide skips the tween and snaps the panel to its hidden spot.
        if (instantly)
        {
            Hint.gameObject.SetActive(false);
            if (_hintHiddenPos.HasValue)
            {
                Hint.RectTransform.anchoredPosition = _hintHiddenPos.Value;
            }
        }
        else
        {
            // The panel is deactivated only after the slide finishes, so it stays visible while it
            // moves.
            Hint.RectTransform.DOAnchorPos(_hintHiddenPos.Value, Group.TransitionDuration).SetEase(Ease.OutCirc)
                .OnComplete(() =>
                {
                    Hint.gameObject.SetActive(false);
                });
        }
    }

    /// <summary>
    /// Hooks required by IPoolableObject; this element keeps no extra state to reset.
    /// </summary>
    public void Reset()
    {
    }

    public void InitPool()
    {
    }

    private void InitHintPos()
    {
        _hintShownPos = Hint.RectTransform.anchoredPosition;
        // Hidden spot is 120 units below the shown one, e.g. (0, 50) becomes (0, -70).
        _hintHiddenPos = _hintShownPos + Vector2.down * 120f;
    }
}

/*
 * Animates one dialogue speaker panel with DOTween tweens on its RectTransform. DoAction maps an
 * action to a set of tweens. Show and Hide slide the panel between hiddenPosition and
 * defaultPosition, and MakeActive and MakePassive also change its scale, canvas sorting order and
 * tint. Only the slide tween is kept, so IsActionPlaying reports whether the panel is still
 * moving. ChangeCharacterImage swaps the instantiated character prefab under imagePrefabRoot.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TweenDialogueGameObject : BaseDialogueGameObject
{
    public RectTransform imagePrefabRoot;
    public Vector2 hiddenPosition;
    public Vector2 defaultPosition;
    public Vector2 activeDialoguePosition;
    public Vector2 passiveDialoguePosition;
    public Color activeColor;
    public Color passiveColor;
    public float showHideDuration;
    public float activePassiveDuration;
    public float passiveScale;

    private RectTransform _rectTransform;
    /// <summary>
    /// Holds only the position tween from GetTweenAction; the scale tweens started with it are not
    /// tracked.
    /// </summary>
    private Tween _lastTween;
    private GameObject _goCharacterImage;

    public override void DoAction(DialogueObjectActionType actionType, string actionValue)
    {
        // An action type without a case yields null here, and IsActionPlaying then returns false.
        _lastTween = GetTweenAction(actionType);
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab, bool isShowExplPoint)
    {
        // if we already have CharacterImage - destroy it
        if (_goCharacterImage != null)
        {
            // The old image is removed before the null check, so a null prefab leaves the root
            // empty.
            Destroy(_goCharacterImage);
        }

        // if prefab is null - return
        if (prefab == null)
        {
            return;
        }

        _goCharacterImage = Instantiate(prefab);

        if (_goCharacterImage != null)
        {
            // worldPositionStays false keeps the prefab's own local layout relative to
            // imagePrefabRoot.
            _goCharacterImage.transform.SetParent(imagePrefabRoot, false);

            if (isShowExplPoint)
            {
                var component = _goCharacterImage.GetComponent<CharacterDialogueExplanationPoint>();

                if (component)
                {
                    component.Init();
                }
            }
           
            SetCharacterImageDirty();
        }
    }

    public override bool IsActionPlaying()
    {
        return _lastTween != null && _lastTween.IsPlaying();
    }

    Tweener GetTweenAction(DialogueObjectActionType actionType)
    {
        // Set on every action because the helpers below use this field, and the position tween's
        // getter and setter closures keep reading it while the tween runs.
        _rectTransform = transform as RectTransform;

        switch (actionType)
        {
            case DialogueObjectActionType.Show:
                // Resets the scale and snaps to hiddenPosition so that the slide always starts
                // from there.
                _rectTransform.localScale = Vector3.one;
                _rectTransform.anchoredPosition = hiddenPosition;

                return MoveToPosition(defaultPosition, showHideDuration);
            case DialogueObjectActionType.Hide:
                return MoveToPosition(hiddenPosition, showHideDuration);
            case DialogueObjectActionType.MakeActive:
                Scale(1f, activePassiveDuration);
                // Sorting order 0 for the active panel and -1 for the passive one keeps the
                // passive panel drawn behind when both panels have their own Canvas.
                ChangeSortingOrder(0);
                ChangeColor(activeColor);

                return MoveToPosition(activeDialoguePosition, activePassiveDuration);
            case DialogueObjectActionType.MakePassive:
                ChangeSortingOrder(-1);
                Scale(passiveScale, activePassiveDuration);
                ChangeColor(passiveColor);

                return MoveToPosition(passiveDialoguePosition, activePassiveDuration);
        }

        return null;
    }

    Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration)
    {
        return DOTween.To(() => _rectTransform.anchoredPosition, (x) => _rectTransform.anchoredPosition = x,
            targetPosition, tweenDuration);
    }

    void Scale(float scaleValue, float tweenDuration)
    {
        // Z stays 1; for example, a passiveScale of 0.8 gives (0.8, 0.8, 1).
        var newScale = new Vector3(scaleValue, scaleValue, 1);

        _rectTransform.DOScale(newScale, tweenDuration);
    }

    void ChangeColor(Color color)
    {
        // A Spine SkeletonGraphic takes priority, and a plain Image is tinted only when no
        // skeleton is found.
        var graphic = _rectTransform.GetComponentInChildren<SkeletonGraphic>();

        if (graphic != null)
        {
            graphic.color = color;
        }
        else
        {
            var image = _rectTransform.GetComponentInChildren<Image>();

            if (image != null)
            {
                image.color = color;
            }
        }
    }

    void ChangeSortingOrder(int sortingOrder)
    {
        var canvas = _rectTransform.GetComponent<Canvas>();
        
        if (canvas != null)
        {
            canvas.sortingOrder = sortingOrder;
        }
    }

    void SetCharacterImageDirty()
    {
        imagePrefabRoot.gameObject.SetActive(false);
        imagePrefabRoot.gameObject.SetActive(true);
    }
}

/*
 * Animates a UI element through appear, arrival, idle and disappear phases, using DOTween
 * sequences built from four TweeningSettings blocks. Init captures the anchored position and scale
 * once, and Appear restores them before the element slides in from an optional start marker. When
 * Appear completes, it chains into arrival and then into a yoyo idle loop that never ends on its
 * own. Disappear stops whatever is running and plays the disappearance toward the marker. Each new
 * phase first completes and kills the running sequences.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class UIAppearingElement : MonoBehaviour
{
    /// <summary>
    /// Settings for one phase. Clone is a shallow copy, so the curve objects stay shared with the
    /// original.
    /// </summary>
    [Serializable]
    public class TweeningSettings : ICloneable
    {
        public float Delay;
        
        /// <summary>
        /// When set, scale animates from ScaleFromValue back to the current scale; otherwise ScaleX
        /// and ScaleY act as additive offset curves.
        /// </summary>
        public bool ScaleFrom;
        public Vector2 ScaleFromValue;
        public bool RotateFrom;
        public float RotateFromValue;

        public float StartFade;

        public float Duration = 1;
        public AnimationCurve Move = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve Fade = AnimationCurve.EaseInOut(0, 1, 1, 1);
        public AnimationCurve ScaleX = AnimationCurve.EaseInOut(0, 0, 1, 0);
        public AnimationCurve ScaleY = AnimationCurve.EaseInOut(0, 0, 1, 0);
        public AnimationCurve Rotation = AnimationCurve.EaseInOut(0, 0, 1, 0);

        public bool FadeEnabled = true;
        public float TargetFade = 1;
        public bool SetStartFade = true;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public RectTransform CustomStartPos;
    public TweeningSettings TwAppearance;
    public TweeningSettings TwArrival;
    public TweeningSettings TwIdle;
    public TweeningSettings TwDisappearance;
    public bool AppearOnEnable;
    public List<Image> CustomTargetImages;
    public CanvasGroup TargetCanvasGroup;
    public Color GizmosColor = Color.white;
    public bool AutoDetectGraphic = true;

    private RectTransform _startPos;
    private List<Graphic> _targetGraphics;
    private RectTransform _rectTransform;
    private bool _initialized;

    public Vector2 InitAnchoredPos { get; private set; }
    public Vector3 InitScale { get; private set; }

    public Sequence AppearSequence { get; private set; }
    public Sequence ArrivalSequence { get; private set; }
    public Sequence IdleSequence { get; private set; }
    public Sequence DisappearSequence { get; private set; }

    /// <summary>
    /// Built on first read: the custom images if there are any, else the element's own Graphic when
    /// AutoDetectGraphic is on, else it stays null and is retried on each read; CustomTargetImages
    /// must not be null.
    /// </summary>
    public List<Graphic> TargetGraphics
    {
        get
        {
            if (_targetGraphics == null)
            {
                if (CustomTargetImages.Count > 0)
                    _targetGraphics = CustomTargetImages.Select(image => (Graphic) image).ToList();
                else if (AutoDetectGraphic)
                    _targetGraphics = new List<Graphic> {GetComponent<Graphic>()};
            }
            return _targetGraphics;
        }
    }

    public RectTransform RectTransform
    {
        get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>()); }
    }

    /// <summary>
    /// CustomStartPos wins; otherwise a child named startPos is found and cached, and the search
    /// repeats on each read while none exists.
    /// </summary>
    public RectTransform StartPos
    {
        get
        {
            if (CustomStartPos)
                return CustomStartPos;

            if (_startPos == null)
            {
                var startPosTransform = transform.Find("startPos");
                if (startPosTransform != null)
                    _startPos = startPosTransform.GetComponent<RectTransform>();
            }
            return _startPos;
        }
    }

    public void Appear()
    {
        // Init is called here too because OnEnable can call Appear before Start runs.
        Init();

        // Old sequences are completed and killed first, so the reset below overrides their end
        // values.
        StopSequences();
        transform.localScale = InitScale;
        RectTransform.anchoredPosition = InitAnchoredPos;

        gameObject.SetActive(true);

        AppearSequence = StartSequence(TwAppearance);

        var initMovePosition = RectTransform.anchoredPosition;
        if (StartPos)
        {
            // A child marker's anchoredPosition is an offset from this element, so it is added; a
            // sibling shares the parent's space, so it is copied; any other parent gives no slide.
            if (StartPos.transform.parent == transform)
                RectTransform.anchoredPosition += StartPos.anchoredPosition;
            else if (StartPos.transform.parent == transform.parent)
                RectTransform.anchoredPosition = StartPos.anchoredPosition;
        }

        var v = RectTransform.DOAnchorPos(initMovePosition, TwAppearance.Duration).SetEase(TwAppearance.Move);
        AppearSequence.Join(v);
        // With no arrival phase, idle starts directly if it has a duration; otherwise arrival runs
        // first and idle follows it, looping in yoyo until StopSequences kills it.
        AppearSequence.OnComplete(() =>
        {
            if (TwArrival.Duration == 0)
            {
                if (TwIdle.Duration > 0)
                {
                    IdleSequence = StartSequence(TwIdle);
                    IdleSequence.SetLoops(-1, LoopType.Yoyo);
                }
                return;
            }
            ArrivalSequence = StartSequence(TwArrival);
            ArrivalSequence.OnComplete(() =>
            {
                ArrivalSequence = null;
                if (TwIdle.Duration == 0)
                    return;
                IdleSequence = StartSequence(TwIdle);
                IdleSequence.SetLoops(-1, LoopType.Yoyo);
            });
            AppearSequence = null;
        });
    }

    public void Disappear()
    {
        StopSequences();

        // Unlike Appear, scale and position are not reset, so the disappearance starts from
        // wherever the element is; the object stays active afterwards.
        DisappearSequence = StartSequence(TwDisappearance);
        if (StartPos)
        {
            var v = transform.DOMove(StartPos.position, TwDisappearance.Duration).SetEase(TwDisappearance.Move);
            DisappearSequence.Join(v);
        }
    }

    private void StopSequences()
    {
        // Kill(true) completes each sequence before killing it, so its tweens jump to their end
        // values.
        DisappearSequence?.Kill(true);
        AppearSequence?.Kill(true);
        ArrivalSequence?.Kill(true);
        IdleSequence?.Kill(true);
    }

    private Sequence StartSequence(TweeningSettings settings)
    {
        var s = DOTween.Sequence();
        s.SetDelay(settings.Delay);
        if (settings.ScaleFrom)
        {
            s.Append(transform.DOScaleX(settings.ScaleFromValue.x, settings.Duration).SetEase(settings.ScaleX).From());
            s.Join(transform.DOScaleY(settings.ScaleFromValue.y, settings.Duration).SetEase(settings.ScaleY).From());
        }
        else
        {
            s.Append(transform.DOBlendableScaleBy(Vector3.right, settings.Duration).SetEase(settings.ScaleX));
            s.Join(transform.DOBlendableScaleBy(Vector3.up, settings.Duration).SetEase(settings.ScaleY));
        }

        if (settings.RotateFrom)
        {
            // From() makes the rotation start at RotateFromValue degrees around Z and end at the
            // current angle; the other branch adds the curve's value in degrees.
            s.Join(
                transform.DOLocalRotate(new Vector3(0f, 0f, settings.RotateFromValue), settings.Duration, RotateMode.Fast)
                    .SetEase(settings.Rotation).From());
        }
        else
        {
            s.Join(transform.DOBlendableLocalRotateBy(new Vector3(0f, 0f, 1f), settings.Duration, RotateMode.Fast)
                .SetEase(settings.Rotation));
        }

        if (settings.FadeEnabled)
        {
            if (TargetGraphics != null)
            {
                foreach (var targetGraphic in TargetGraphics)
                {
                    // A null entry appears when AutoDetectGraphic is on and the object has no
                    // Graphic of its own.
                    if (targetGraphic == null)
                        continue;
                    if (settings.SetStartFade)
                        targetGraphic.color = targetGraphic.color.SetAlpha(settings.Fade.keys[0].value);
                    s.Join(targetGraphic.DOFade(settings.TargetFade, settings.Duration).SetEase(settings.Fade));
                }
            }

            if (TargetCanvasGroup != null)
            {
                if (settings.SetStartFade)
                    TargetCanvasGroup.alpha = settings.Fade.keys[0].value;
                s.Join(TargetCanvasGroup.DOFade(settings.TargetFade, settings.Duration).SetEase(settings.Fade));
            }
        }
        return s;
    }

    void Start()
    {
        Init();
    }

    void OnEnable()
    {
        if (AppearOnEnable)
            Appear();
    }

    void OnDrawGizmos()
    {
        if (AppearSequence != null || ArrivalSequence != null)
            return;
        Gizmos.color = GizmosColor;
        if (StartPos == null)
            return;
        if (StartPos.transform.parent != transform && StartPos.transform.parent != transform.parent)
            return;
        Gizmos.DrawRay(StartPos.transform.position, transform.position - StartPos.transform.position);
        Gizmos.DrawSphere(StartPos.transform.position, 0.2f);
    }

    void Init()
    {
        if (_initialized)
            return;
        // Captured only once, so later Appear calls restore the original layout even after the
        // element was moved or scaled.
        InitAnchoredPos = RectTransform.anchoredPosition;
        _initialized = true;
        InitScale = transform.localScale;
    }
}

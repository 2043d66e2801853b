// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): builds its one tween from its inspector settings on Awake.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Has far fewer members than DOTween Pro's DOTweenAnimationType, which also has Rotate, Text
    /// and punch and shake types, so the numbers differ from LocalRotate on. Any type CreateTween
    /// does not build makes no tween here.
    /// </summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        LocalRotate,
        Scale,
        Color,
        Fade
    }
}

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = "";
        public DOTweenAnimationType animationType;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Color endValueColor = Color.white;

        [System.NonSerialized]
        public Tween tween;

        private void Awake()
        {
            var t = CreateTween();
            if (t == null)
            {
                return;
            }
            t.Target = gameObject;
            t.Id = id;
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (isRelative)
            {
                t.SetRelative();
            }
            if (isFrom)
            {
                t.From();
            }
            t.Playing = autoPlay;
            tween = t;
        }

        private Tweener CreateTween()
        {
            var group = GetComponent<CanvasGroup>();
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    return transform.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove:
                    return DOTween.To(() => transform.localPosition, v => transform.localPosition = v, endValueV3, duration);
                case DOTweenAnimationType.LocalRotate:
                    return transform.DOLocalRotate(endValueV3, duration);
                case DOTweenAnimationType.Scale:
                    return transform.DOScale(endValueV3, duration);
                case DOTweenAnimationType.Color:
                    return GetComponent<Graphic>().DOColor(endValueColor, duration);
                case DOTweenAnimationType.Fade:
                    return group != null ? group.DOFade(endValueFloat, duration) : GetComponent<Graphic>().DOFade(endValueFloat, duration);
                default:
                    return null;
            }
        }

        public void DOComplete()
        {
            if (tween != null)
            {
                tween.Complete();
            }
        }
    }
}

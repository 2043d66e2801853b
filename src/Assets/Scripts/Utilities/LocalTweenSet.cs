/*
 * Holds an inspector-editable set of curves and turns them into one DOTween sequence for a
 * transform. Apply resets the scale, then runs every tween in parallel over Duration: curve-driven
 * rotation, per-axis scale and offset tweens, an optional move to a target position and an
 * optional fade of a single graphic target. ApplyBackwards builds the same sequence and plays it
 * from its end back to its start.
 */
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocalTweenSet {

    /// <summary>
    /// These are per-call options. Apply may write CustomTargetCanvasGroup into CanvasGroup, so an
    /// instance the caller passes in can come back changed.
    /// </summary>
    public class Args {

        public Image Image;
        public Vector3? TargetPos;
        public bool IsLocalMove;
        public bool IsNonBlendableMove;
        public CanvasGroup CanvasGroup;
        public SpriteRenderer SpriteRenderer;
        public Graphic Graphic;
        public float InnerKeysOffsetForMove = 0f;
    }

    public float Duration = 1f;
    public AnimationCurve MoveX = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve MoveY = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public AnimationCurve OffsetMoveX = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
    public AnimationCurve OffsetMoveY = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
    public AnimationCurve ScaleX = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
    public AnimationCurve ScaleY = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
    public AnimationCurve Rotation = AnimationCurve.EaseInOut(0f, 0f, 1f, 0f);
    public AnimationCurve Fade = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public float TargetFadeAlpha = 1f;
    public float StartFadeAlpha = 0f;
    public bool FadeEnabled = false;
    public bool SetStartFadeAlpha = false;
    public CanvasGroup CustomTargetCanvasGroup;

    private Image _image;


    public Sequence Apply(Transform t, Args args = null)
    {

        if(null == args)
        {
            args = new Args();
        }

        if(CustomTargetCanvasGroup && !args.CanvasGroup)
        {
            args.CanvasGroup = this.CustomTargetCanvasGroup;
        }

        // The scale tweens add to the current scale, so it is reset first; if ScaleX reads 0.2 at
        // some moment, x scale is 1.2 then.
        t.localScale = Vector3.one;

        // The first tween is appended and the rest are joined, so all start together and the
        // sequence lasts Duration.
        Sequence seq = DOTween.Sequence();

        // The unit "by" vectors make each curve value an absolute amount: a Rotation value of 30
        // means 30 degrees about z, and an offset value of 2 means 2 local units. Curves that end
        // at 0 return the transform to where it started.
        seq.Append(t.DOBlendableLocalRotateBy(Vector3.forward, Duration).SetEase(Rotation));

        seq.Join(t.DOBlendableScaleBy(Vector3.right, Duration).SetEase(ScaleX));

        seq.Join(t.DOBlendableScaleBy(Vector3.up, Duration).SetEase(ScaleY));

        seq.Join(t.DOBlendableLocalMoveBy(Vector3.right, Duration).SetEase(OffsetMoveX));
        seq.Join(t.DOBlendableLocalMoveBy(Vector3.up, Duration).SetEase(OffsetMoveY));

        if (args.TargetPos != null)
        {

            // X and Y get separate tweens so each axis follows its own curve; the target's z is
            // ignored.
            AnimationCurve xCurve = MoveX;
            AnimationCurve yCurve = MoveY;

            if(args.InnerKeysOffsetForMove > 0)
            {
                xCurve = MoveX.OffsetInnerKeys(args.InnerKeysOffsetForMove);
                yCurve = MoveY.OffsetInnerKeys(args.InnerKeysOffsetForMove);
            }

            if (args.IsNonBlendableMove)
            {
                if (args.IsLocalMove)
                {
                    seq.Join(t.DOLocalMoveX(args.TargetPos.Value.x, Duration).SetEase(xCurve));
                    seq.Join(t.DOLocalMoveY(args.TargetPos.Value.y, Duration).SetEase(yCurve));
                }
                else
                {
                    seq.Join(t.DOMoveX(args.TargetPos.Value.x, Duration).SetEase(xCurve));
                    seq.Join(t.DOMoveY(args.TargetPos.Value.y, Duration).SetEase(yCurve));
                }
            }
            else
            {

                // The blendable path turns the target into a delta from the position at Apply
                // time, so the move adds up with the offset tweens instead of overriding them.
                if (args.IsLocalMove)
                {
                    Vector3? diff = args.TargetPos - t.localPosition;

                    seq.Join(t.DOBlendableLocalMoveBy(new Vector3(diff.Value.x, 0f), Duration).SetEase(xCurve));
                    seq.Join(t.DOBlendableLocalMoveBy(new Vector3(0f, diff.Value.y), Duration).SetEase(yCurve));
                }
                else
                {
                    var diff = args.TargetPos - t.position;

                    seq.Join(t.DOBlendableMoveBy(new Vector3(diff.Value.x, 0f), Duration).SetEase(xCurve));
                    seq.Join(t.DOBlendableMoveBy(new Vector3(0f, diff.Value.y), Duration).SetEase(yCurve));
                }
            }
        }

        if (this.FadeEnabled)
        {

            // Only the first assigned target is faded, in the order CanvasGroup, Image,
            // SpriteRenderer, Graphic; an Image is also a Graphic, so the Image branch takes it.
            // SetStartFadeAlpha sets the alpha immediately, before playback.
            if (args.CanvasGroup)
            {

                if (this.SetStartFadeAlpha)
                {
                    args.CanvasGroup.alpha = this.StartFadeAlpha;
                }

                seq.Join(args.CanvasGroup.DOFade(this.TargetFadeAlpha, Duration).SetEase(Fade));
            }
            else if (args.Image)
            {

                if (this.SetStartFadeAlpha)
                {
                    args.Image.color = args.Image.color.SetAlpha(this.StartFadeAlpha);
                }

                seq.Join(args.Image.DOFade(this.TargetFadeAlpha, Duration).SetEase(Fade));
            }
            else if(args.SpriteRenderer)
            {
                if(this.SetStartFadeAlpha)
                {
                    args.SpriteRenderer.color = args.SpriteRenderer.color.SetAlpha(this.StartFadeAlpha);
                }

                seq.Join(args.SpriteRenderer.DOFade(this.TargetFadeAlpha, Duration).SetEase(Fade));
            }
            else if(args.Graphic)
            {
                if (this.SetStartFadeAlpha)
                {
                    args.Graphic.color = args.Graphic.color.SetAlpha(this.StartFadeAlpha);
                }

                seq.Join(args.Graphic.DOFade(this.TargetFadeAlpha, Duration).SetEase(Fade));
            }
        }


        return seq;        
    }


    public Sequence ApplyBackwards(Transform t, Args args = null, float timeScale = 1f)
    {
        // Apply's immediate effects, the scale reset and start alpha, still happen first. The
        // sequence then jumps to its end without starting and plays in reverse; a timeScale of 2
        // finishes in half of Duration.
        Sequence seq = Apply(t, args);


        seq.Goto(seq.Duration(), false);
        seq.PlayBackwards();
        seq.timeScale = timeScale;

        return seq;
    }
}

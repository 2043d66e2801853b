/*
 * Builds a DOTween animation from an asset. Apply takes a transform and optional per-call Args,
 * and returns one Sequence in which every track starts at time zero and lasts Duration. Rotation,
 * scale and direct-move tracks are always added per axis. Custom movement toward a point is added
 * only when Args.TargetPos is set, and fades only when TargetFadeEnabled is on and Args supplies a
 * target. Update type and looping are applied last, to the whole sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using Assets.Scripts.Utilities;

[CreateAssetMenu ( fileName = "TweenSet", menuName = "TweenSet" )]
public class TweenSet : ScriptableObject
{
    /// <summary>
    /// Per-call targets and options for Apply; the asset's fields describe the motion, so one asset
    /// can drive many objects.
    /// </summary>
    public class Args
    {
        public List<Graphic> Graphics;
        public SpriteRenderer SpriteRenderer;
        public CanvasGroup CanvasGroup;
        public Material Material;

        public Vector3 DirectMoveScale = Vector3.one;
        public Vector3? TargetPos;
        public bool IsLocalMovement;
        public bool IsRelativeMovement;
		public bool UnitSizeOnStart;
        public float InnerKeysOffsetForMove;

        /// <summary>
        /// Write-only shortcut that puts a single graphic in slot 0, creating the list if needed
        /// and replacing the first entry rather than appending.
        /// </summary>
        public Graphic Graphic { set {
            if (Graphics == null)
                Graphics = new List<Graphic>();

            if (Graphics.Any())
                Graphics[0] = value;
            else
                Graphics.Add(value);
        }}
    }

    public UpdateType Type;
	public float Duration = 1f;
    public bool BlendCustomMove;
    public bool SetStartAlpha;
    public float StartAlpha;
    public bool TargetFadeEnabled;
    public int Loops = 1;
    public LoopType LoopType;
    public CanvasGroup CustomTargetCanvasGroup;

    /// <summary>
    /// Each axis curve is the ease of a blendable tween of size 1, so the curve's value is the
    /// offset added on that axis: degrees for Rotation, scale units for Scale, local units for
    /// DirectMove; a curve that stays at 0 changes nothing.
    /// </summary>
    public AxisCurveSet DirectMove = AxisCurveSet.EaseInOut ( 0f, 0f, 1f, 0f );
    public AxisCurveSet CustomMove = AxisCurveSet.EaseInOut ( 0f, 0f, 1f, 1f );
    public AxisCurveSet Scale = AxisCurveSet.EaseInOut ( 0f, 0f, 1f, 0f );
    public AxisCurveSet Rotation = AxisCurveSet.EaseInOut ( 0f, 0f, 1f, 0f );

    /// <summary>
    /// Used as the ease of every fade tween, so alpha moves from its current value toward
    /// TargetFadeAlpha in proportion to the curve's value.
    /// </summary>
    public AnimationCurve Fade = AnimationCurve.EaseInOut ( 0f, 0f, 1f, 1f );
    public float TargetFadeAlpha = 1f;

	public Sequence Apply ( Transform t, Args args = null )
	{
        if (args == null)
            args = new Args();

        // The asset's canvas group is only a fallback, and it is stored into the caller's Args
        // object.
        if (CustomTargetCanvasGroup && !args.CanvasGroup)
            args.CanvasGroup = CustomTargetCanvasGroup;

		var s = DOTween.Sequence ();
		

		//Rotation

        if (args.UnitSizeOnStart)
            t.localScale = Vector3.one;

		 // Rotation is appended and every later track is joined, so all tracks start together;
		 // UnitSizeOnStart resets scale just before, so scale offsets act from 1.
		 s.Append ( t.DOBlendableLocalRotateBy ( Vector3.right, Duration ).SetEase ( Rotation.X ) );
		 s.Join ( t.DOBlendableLocalRotateBy ( Vector3.up, Duration ).SetEase ( Rotation.Y ) );
		 s.Join ( t.DOBlendableLocalRotateBy ( Vector3.forward, Duration ).SetEase ( Rotation.Z ) );

		//Scale

		 s.Join ( t.DOBlendableScaleBy ( Vector3.right, Duration ).SetEase ( Scale.X ) );
		 s.Join ( t.DOBlendableScaleBy ( Vector3.up, Duration ).SetEase ( Scale.Y ) );
		 s.Join ( t.DOBlendableScaleBy ( Vector3.forward, Duration ).SetEase ( Scale.Z ) );
		

		//Move (Direct)

        s.Join ( t.DOBlendableLocalMoveBy ( Vector3.right * args.DirectMoveScale.x, Duration, false ).SetEase ( DirectMove.X ) );
        // Direct-move offsets are in local space and are multiplied per axis by DirectMoveScale,
        // e.g. 2 on X doubles the X curve's offset.
        s.Join ( t.DOBlendableLocalMoveBy ( Vector3.up * args.DirectMoveScale.y, Duration, false ).SetEase ( DirectMove.Y ));
        s.Join ( t.DOBlendableLocalMoveBy ( Vector3.forward * args.DirectMoveScale.z, Duration, false ).SetEase ( DirectMove.Z ) );
		

		//Move (Custom)

		if ( args.TargetPos != null )
		{        
		    var targetPos = args.TargetPos.Value;
            var evalCustomMoveCurveX = CustomMove.X;
            var evalCustomMoveCurveY = CustomMove.Y;
		    var evalCustomMoveCurveZ = CustomMove.Z;
		    if (args.InnerKeysOffsetForMove > 0)
		    {
                evalCustomMoveCurveX = CustomMove.X.OffsetInnerKeys(args.InnerKeysOffsetForMove);
                evalCustomMoveCurveY = CustomMove.Y.OffsetInnerKeys(args.InnerKeysOffsetForMove );
                evalCustomMoveCurveZ = CustomMove.Z.OffsetInnerKeys( args.InnerKeysOffsetForMove );
            }
		    
		    // World-space distance from the target, used only by the blendable branch; e.g. x=5
		    // with target x=2 gives 3, and moving by 3 to the left ends at x=2.
		    var translateVector = t.position  - targetPos;
			// Local movement takes priority over BlendCustomMove; otherwise the axis either blends
			// by an offset alongside other tweens or moves absolutely to the world target.
			var tx =  args.IsLocalMovement ? t.DOLocalMoveX ( targetPos.x, Duration ) :  BlendCustomMove ? t.DOBlendableMoveBy ( translateVector.x*Vector3.left, Duration ) : t.DOMoveX ( targetPos.x, Duration );
			var ty =  args.IsLocalMovement ? t.DOLocalMoveY ( targetPos.y, Duration ) : BlendCustomMove ? t.DOBlendableMoveBy ( translateVector.y*Vector3.down, Duration ) : t.DOMoveY ( targetPos.y, Duration );
			var tz =  args.IsLocalMovement ? t.DOLocalMoveZ ( targetPos.z, Duration ) : BlendCustomMove ? t.DOBlendableMoveBy ( translateVector.z*Vector3.forward, Duration ) : t.DOMoveZ ( targetPos.z, Duration );
			tx.SetEase ( evalCustomMoveCurveX );
			ty.SetEase ( evalCustomMoveCurveY );
			tz.SetEase ( evalCustomMoveCurveZ );
            // SetRelative turns each end value into an offset from the start, e.g. a local target
            // x of 10 from x=4 ends at 14.
            if ( args.IsRelativeMovement )
			{
				tx.SetRelative ();
				ty.SetRelative ();
				tz.SetRelative ();
            }
			s.Join ( tx );
			s.Join ( ty );
			s.Join ( tz );
		}

        //Fade

        if (TargetFadeEnabled)
        {
            if (args.CanvasGroup)
            {
                // The start alpha is written at once, when Apply runs, not when the sequence
                // reaches the fade.
                if ( SetStartAlpha )
                    args.CanvasGroup.alpha = StartAlpha;

                s.Join ( args.CanvasGroup.DOFade ( TargetFadeAlpha, Duration ).SetEase ( Fade ) );
            }
    		if ( args.Graphics != null )
    		{
    		    if ( SetStartAlpha ) 
    			    foreach ( var graphic in args.Graphics ) 
    				    graphic.color = graphic.color.SetAlpha ( StartAlpha );

    			if (TargetFadeEnabled)
    				foreach ( var graphic in args.Graphics ) 
    					s.Join ( graphic.DOFade ( TargetFadeAlpha, Duration ).SetEase ( Fade ) );
    		}

    		if (args.SpriteRenderer)
    		{
    		    if ( SetStartAlpha )
                     args.SpriteRenderer.color = args.SpriteRenderer.color.SetAlpha ( StartAlpha ) ;
    		    
    		    if (TargetFadeEnabled)
                    s.Join( args.SpriteRenderer.DOFade ( TargetFadeAlpha, Duration ).SetEase ( Fade ) );
            }

    		if (args.Material)
    		{
                if ( SetStartAlpha ) 
                    args.Material.color =  args.Material.color.SetAlpha ( StartAlpha );

                if (TargetFadeEnabled)
                    s.Join(args.Material.DOFade(TargetFadeAlpha, Duration).SetEase(Fade));
            } 
        }

        // A Loops value of -1 means endless looping in DOTween; the default of 1 skips SetLoops,
        // so the sequence plays once.
        s.SetUpdate ( Type );
		if ( Loops != 1 ) 
			s.SetLoops ( Loops, LoopType );
        
		return s;
	}
}

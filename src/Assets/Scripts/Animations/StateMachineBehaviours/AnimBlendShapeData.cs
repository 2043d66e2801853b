/*
 * Tweens one blend shape weight on every skinned mesh renderer listed by the character's
 * CharacterAnimatorController when the animator enters and leaves this state. On enter the weight
 * moves toward blendShapeToValueOnStart over durationOnStart seconds, and on exit toward
 * blendShapeToValueOnFinish over durationOnFinish. Whichever callback runs first looks up the
 * controller and caches it.
 */
using DG.Tweening;
using UnityEngine;

public class AnimBlendShapeData : StateMachineBehaviour
{
    public int blendShapeIndex;
    public int blendShapeToValueOnStart;
    public float durationOnStart;
    public int blendShapeToValueOnFinish;
    public float durationOnFinish;

    /// <summary>
    /// Filled in by the first OnStateEnter or OnStateExit and reused afterwards, so GetComponent
    /// runs only while it is still null.
    /// </summary>
    CharacterSystem.CharacterAnimatorController animController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(animController == null)
            animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();

        // Every renderer in the array gets its own tween; null entries are skipped inside
        // AnimateBlendShapeOnStart.
        for (int i = 0; i < animController.skinedMeshRenderers.Length; ++i)
        {
           
            SkinnedMeshRenderer skin = animController.skinedMeshRenderers[i];
            AnimateBlendShapeOnStart(skin);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animController == null)
            animController = animator.gameObject.GetComponent<CharacterSystem.CharacterAnimatorController>();

       {
            for (int i = 0; i < animController.skinedMeshRenderers.Length; ++i)
            {
                SkinnedMeshRenderer skin = animController.skinedMeshRenderers[i];
                AnimateBlendShapeOnFinish(skin);
            }
        }
    }

    private void AnimateBlendShapeOnStart(SkinnedMeshRenderer skinnedMeshRenderer)
    {
        if (skinnedMeshRenderer != null)
        {
            // The getter reads the current weight as the tween's start, so the tween continues
            // from wherever the shape is, including a tween from the other callback that has not
            // finished. The int target becomes a float weight.
            DOTween.To(() => skinnedMeshRenderer.GetBlendShapeWeight(blendShapeIndex), x => skinnedMeshRenderer.SetBlendShapeWeight(blendShapeIndex, x), blendShapeToValueOnStart, durationOnStart);
        }
    }

    private void AnimateBlendShapeOnFinish(SkinnedMeshRenderer skinnedMeshRenderer)
    {
        if (skinnedMeshRenderer != null)
        {
            DOTween.To(() => skinnedMeshRenderer.GetBlendShapeWeight(blendShapeIndex), x => skinnedMeshRenderer.SetBlendShapeWeight(blendShapeIndex, x), blendShapeToValueOnFinish, durationOnFinish);
        }
    }
}

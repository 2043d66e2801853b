using Spine.Unity;
using UnityEngine;

// A Spine character of the match-3 panel: plays its action animation once, then loops its idle.
public class SpineCharacterAnimator : MonoBehaviour
{
    public SkeletonGraphic skeleton;
    public string idleAnimation = "idle";
    public string actionAnimation = "action";

    private void Awake()
    {
        if (skeleton == null)
        {
            skeleton = GetComponentInChildren<SkeletonGraphic>(true);
        }
    }

    public void PlayActionAnimation()
    {
        if (skeleton == null || skeleton.AnimationState == null)
        {
            return;
        }
        skeleton.AnimationState.SetAnimation(0, actionAnimation, false);
        skeleton.AnimationState.AddAnimation(0, idleAnimation, true, 0f);
    }
}

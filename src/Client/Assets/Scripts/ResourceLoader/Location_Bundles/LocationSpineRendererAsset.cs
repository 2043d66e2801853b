/*
 * Fills the SkeletonRenderer on its own GameObject with a Spine SkeletonDataAsset loaded from
 * atlasPath. FillFieldsBySpriteRenderer stores the animation name, loop flag and time scale on
 * this component, and they are written back when the data arrives; both steps apply only when the
 * renderer is a SkeletonAnimation. PutObject ignores objects that are not a SkeletonDataAsset and
 * does nothing without a SkeletonRenderer. ClearObject does nothing.
 */
using UnityEngine;
using System;
using Spine.Unity;

public class LocationSpineRendererAsset : BaseLocationAsset {
    public string atlasPath;
	public string animationName;
	public bool loop;
	public float timeScale;
	
	private SkeletonRenderer _skeletonRenderer;

    // *** public *** //

	public void FillFieldsBySpriteRenderer(SkeletonRenderer sr){
		var anim = sr as SkeletonAnimation;
		if (anim != null) {
			animationName = anim.AnimationName;
			loop = anim.loop;
			timeScale = anim.timeScale;
			if (string.IsNullOrEmpty (animationName))
				Debug.LogError ("SkeletonAnimation animationName is empty: " + sr.gameObject.name, sr.gameObject);
		}
	}

	public void FillSpriteRendererFields(SkeletonRenderer sr){
		var anim = sr as SkeletonAnimation;
		if (anim != null) {
			anim.AnimationName = animationName;
			anim.loop = loop;
			anim.timeScale = timeScale;
		}
	}

    // *** public (overriden) *** //

	public override bool NeedLoad()
	{
		return true;
	}

	public override void PutObject(UnityEngine.Object sdaAsset){
		SkeletonDataAsset sda = sdaAsset as SkeletonDataAsset;
		if (sda == null)
			return;

		SkeletonRenderer skeletonRenderer = this.gameObject.GetComponent<SkeletonRenderer>();
		if (skeletonRenderer == null)
			return;

		skeletonRenderer.skeletonDataAsset = sda;
		FillSpriteRendererFields(skeletonRenderer);

		// The stored animation fields are set first so the rebuild from the new data asset starts
		// with them; true overwrites any existing skeleton state.
		skeletonRenderer.Initialize(true);
	}

	public override string GetFullPath(){
		return atlasPath;
	}

	public override LoadAssetType GetLoadAssetType(){
		return LoadAssetType.SkeletonDataAsset;
	}

    public override void ClearObject() {
    }

}

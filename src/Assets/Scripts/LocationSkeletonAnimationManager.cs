/*
 * A Unity component that holds inspector-set lists of Spine skeleton animations, texture
 * preloadables and other objects, along with a set of toggle flags. DestroySpineDynPreloadAssets
 * destroys each preloadable in its list.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class LocationSkeletonAnimationManager : MonoBehaviour {

	public List<SkeletonAnimation> skeletonAnimlist;
	public List<SpineRendererTexturePreloadable> preloadList;
	public List<UnityEngine.Object> commonList;
	public bool GatherAnims;
	public bool GatherPreloadable;
	public bool GatherAllSpine;
	public LayerMask layerMask;
	public bool GatherObjectsWithLayer;
	public bool AssignBundles;
	public bool StoreAssets;
	public bool RestoreAssets;
	public bool Remove;
	public bool PreloadOnAwake;
	public bool Clear;

	private void OnValidate() {
	}

	private void DestroyLocSpineAssets() {
	}

	private void DestroySpineDynPreloadAssets() {
		foreach (var preloadable in preloadList) {
			// DestroyImmediate removes each object at once rather than at the end of the frame,
			// and the list keeps the destroyed references afterwards.
			DestroyImmediate(preloadable);
		}
	}
}

/*
 * Abstract base for scene components that receive an object loaded from a named bundle. Subclasses
 * supply the asset path, the kind of object to load, whether loading is needed, and how to place
 * or clear the object.
 */
using UnityEngine;
using System.IO;

public abstract class BaseLocationAsset : MonoBehaviour
{
	public string bundleName;

	public string GetAssetName(){
		// Derived from the full path, e.g. "Assets/Prefabs/Locations/forest.prefab" gives
		// "forest".
		return Path.GetFileNameWithoutExtension(GetFullPath());
	}

	public abstract bool NeedLoad();

	public abstract void PutObject(Object obj);

	public abstract string GetFullPath();
	
	public abstract LoadAssetType GetLoadAssetType();

	public enum LoadAssetType{
		GameObject,
		Sprite,
		Object,
		SkeletonDataAsset
	}

	public abstract void ClearObject();
}

/*
 * A location slot that holds one prefab instance as its child. It needs loading only while it has
 * no children, places a loaded object by instantiating it under its own transform in local space,
 * and clears by destroying the first child. The prefab path is built from assetName under
 * Assets/Prefabs/Locations.
 */
using UnityEngine;

public class LocationAsset : BaseLocationAsset
{
	public string assetName;

    // *** public *** //

	public LocationAsset(){
	}

	public void PutGameObject(GameObject prefab){
		Instantiate(prefab, transform, false);
	}

    // *** public (overriden) *** //

	public override bool NeedLoad()
    {
        return transform.childCount == 0;
    }

	public override void PutObject(Object obj){
		Instantiate(obj, transform, false);
	}

	public override string GetFullPath(){
		return "Assets/Prefabs/Locations/" + assetName + ".prefab";
	}

	public override LoadAssetType GetLoadAssetType(){
		return LoadAssetType.GameObject;
	}

	public override void ClearObject(){
		if (transform.childCount > 0){
			Transform objTransform = transform.GetChild(0);
			// Destroy is deferred to the end of the frame, so childCount stays above zero and
			// NeedLoad stays false until then.
			Destroy(objTransform.gameObject);
		}
	}
}

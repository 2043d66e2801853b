/*
 * On Awake, loads the prefab named by _UIPreloaderName from the "uibundle" asset bundle under
 * "UI/UIScenePreloaders" and instantiates it.
 */
using UnityEngine;

public class UIBundlesPreloader : MonoBehaviour
{
	[SerializeField]
	private string _UIPreloaderName;

	private void Awake()
	{
		GameObject resourceAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("uibundle", "UI/UIScenePreloaders", _UIPreloaderName);
		// No parent is given, so the copy is created at the scene root.
		Object.Instantiate(resourceAsset);
	}
}

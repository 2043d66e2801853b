/*
 * On awake, fills a text field with a version label, logs system memory, then hides its own object
 * unless the general settings enable logs or mark a Dev bundle version.
 */
using TMPro;
using UnityEngine;

public class AppVersionDisplayer : MonoBehaviour {
	public TMP_Text Text;

	private void Awake() {
		var isLoggingEnabledBuild = ResourceManager.GetGeneralSettings().LogsEnabled ||
									ResourceManager.GetGeneralSettings().MajorBundleVersion ==
									GeneralSettings.EMajorBundleVersion.Dev;
		Text.text = GetVersionText();

		Debug.Log("SystemMemorySize: " + SystemInfo.systemMemorySize);
		
		if (!isLoggingEnabledBuild) {
			gameObject.SetActive(false);
		}
	}

	private string GetVersionText() {
		var bundletVersionInt = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
		// Any variant other than GraphicsSD is labelled "hd".
		var bundleVariant = AssetBundlesLoader.CalculateAssetBundleVariant() ==
							AssetBundlesLoader.AssetBundlesVariant.GraphicsSD
			? "sd"
			: "hd";
		// Yields, for example, "1.4 (52) bv=3_sd".
		return $"{Application.version} ({ResourceManager.GetGeneralSettings().AndroidVersionCode}) bv={bundletVersionInt}_{bundleVariant}";
	}
}

/*
 * Pushes the mask settings in its fields into shader properties on the Image's material, in play
 * mode and edit mode alike. Awake can first replace texture with one loaded from an asset bundle,
 * then apply the settings at once when ApplyOnAwake is set. Otherwise ApplyParams must be called
 * after the fields are set.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UIImageMaskController : MonoBehaviour
{
	public Image mask;

	[Space(5f)]
	public Texture2D texture;
	public Vector2 position;
	public Vector2 size;
	public Vector2 pivot;
	public Vector2 scale;
	public float opacity;
	public float additive;
	public bool flipXY;
	public bool mirrorX;
	public bool mirrorY;

	[Space(5f)]
	public bool ApplyOnAwake;

	public bool PreloadFromBundle;
	public string BundleName;
	public string TexturePath;


	private void Awake()
	{
		// The bundle load is skipped when no loader singleton exists, leaving the
		// inspector-assigned texture in place.
		if (PreloadFromBundle && MonoSingleton<AssetBundlesLoader>.Instance != null)
		{
			texture = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Texture2D>(BundleName, TexturePath, true);
		}

		if (ApplyOnAwake)
		{
			ApplyParams();
		}
	}

	public bool CheckMask(string maskName)
	{
		// texture must be assigned, because its name is read directly.
		return texture.name == maskName;
	}

	public void ApplyParams()
	{
		mask.material.SetTexture("_MaskTex", texture);
		mask.material.SetFloat("_MaskCenterX", position.x);
		mask.material.SetFloat("_MaskCenterY", position.y);
		mask.material.SetFloat("_MaskSizeX", size.x);
		mask.material.SetFloat("_MaskSizeY", size.y);
		mask.material.SetFloat("_MaskPivotX", pivot.x);
		mask.material.SetFloat("_MaskPivotY", pivot.y);
		// Mirroring negates the scale sent to the shader; for example, scale.x 1 with mirrorX
		// sends -1.
		mask.material.SetFloat("_MaskScaleX", mirrorX ? -scale.x : scale.x);
		mask.material.SetFloat("_MaskScaleY", mirrorY ? -scale.y : scale.y);
		mask.material.SetFloat("_MaskOpacity", opacity);
		mask.material.SetFloat("_MaskAdditive", additive);
		// The bool reaches the shader as 1 or 0.
		mask.material.SetFloat("_FlipXY", flipXY ? 1 : 0);
	}
}

/*
 * Draws one loaded sprite through a SpriteRenderer on its own GameObject.
 * FillFieldsBySpriteRenderer copies sorting, flip, material, draw mode and size from an existing
 * renderer into this component. PutObject assigns the sprite, adding a SpriteRenderer if none
 * exists, and then writes those stored fields back. ClearObject destroys the renderer, so a later
 * PutObject recreates it from the stored fields. Objects on the IgnoreWhenBatching layer get a
 * faint wire box gizmo in the scene view.
 */
using UnityEngine;

public class LocationSpriteAsset : BaseLocationAsset
{
	public string atlasPath;
	public string spriteName;
	public string sortingLayerName;
	public bool flipX;
	public bool flipY;
    public Material usedMaterial;
	public SpriteDrawMode spriteDrawMode;
	public Vector2 size;

	public int sortingOrder;

	/// <summary>
	/// These three fields serve only OnDrawGizmos, as a cache of the measured bounds.
	/// </summary>
	private SpriteRenderer _spriteRenderer;
	private Vector2 _center;
	private Vector2 _size;

    // *** public *** //

    public void FillFieldsBySpriteRenderer(SpriteRenderer sr)
    {
        sortingLayerName = sr.sortingLayerName;
        sortingOrder = sr.sortingOrder;
        flipX = sr.flipX;
        flipY = sr.flipY;
        usedMaterial = sr.sharedMaterial;
        spriteDrawMode = sr.drawMode;
        size = sr.size;
    }

    public void FillSpriteRendererFields(SpriteRenderer sr)
    {
        sr.sortingLayerName = sortingLayerName;
        sr.sortingOrder = sortingOrder;
        sr.flipX = flipX;
        sr.flipY = flipY;
        sr.sharedMaterial = usedMaterial;
        sr.drawMode = spriteDrawMode;
        sr.size = size;
    }

    // *** public (overriden) *** //

	public override bool NeedLoad()
	{
		return true;
	}

	public override void PutObject(Object spriteObj){
		var sprite = spriteObj as Sprite;
		if (sprite == null){
            if (ResourceManager.GetGeneralSettings().DebugMode)            
                Debug.LogError("sprite not found at path: " + atlasPath, gameObject);
			return;
		}

		var sr = this.gameObject.GetComponent<SpriteRenderer>();
		// A renderer removed by ClearObject is recreated here, and FillSpriteRendererFields
		// restores its settings.
		if (sr == null)
			sr = this.gameObject.AddComponent<SpriteRenderer>();

		sr.sprite = sprite;
		FillSpriteRendererFields(sr);
	}

	public override string GetFullPath(){
		return atlasPath;
	}

	public override LoadAssetType GetLoadAssetType(){
		return LoadAssetType.Sprite;
	}

    public override void ClearObject() {
		var sr = this.gameObject.GetComponent<SpriteRenderer>();
		if (sr != null)
			Destroy(sr);
    }

	private void OnDrawGizmos() {
		if (LayerMask.NameToLayer("IgnoreWhenBatching") == this.gameObject.layer) {
			// Bounds are measured once: a non-null renderer reference marks that _center and _size
			// are already set.
			if (_spriteRenderer == null) {
				_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

				// A newly added BoxCollider fits itself to the renderer's bounds, so its center
				// and size are read and it is removed at once. DestroyImmediate is needed because
				// Destroy is not allowed in edit mode, where gizmos are drawn.
				var box = gameObject.AddComponent<BoxCollider>();
				_center = box.center;
				_size = box.size;
				DestroyImmediate(box);
			}
			Gizmos.color = new Color(1f, 1f, 1f, 0.2f);
			// The center is local and is moved to world space, while the size is drawn as
			// measured.
			Gizmos.DrawWireCube(transform.TransformPoint(_center), _size);
		}
	}
}

/*
 * Covers the screen with two blinds that slide in from top and bottom, together with a circular
 * mask, and uncovers it again. Show adds a temporary Canvas and saves its settings, then forces it
 * to draw through the main camera on the Default layer at order 10. Hide slides the blinds back.
 * When the bottom blind finishes, the saved settings are restored, the Canvas is removed and the
 * object is deactivated.
 */
using DG.Tweening;
using UnityEngine;

public class UIBlackoutScreen : MonoBehaviour 
{
	public float animDuration = 1f;

	public RectTransform bottomBlind;
	public RectTransform topBlind;
	
	public UIMaskCircleOut MaskCircleOut;

	private Tweener _topTweener;

	private int cachedLayer;
	private RenderMode cachedRenderMode;
	private Camera cachedWorldCamera;
	private bool cachedOverrideSortingLayer;
	private string cachedSortingLayerName;
	private int cachedSortingOrder;

    public void Show(string textKey)
	{
		this.gameObject.SetActive(true);
		Canvas canvas = this.gameObject.AddComponent<Canvas>();

		// These values are read from the freshly added Canvas and are put back in
		// SetGameObjectNotActive.
		cachedLayer = canvas.gameObject.layer;
		cachedRenderMode = canvas.renderMode;
		cachedWorldCamera = canvas.worldCamera;
		cachedOverrideSortingLayer = canvas.overrideSorting;
		cachedSortingLayerName = canvas.sortingLayerName;
		cachedSortingOrder = canvas.sortingOrder;

		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = CameraController.Instance.MainCamera;
		canvas.overrideSorting = true;
		canvas.gameObject.layer = 0;
		canvas.sortingLayerName = "Default";
		canvas.sortingOrder = 10;

		topBlind.anchorMin = new Vector2(0, 1);
		// The top blind's lower edge moves from 1 to 0.45 and the bottom blind's upper edge moves
		// from 0 to 0.55, so the two blinds overlap between 0.45 and 0.55.
		DOTween.To(()=> topBlind.anchorMin, v2 => topBlind.anchorMin = v2, new Vector2(0, 0.45f), animDuration);

		bottomBlind.anchorMax = new Vector2(1, 0);
		_topTweener = DOTween.To(()=> bottomBlind.anchorMax, v2 => bottomBlind.anchorMax = v2, new Vector2(1, 0.55f), animDuration);

		MaskCircleOut.PlayMask();
	}

	public void Hide()
	{
		DOTween.To(()=> topBlind.anchorMin, v2 => topBlind.anchorMin = v2, new Vector2(0, 1), animDuration);
		_topTweener = DOTween.To(()=> bottomBlind.anchorMax, v2 => bottomBlind.anchorMax = v2, new Vector2(1, 0), animDuration);

		// _topTweener holds the bottom blind's tween; both tweens use animDuration, so its
		// completion also marks the end of the top blind's slide.
		_topTweener.OnComplete(SetGameObjectNotActive);

		MaskCircleOut.HideMask();
	}

	private void SetGameObjectNotActive()
	{
		Canvas canvas = GetComponent<Canvas>();

		canvas.gameObject.layer = cachedLayer;
		canvas.renderMode = cachedRenderMode;
		canvas.worldCamera = cachedWorldCamera;
		canvas.overrideSorting = cachedOverrideSortingLayer;
		canvas.sortingLayerName = cachedSortingLayerName;
		canvas.sortingOrder = cachedSortingOrder;

		Destroy(canvas);

		this.gameObject.SetActive(false);
	}
}

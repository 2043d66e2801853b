/*
 * On every frame, writes the screen-space centre and pixel size of rectangleRect into the material
 * of targetImage, using the canvas cached from UIMainController in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FUERectangleMask : MonoBehaviour
{
    public Image targetImage;
	public RectTransform rectangleRect;

	Canvas _cachedCanvas;

	private void Start()
	{
		_cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
	}

	private void Update()
    {
		Vector2 point = RectTransformUtility.WorldToScreenPoint(null, rectangleRect.position);
		float posX = point.x;
		float posY = point.y;
		// Rect sizes are in canvas units, so 100 by 50 at a scaleFactor of 2 becomes 200 by 100
		// pixels.
		float width = ( rectangleRect.rect.width * _cachedCanvas.scaleFactor );
		float height = ( rectangleRect.rect.height * _cachedCanvas.scaleFactor );

		targetImage.material.SetFloat("_RectangleCenterX", posX);
		targetImage.material.SetFloat("_RectangleCenterY", posY);
		targetImage.material.SetFloat("_RectangleWidth", width);
		targetImage.material.SetFloat("_RectangleHeight", height);
    }
}

/*
 * Once delay seconds have passed, writes the screen-space centre and radius of circleRect into the
 * material of targetImage on every frame. It raises onComplete the first time this happens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FUECircleMask : MonoBehaviour
{
    public Image targetImage;
	public RectTransform circleRect;

	Canvas _cachedCanvas;

	private void Start()
	{
		_cachedCanvas = UIMainController.Instance.GetComponent<Canvas>();
	}

	private void Update()
    {
		if ( time >= delay )
		{
			Vector2 point = RectTransformUtility.WorldToScreenPoint( null, circleRect.position );
			float posX = point.x;
			float posY = point.y;
			// Takes half the rect width and scales it to pixels by the canvas scale factor; a
			// width of 200 at a scaleFactor of 1.5 gives a radius of 150.
			float posRadius = ( circleRect.rect.width * _cachedCanvas.scaleFactor ) * 0.5f;

			targetImage.material.SetFloat( "_CircleCenterX", posX );
			targetImage.material.SetFloat( "_CircleCenterY", posY );
			targetImage.material.SetFloat( "_CircleRadius", posRadius );

			if ( !completed )
			{
				completed = true;
				EventHelper.SafeCall( onComplete );
			}
		}

		time += Time.deltaTime;
    }

	public UnityEvent onComplete;
	public float delay;

	private float time;
	private bool completed;
}

/*
 * Drives a shine shader on a UI Image. Start gives the Image its own copy of shineMaterial, sets
 * width and power once and applies speed to the Animator. Update then pushes shineLocation every
 * frame, so an animation that moves that field moves the shine.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShineHelper : MonoBehaviour
{
	public Material shineMaterial;

	[Range(0f, 2f)]
	public float speed = 0.35f;

	[Range(0f, 1f)]
	public float shineLocation;

	[Range(0f, 1f)]
	public float shineWidth = 0.035f;

	[Range(0f, 2f)]
	public float power = 0.5f;

	private Image _image;

	private void Start()
	{
		_image = GetComponent<Image>();
		// A per-image copy lets each shining image keep its own location without changing the
		// shared material asset.
		_image.material = Object.Instantiate(shineMaterial);
		_image.material.SetFloat("_ShineLocation", shineLocation);
		_image.material.SetFloat("_ShineWidth", shineWidth);
		_image.material.SetFloat("_Power", power);
		// Requires an Animator on the same object; speed scales its playback.
		GetComponent<Animator>().speed = speed;
	}

	private void Update()
	{
		// Only the location is refreshed each frame; later changes to width or power are not
		// applied.
		_image.material.SetFloat("_ShineLocation", shineLocation);
	}
}

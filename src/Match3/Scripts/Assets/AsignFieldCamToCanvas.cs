/*
 * Assigns the field camera as this Canvas's world camera once, in Start, so the canvas renders
 * through that camera.
 */
using UnityEngine;
using Match3Engine;

[RequireComponent(typeof(Canvas))]
public class AsignFieldCamToCanvas : MonoBehaviour
{
	private void Start()
	{
		GetComponent<Canvas>().worldCamera = MonoSingleton<FieldCamera>.Instance.camera;
	}
}

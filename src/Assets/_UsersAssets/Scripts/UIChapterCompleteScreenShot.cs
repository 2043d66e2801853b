/*
 * Captures the main camera through SharingManager into a texture and shows it as a sprite on
 * mailImage. Screen size and the main camera are cached in Awake.
 */
using System.Collections;
using Assets.Scripts.Utilities;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.UI;

public class UIChapterCompleteScreenShot : MonoBehaviour
{
	public Image mailImage;

	public int imgWidth;

	public int imgHeight;

	public int resWidth = 1920;

	public int resHeight = 1080;

	private Camera _camera;

	private Texture2D _screenShot;

	private void Awake()
	{
		resWidth = Screen.width;
		resHeight = Screen.height;
		_camera = Camera.main;
	}

	private void OnEnable()
	{
	}

	/// <summary>
	/// The captured texture arrives through the callback. The sprite then spans the whole texture,
	/// with its pivot at the bottom-left corner.
	/// </summary>
	private IEnumerator TakeScreenShot()
	{
		string path = MonoSingleton<SharingManager>.Instance.settings.GetItem(SharingManager.SharingType.Location).imagePath;

		yield return StartCoroutine(MonoSingleton<SharingManager>.Instance.GetScreenShot(path, CameraController.Instance.MainCamera, true, delegate(Texture2D result)
		{
			_screenShot = result;
		}, false));
		Sprite tempSprite = Sprite.Create(_screenShot, new Rect(0, 0, _screenShot.width, _screenShot.height), new Vector2(0, 0));
		mailImage.sprite = tempSprite;
	}
}

/*
 * On Awake, unless disabled, sets the sibling CanvasScaler's width/height match from the screen's
 * aspect ratio.
 */
using UnityEngine;

public class CanvasScaleAutofix : MonoBehaviour
{
	[SerializeField] private bool _rescaleOnAwake = true;

	void Awake()
	{
		if (!_rescaleOnAwake)
			return;
		
		var scaler = GetComponent<UnityEngine.UI.CanvasScaler>();
		var ScreenRes = Screen.currentResolution;
		var currentDisplay = Display.main;
		Rescale(scaler);
	}

	private static void LogResolution(Resolution res, Display display)
	{
		Debug.Log(string.Format("Screen Resolution: {0}x{1}", res.width, res.height)); 
		Debug.Log(string.Format("Aspect Ratio: {0}", ((float)res.width) / res.height));
		if (display == null)
			return;
		Debug.Log(string.Format("Rendering Width: {0}", display.renderingWidth));
		Debug.Log(string.Format("Rendering Height: {0}", display.renderingHeight));
		Debug.Log(string.Format("System Width: {0}", display.systemWidth));
		Debug.Log(string.Format("System Height: {0}", display.systemHeight));
	}

	/// <summary>
	/// Rescale scaler to match ratio for weird (too long or too wight) resolutions. For example, fix 18.5:9 screen ratio 
	/// </summary>
	void Rescale(UnityEngine.UI.CanvasScaler scaler)
	{
		Resolution ScreenRes = Screen.currentResolution;
		// Either orientation beyond 1.9 gets 0.35. For example, 2340×1080 (2.17) gets 0.35, while
		// 1920×1080 (1.78) gets 0, matching width only. Screen.currentResolution reports the
		// display's resolution.
		if ((float)ScreenRes.width / ScreenRes.height > 1.9 || (float)ScreenRes.height / ScreenRes.width > 1.9)
		{
			float result = 0.35f;
			scaler.matchWidthOrHeight = result;
			Debug.Log(string.Format("Canvas rescaled ({0})", result)); 
		}
		else
		{
			scaler.matchWidthOrHeight = 0;
		}
	}
}

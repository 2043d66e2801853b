using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Language selection button.
/// </summary>
public class UILanguageButton : MonoBehaviour
{

	public Image FlagImage;

	public TextMeshProUGUI Text;

	public Button ToggleBtn;

	/// <returns>True, if this the currently active langauge.</returns>
	public bool Active
	{
		get;set;
	}

	/// <summary>
	/// Remove the onClick listener.
	/// </summary>
	public void OnDestroy()
	{
		// Clears every listener on ToggleBtn, not only ones this component added.
		ToggleBtn.onClick.RemoveAllListeners();
	}
}

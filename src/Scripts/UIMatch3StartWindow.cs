using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Handle match3 start window.
/// </summary>
public class UIMatch3StartWindow : UISimpleWindow
{
	public RectTransform TasksListContainer;

	public GameObject TaskElevent;

	public TMP_Text MatchLevelCountText;

	public Button ButtonPlay;

	private Dictionary<string, UIMatch3TaskElement> _taskList = new Dictionary<string, UIMatch3TaskElement>();

	/// <summary>
	/// Handle window creation.
	/// </summary>
	protected override void CreateWindow()
	{
		base.CreateWindow();
		ButtonPlay.onClick.AddListener(OnButtonPlayClick);
	}

	/// <summary>
	/// Open match3 start window.
	/// </summary>
	public override void OpenWindow()
	{
		base.OpenWindow();
		// The level number is refreshed on every open, because it changes between openings.
		MatchLevelCountText.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();
	}

	/// <summary>
	/// Add new task for level.
	/// </summary>
	private void AddTaskElement()
	{
		UIMatch3TaskElement component = Instantiate(TaskElevent.gameObject).GetComponent<UIMatch3TaskElement>();
		component.transform.SetParent(TasksListContainer, false);
		component.SetTask("apple", "Collect apple");
	}

	/// <summary>
	/// Handle click on play button.
	/// </summary>
	public void OnButtonPlayClick()
	{
		// Starting the level is left to SceneLoader; this window does not close itself here.
		MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
	}
}

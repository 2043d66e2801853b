/*
 * Shows the quest pack for one animal area in a journal-style window and starts that area's
 * match-3 game. Opening refreshes the quest list, the day label and the progress bar from the
 * QuestSystem pack for AnimalArea.key, so AnimalArea must be set before OpenWindow. Closing brings
 * back the game HUD whenever the "GameUI" window exists.
 */
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

public class UIAnimalAreaWindow : UIBaseJournalWindow
{
	#region Datamembers

	public UIAnimalQuestsContainer questsContainer;
	public UIProgressBar dailyQuestProgress;
    public TMPro.TMP_Text DayNumberText;
	
	#endregion

	#region Properties
	
	public AnimalArea AnimalArea { get; set; }

	#endregion
	
	#region Methods

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// questJournal comes from the base journal window and is set up once, when the window is
		// created, with this window passed in.
		questJournal.Init(this);
	}

	public override void OpenWindow ()
	{
		base.OpenWindow();
		UpdateQuests();
	}

	public override void CloseWindow ()
	{
		base.CloseWindow();
		if (UIMainController.Instance.HasWindow("GameUI"))
		{
			var gameScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			if (gameScreen != null)
			{
				gameScreen.ShowHUD();
			}
		}
	}

	private void UpdateQuests()
	{
		// Without an area there is no key to look up a pack, so the refresh logs an error and
		// stops, leaving the old contents on screen.
		if (AnimalArea == null)
		{
			Debug.LogError("AnimalArea == null");
			return;
		}
		var pack = MonoSingleton<QuestSystem>.Instance.GetAnimalAreaPack(AnimalArea.key);
		questsContainer.SetQuestPack(pack);
        DayNumberText.text = Language.Get(string.Format("Day.{0}", AnimalArea.key), "Quests");
		questsContainer.UpdateAllTexts();
		questsContainer.AddAvalailableQuests(false);
		questsContainer.RemoveCompletedQuests();

		var completedQuestsCount = pack.GetCompletedQuestsCount();
		// This value is one less than the completed count once any quest is done, and 0 otherwise;
		// for example, 3 completed quests give 2.
		var completedPercentage = 0f;
		if (completedQuestsCount > 0)
		{
			completedPercentage = completedQuestsCount - 1;
		}

		var total = pack.GetTotalQuestsCount();
		
		dailyQuestProgress.SetData(total, completedQuestsCount, completedPercentage, false);
	}
	
	public void OnPlayButton()
	{
		// The controller's active data is set to this area's data before the game window starts an
		// Area match. The window then closes, and CloseWindow also shows the HUD again.
		MonoSingleton<GameController>.Instance.AnimalAreaController.activeData = AnimalArea.data;
		UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(Match3Type.Area);
		
		CloseWindow();
	}

	#endregion
}

/*
 * Quest journal for an animal area. Its quest pack comes from the assigned AnimalArea. Activating
 * it shows the animal section and the level as "current/max". Play starts an Area match-3 and
 * closes the parent window.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityObject = UnityEngine.Object;

public class UIQuestAnimalJournal : UIQuestJournal
{
    public GameObject animalPart;
    public TextMeshProUGUI levelText;

    public AnimalAreaData AnimalArea { get; set; }

    protected override Assets.Scripts.Quests.BaseQuestPack GetCurrentPack()
    {
        // Requires AnimalArea to be assigned before the pack is asked for.
        return AnimalArea.questPack;
    }

    public override void SetActive(bool active)
    {
        animalPart.SetActive(active);
        // The level text is written only when activating with an area assigned; deactivating just
        // hides the animal part.
        if (active && AnimalArea != null)
            levelText.text = string.Format("{0}/{1}", AnimalArea.currentLevel, AnimalArea.maxLevel);
    }

    public void OnPlayButtonClick()
    {
        UIMainController.Instance.GetWindow<UIGameWindow>().OnStartMatch3ButtonClick(Match3Engine.Match3Type.Area);
        parentWindow.CloseWindow();
    }
}

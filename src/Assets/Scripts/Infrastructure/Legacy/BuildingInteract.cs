/*
 * Handles clicks and long presses on a building. A click plays the click animation, forwards the
 * click to the linked building, and queues the first building action stage on a named character.
 * It also restarts the particles, plays a sound and runs the optional modifier. A long press on a
 * customizable building first shows a press arrow, then starts customization; breaking the press
 * hides the arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Cutscene;

public class BuildingInteract : InteractableObject3D
{
    public BuildingGameObject targetBuilding;
    public BuildingAnimation buildingAnimation;
    public BuildingActionData[] actionData;
    public Transform arrowIconAttachPoint;
    public BuildingInteractModifier modifier;
    public string audioClipName;
    public List<ParticleSystem> particles = new List<ParticleSystem>();

    public override void OnClick(PointerEventData eventData)
    {
        base.OnClick(eventData);

        if (buildingAnimation != null) buildingAnimation.AnimateClick();
        if (targetBuilding != null) targetBuilding.OnBuildingClick(eventData);

        // Only actionData[0] is used, and nothing is queued if the character with that fixed name
        // is not found.
        if (actionData.Length > 0)
        {
            var alice = GameController.Instance.GetCharacterByName("Alice");
            if (alice)
            {
                alice.CharacterAI.AddBuildingActionStage(actionData[0]);
            }
        }

        PlayParticlesOnClick();
        PlayAudioOnClick();

        if (modifier != null)
            modifier.StartInteract();
    }

    public override void OnPress(PointerEventData eventData, float pressDuration)
    {
        base.OnPress(eventData, pressDuration);
        // Presses are ignored while the action manager reports it is running.
        if (MonoSingleton<ActionManager>.Instance.IsRunning)
            return;

        if (targetBuilding == null)
            return;

        if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
        {
            // Thresholds by duration: 0.2 does nothing, 0.5 shows the arrow, 1.2 hides the arrow
            // and starts customization.
            if (pressDuration > 1.15f)
            {
                var windowGameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                windowGameUI.iconsContainer.HidePressArrow(this);
                targetBuilding.Parent.StartBuildingCustomize();
            }
            else if (pressDuration > 0.25f)
            {
                var windowGameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                windowGameUI.iconsContainer.ShowPressArrow(this);
            }
        }
    }

    public override void OnBreakPress(PointerEventData eventData, float pressDuration)
    {
        base.OnBreakPress(eventData, pressDuration);

        if (targetBuilding == null)
            return;

        if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
        {
            var windowGameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            windowGameUI.iconsContainer.HidePressArrow(this);
        }
    }

    void PlayParticlesOnClick()
    {
        for (int i = 0, cnt = particles.Count; i < cnt; i++)
        {
            // Clearing a playing system drops its live particles so the effect restarts from
            // empty.
            if (particles[i].isPlaying)
                particles[i].Clear();

            // Zero start delay makes the restart immediate.
            particles[i].startDelay = 0f;
            particles[i].Play();
        }
    }

    void PlayAudioOnClick()
    {
        // Sound is skipped silently when no AudioManager exists.
        if (MonoSingleton<AudioManager>.HasInstance)
            MonoSingleton<AudioManager>.Instance.PlayACSound("QuestAudioContainer", audioClipName);
    }
}

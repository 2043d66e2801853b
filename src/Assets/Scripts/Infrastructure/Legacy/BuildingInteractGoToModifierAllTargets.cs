/*
 * Variant that queues the same randomly chosen stage on every target character. Each existing
 * character gets it, with no busy check.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class BuildingInteractGoToModifierAllTargets : BuildingInteractGoToModifier
{
    public override void Action()
    {
        if (stagesByWeight == null || stagesByWeight.Count == 0) {
            return;
        }

        var stage = stagesByWeight[UnityEngine.Random.Range(0, stagesByWeight.Count)];

        if (!string.IsNullOrEmpty(pointName)) {
            // The is test also matches subclasses of ActionGoToNamedPoint. Every matching action
            // is redirected, unlike the single exact-type lookup in the base class.
            var goToActions = stage.ActionQueue.FindAll(x => x is ActionGoToNamedPoint);

            for (int i = 0; i < goToActions.Count; i++) {
                var goToAction = goToActions[i] as ActionGoToNamedPoint;
                goToAction.DirectionToLookAfter = directionToLook;
                goToAction.Target = pointName;
            }
        }

        stage.Owner = ActionStage.StageType.Character;
        stage.BaseWeight = stage.Weight;

        // Each found character receives its own DuplicateWithConditions result of the one chosen
        // stage; missing names are skipped.
        for (int i = 0; i < targets.Length; i++) {
            var target = targets[i];
            var character = GameController.Instance.GetCharacterByName(target);

            if (character)
            {
                character.CharacterAI.AddStageToActionQueue(stage.DuplicateWithConditions(), true);
            }
        }
    }
}

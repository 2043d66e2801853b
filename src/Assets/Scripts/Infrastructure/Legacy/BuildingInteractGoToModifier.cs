/*
 * Sends one randomly chosen target character to perform a randomly chosen action stage. Because
 * stagesByWeight repeats stages by weight, the uniform pick is weighted. When pointName is set,
 * the stage's go-to action is redirected to that point and look direction before a duplicate is
 * queued on the character.
 */
using UnityEngine;
using Assets.Scripts.Cutscene;
using System;
using CharacterSystem;

public class BuildingInteractGoToModifier : BuildingInteractModifier
{
    public string pointName;
    public int directionToLook;
    public string[] targets;

    public override void Action()
    {
        if (targets.Length > 0)
        {
            // Random.Range with ints excludes the maximum, so any index from 0 to Length-1 can be
            // picked.
            var target = targets[UnityEngine.Random.Range(0, targets.Length)];
            var character = GameController.Instance.GetCharacterByName(target);

            // Nothing is queued if the character is missing or busy, or if there are no stages.
            if (character && !character.CharacterAI.IsBusy && stagesByWeight.Count > 0)
            {
                var stage = stagesByWeight[UnityEngine.Random.Range(0, stagesByWeight.Count)];

                if (!string.IsNullOrEmpty(pointName))
                {
                    // Finds the first action of exactly type ActionGoToNamedPoint; when pointName
                    // is set the stage must contain one, or goToAction is null.
                    var goToAction = (ActionGoToNamedPoint)stage.ActionQueue.Find(e => e.GetType() == typeof(ActionGoToNamedPoint));
                    goToAction.DirectionToLookAfter = this.directionToLook;
                    goToAction.Target = this.pointName;
                }

                // These writes change the shared stage in stagesByWeight itself, before
                // DuplicateWithConditions produces the queued stage.
                stage.Owner = ActionStage.StageType.Character;
                stage.ActionOwner = character.CharacterAI;
                stage.BaseWeight = stage.Weight;

                character.CharacterAI.AddStageToActionQueue(stage.DuplicateWithConditions(), true);
            }
        }
        else {
            Debug.LogException(new Exception(transform.name + " BuildingInteractGoToModifier \"Targets\" are empty."));
        }
    }
}

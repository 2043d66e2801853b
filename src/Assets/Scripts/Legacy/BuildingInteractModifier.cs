/*
 * Base for click modifiers on a building. StartInteract loads an IdleObject asset named
 * objectName, reads its action stages and builds stagesByWeight. In that list each stage appears
 * once per weight point, provided its conditions pass. It then calls Action, which subclasses
 * override to use the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;

[RequireComponent(typeof(BuildingInteract))]
public class BuildingInteractModifier : MonoBehaviour
{
    public string objectName;

    private IdleObject idleObject;

    [HideInInspector]
    public List<ActionStage> stages;
    [HideInInspector]
    public List<ActionStage> stagesByWeight;

    public virtual void StartInteract()
    {
        if (Init())
        {
            Action();
        }
    }

    public bool Init()
    {
        stages = new List<ActionStage>();
        // stages is rebuilt on every call; a missing asset logs an exception and returns false, so
        // Action is skipped.
        this.idleObject = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset("BuildingInteractScriptableObjects", objectName) as IdleObject;

        if (this.idleObject)
        {
            idleObject.GetActionStages(ref stages);
            if (stages.Count > 1)
            {
                // With several stages a weight sum of 0 is an error and stops the interaction.
                int sum = stages.Select(s => s.Weight).Sum();
                if (sum == 0)
                {
                    Debug.LogException(new Exception(string.Format("{0} sum of weights is 0", idleObject.name)));
                    return false;
                }

                stagesByWeight = new List<ActionStage>();

                // Weights A=2, B=1 give [A, A, B], so a uniform pick chooses A two times in three;
                // stages whose UpdateConditions returns false are left out.
                for (int i = 0; i < stages.Count; i++)
                {
                    for (int j = 0; j < stages[i].Weight; j++)
                    {
                        stages[i].BaseWeight = stages[i].Weight;
                        stages[i].UpdateConditions();
                        if (stages[i].UpdateConditions())
                            stagesByWeight.Add(stages[i]);
                    }
                }
            }
            else if (stages.Count > 0)
            {
                // A single stage is used as is, without weight expansion or condition check; with
                // no stages Init still returns true.
                stagesByWeight = stages;
            }

            return true;
        }
        else
        {
            Debug.LogException(new MissingReferenceException("BuildingInteractScriptableObjects/" + objectName + " Transform:" + transform.name));
        }
        return false;
    }

    public virtual void Action()
    {

    }
}

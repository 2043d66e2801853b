/*
 * Stages are built fresh from the asset's nodes on each request, so callers can change a stage's
 * weight without touching the shared asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    // A set of idle stages (characters' idles, building interactions), read from the "settings" bundle.
    public class IdleObject : ScriptableObject, IStagesContainer
    {
        public List<ActionIdleNode> stages = new List<ActionIdleNode>();

        /// <summary>
        /// Stages are appended to the caller's list, which is not cleared.
        /// </summary>
        public void GetActionStages(ref List<ActionStage> result)
        {
            foreach (var node in stages)
            {
                result.Add(CreateStage(node));
            }
        }

        public ActionStage GetStageByName(string stageName)
        {
            // Returns null when no node has the name, and the first match otherwise.
            var node = stages.Find(x => x.stageName == stageName);
            return node != null ? CreateStage(node) : null;
        }

        private static ActionStage CreateStage(ActionIdleNode node)
        {
            var stage = new ActionStage { Name = node.stageName, xmlName = node.stageName, Weight = node.weight, BaseWeight = node.weight };
            node.SetActions(stage);
            return stage;
        }
    }
}

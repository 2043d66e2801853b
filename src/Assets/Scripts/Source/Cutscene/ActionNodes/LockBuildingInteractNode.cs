/*
 * A cutscene node with a character name and a locked flag, which GetAction copies with the wait
 * flag into a new ActionLockBuildingInteract. Neither field has an Xml attribute, so each
 * serializes under its own name.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    [NodeGroupAttribute("Character")]
    public class LockBuildingInteractNode : ActionNode
    {
        public string Character;

        public bool locked;

        public override ActionBase GetAction(ActionStage parentStage)
        {
            var action = new ActionLockBuildingInteract ();
            action.DoNotWaitForFinish = DoNotWaitForFinish;
            action.Character = Character;
            action.locked = locked;
            return action;
        }
    }
}

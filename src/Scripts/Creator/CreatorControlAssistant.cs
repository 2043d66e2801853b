/*
 * Singleton that forwards slot actions to the current creator action, and when actions are
 * switched turns hover off on the old one and on for the new one.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CreatorControlAssistant : MonoSingleton<CreatorControlAssistant>
    {
        public BaseCreatorAction currentDelegate;

        public void DoAction(CreatorSlot slot)
        {
            if (currentDelegate)
            {
                currentDelegate.DoAction(slot);
            }
        }

        public void SetDelegate(BaseCreatorAction actionDelegagte)
        {
            if (currentDelegate)
            {
                currentDelegate.DisActiveHover();
            }

            currentDelegate = actionDelegagte;
            currentDelegate.ActiveHover();
        }
    }
}

/*
 * Base condition node; GetCondition yields null unless a subclass overrides it.
 */
namespace Assets.Scripts.Cutscene
{
    [System.Serializable]
    public class ConditionNode : ActionNode
    {
        public virtual ActionConditionBase GetCondition()
        {
            return null;
        }
    }
}

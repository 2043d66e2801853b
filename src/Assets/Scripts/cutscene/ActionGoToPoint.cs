/*
 * A go-to action that adds nothing to ActionGoTo's behaviour.
 */
namespace Assets.Scripts.Cutscene
{
    internal class ActionGoToPoint : ActionGoTo
    {
    }
}

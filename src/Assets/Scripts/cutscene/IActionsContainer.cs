/*
 * Something that is handed an ActionStage and takes its actions from it.
 */
namespace Assets.Scripts.Cutscene
{
    public interface IActionsContainer
    {
        void SetActions(ActionStage stage);
    }
}

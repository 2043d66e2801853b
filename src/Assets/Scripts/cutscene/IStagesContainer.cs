namespace Assets.Scripts.Cutscene
{
    public interface IStagesContainer
    {
        ActionStage GetStageByName(string stageName);
    }
}

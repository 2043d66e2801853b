using Assets.Scripts.Cutscene;

// An action asset (cutscene or idle set) that hands out its stages by name.
public interface IStagesContainer
{
    ActionStage GetStageByName(string stageName);
}

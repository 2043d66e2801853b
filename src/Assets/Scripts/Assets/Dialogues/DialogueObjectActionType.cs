/// <summary>
/// The four actions BaseDialogueGameObject.DoAction takes for a dialogue character.
/// </summary>
public enum DialogueObjectActionType
{
    Show,
    Hide,
    MakeActive,
    MakePassive
}

/// <summary>
/// Quest element that adds only the IPoolableObject interface to its base.
/// </summary>
public class UIQuestAnimalElement : UIQuestElement, IPoolableObject
{
}

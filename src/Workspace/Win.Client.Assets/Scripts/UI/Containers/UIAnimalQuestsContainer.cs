/// <summary>
/// Rebuilds the available quest list from QuestPack's available groups, storing them in
/// _availableQuests and adding one quest element per group, animated when asked.
/// </summary>
public class UIAnimalQuestsContainer : UIQuestsContainer 
{
        public override void AddAvalailableQuests(bool needAnimation)
        {
                _availableQuests = QuestPack.GetAvailableQuestGroups();

                foreach (var group in _availableQuests)
                {
                        AddQuestElement(group, needAnimation);
                }
        }
}

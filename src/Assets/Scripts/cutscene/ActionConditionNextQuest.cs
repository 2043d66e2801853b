using Assets.Scripts.Quests;

namespace Assets.Scripts.Cutscene
{
    // True while the named quest is available to start.
    internal class ActionConditionNextQuest : ActionConditionCompleteQuest
    {
        protected override Quest.State RequiredState
        {
            get { return Quest.State.Available; }
        }
    }
}

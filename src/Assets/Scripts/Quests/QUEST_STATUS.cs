namespace Assets.Scripts.Quests
{
    // Quest states under the names the save code uses.
    public static class QUEST_STATUS
    {
        public const Quest.State NOT_STARTED = Quest.State.Locked;
    }
}

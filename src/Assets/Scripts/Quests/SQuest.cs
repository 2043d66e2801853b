namespace Assets.Scripts.Quests
{
    // A quest's saved progress, as the save serializers write and read it.
    public struct SQuest
    {
        public string Name;
        public Quest.State State;
        public int EndTime;
        public string TimedBuilding;
        public int DurationTotal;
    }
}

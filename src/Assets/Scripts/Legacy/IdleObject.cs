namespace Assets.Scripts.Cutscene
{
    // A set of idle stages (characters' idles, building interactions): stages as a cutscene holds them.
    public class IdleObject : QuestObject
    {
    }
}

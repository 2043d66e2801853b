// An animal area page of the journal: locked until a quest unlocks it; its level comes from the area's match-3 progress.
public class JournalAnimalArea
{
    public string Id { get; private set; }
    public int MaxLevels { get; private set; }
    public int CurrentLevel { get; set; }
    public bool Unlocked { get; set; }

    public JournalAnimalArea(string id, int maxLevels)
    {
        Id = id;
        MaxLevels = maxLevels;
    }

    public string LocalizedName
    {
        get { return Language.Get(Id + ".Name", Constants.LOCALIZATION_SHEET_JOURNAL); }
    }

    public string UnavailableName
    {
        get { return Language.Get("Journal.Unavailable", Constants.LOCALIZATION_SHEET_JOURNAL); }
    }
}

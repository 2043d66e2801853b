// A friend page of the journal: shows the friend's picture and name once a quest has unlocked the friend.
public class JournalFriend
{
    private readonly string _sprite;
    private readonly string _lockedSprite;

    public string Id { get; private set; }
    public bool Unlocked { get; set; }

    public JournalFriend(string id, string sprite, string lockedSprite)
    {
        Id = id;
        _sprite = sprite;
        _lockedSprite = lockedSprite;
    }

    public string CurrentSpriteName
    {
        get { return Unlocked ? _sprite : _lockedSprite; }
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

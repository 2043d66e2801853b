// A story photo of the journal, unlocked by a quest.
public class StoryPhoto
{
    public string Id { get; private set; }
    public string SpriteName { get; private set; }
    public string TextKey { get; private set; }
    public bool Unlocked { get; set; }

    public StoryPhoto(string id, string spriteName, string textKey)
    {
        Id = id;
        SpriteName = spriteName;
        TextKey = textKey;
    }
}

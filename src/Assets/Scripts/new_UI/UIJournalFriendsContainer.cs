/// <summary>
/// Pooled list of journal friends keyed by Id. UpdateContainer adds friends not yet shown and
/// refreshes every friend's image and name.
/// </summary>
public class UIJournalFriendsContainer : UIContainerWithPool<UIJournalFriend, JournalFriend>
{
    protected override string GetKey(JournalFriend origin)
    {
        return origin.Id;
    }
    public void UpdateContainer()
    {
        var photos = GameController.Instance.Journal.GetAllJournalFriends();
        foreach (var photo in photos)
        {
            if (!Contains(photo))
                Add(photo);

            GetByOrigin(photo).UpdateImage();
        }
    }
}

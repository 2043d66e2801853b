/*
 * Pooled list of friend entries keyed by Facebook user Id.
 */
using System.Collections.Generic;

public class UIFriendsContainer : UIContainerWithPool<UIFriend, Friend>
{

    protected override string GetKey(Friend origin)
    {
        return origin.UserInfo.Id;
    }


    public void UpdateContainer(List<FacebookActions.FriendInfo> list)
    {
        // Clears and rebuilds the list on every update; each FriendInfo is wrapped in a new Friend
        // keyed by its Id.
        Clear();
        foreach (FacebookActions.FriendInfo info in list)
        {
            Friend f = new Friend();
            f.UserInfo = info;
            f.Key = info.Id;
            Add(f);
        }
    }
}
